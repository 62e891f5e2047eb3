/*
 * Runs a full-screen window that hosts one resource list control for sending exercises. On load it
 * builds the list. When online, it then pages cloud exercise banks into the service for the cached
 * grade and uploads unposted exercises, and it refreshes the list only if some page returned
 * exercises. A panel size handler keeps the list's height matched to the panel. Closing the window
 * publishes a close message on the message hub.
 */
using System;
using System.ComponentModel;
using K12SmartLessonIClicker.AppService;
using DSkin.Forms;
using K12SmartLessonIClicker.Forms.Manager;
using System.Windows.Forms;
using System.Drawing;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService.DTO;
using DSkin;
using Easy.MessageHub;
using K12SmartLessonIClicker.Common.Base;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Forms.UserControls;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using Newtonsoft.Json;



namespace K12SmartLessonIClicker.Forms.FrmPages
{
    /// <summary>
    /// 选择下载的资源课题窗体
    /// </summary>
    public partial class FrmSendResources : FrmBase
    {
        private CtrlResourceList ctrlResourceList;
        private readonly ILessonResourcesService _lessonResourcesService;
        private readonly IQuestionService _workService;
        private readonly IClassRecordService _classRecordService;//拿课堂id保存本地练习

        public FrmSendResources(ILessonResourcesService lessonResourcesService, IQuestionService workService,IClassRecordService classRecordService)
        {
            InitializeComponent(); 
            _lessonResourcesService = lessonResourcesService;
            _workService = workService;
            // Subscribed before the list exists, which is why the handler checks for null.
            dskpnl_Control.SizeChanged += Dskpnl_Control_SizeChanged;
            _classRecordService = classRecordService;
        }

        /// <summary>
        /// 窗体加载时，设置窗体风格
        /// </summary>
        /// <param name="e">消息数据</param>
        protected override void OnLoad(EventArgs e)
        {
            //启动窗口最大化
            Width = Screen.PrimaryScreen.WorkingArea.Width;
            // Both sizes are set before base.OnLoad, so the load handlers see the screen's
            // working-area size when they centre the list.
            Height = Screen.PrimaryScreen.WorkingArea.Height;
            base.OnLoad(e);
            BaseTitle = "下发答题";
            BaseGobackInfo = "返回";
            IsShowTitleLogo = true;
        }
       
        private async void FrmDownLoadResources_Load(object sender, EventArgs e)
        {
            InitCtrlResource();
          
            // Without a connection, only the local list is shown and nothing is uploaded.
            if (true == GetConnectedStateApiHelper.IsInternetConnected())
            {
                try
                {
                    // This returns at its first await, so the upload below starts while pages are
                    // still downloading; awaiting it afterwards brings its errors to this catch.
                    var cloudResources = GetCloudResources();
                    _workService.PostHistoryUnPostExercise();
                    await cloudResources;
                }
                catch (Exception)
                {
                   
                }
            }
        }

        /// <summary>
        /// Read once, when the form is constructed.
        /// </summary>
        private int gradeId = ClassLoginDataCache.GradeId;
        private int semesterId = 1;
        private int sourceId = 3;
        private int libraryId = 2;//基础题库
        /// <summary>
        /// The paging cursor is shared by all four passes and reset to 0 before each one.
        /// </summary>
        private int lastId = 0;
        private async Task GetCloudResources()
        {
            // Becomes true once any page in any pass holds exercises, and never goes back to
            // false.
            bool need = false;
            CloudExercisesDto result=new CloudExercisesDto();

            // Each request asks for 20 items from the current cursor until the service returns
            // LastId -1. For example, replies with LastId 57 and then -1 make two requests.
            while (lastId != -1)
            {
                result = await _lessonResourcesService.GetCloudExerciseBasicData(gradeId,semesterId,sourceId,libraryId,lastId, 20);
                lastId = result.LastId;
                if (!need)
                {
                    need = result.ExerciseList.Count > 0;
                }
                // Waits 100 ms between requests.
                System.Threading.Thread.Sleep(100);
            }

            lastId = 0;
            while (lastId != -1)
            {
                // Second pass: the same semester with library 4 instead of libraryId.
                result = await _lessonResourcesService.GetCloudExerciseBasicData(gradeId, semesterId, sourceId, 4, lastId, 20);
                lastId = result.LastId;
                if (!need)
                {
                    need = result.ExerciseList.Count > 0;
                }
                System.Threading.Thread.Sleep(100);
            }
            // The field stays 2 after this method, so any later call would skip semester 1.
            semesterId = 2;
            lastId=0;
            while (lastId != -1)
            {
                result = await _lessonResourcesService.GetCloudExerciseBasicData(gradeId, semesterId, sourceId, libraryId, lastId, 20);
                lastId = result.LastId;
                if (!need)
                {
                    need = result.ExerciseList.Count > 0;
                }
                System.Threading.Thread.Sleep(100);
            }

            lastId=0;
            while (lastId != -1)
            {
                result = await _lessonResourcesService.GetCloudExerciseBasicData(gradeId, semesterId, sourceId, 4, lastId, 20);
                lastId = result.LastId;
                if (!need)
                {
                    need = result.ExerciseList.Count > 0;
                }
                System.Threading.Thread.Sleep(100);
            }

            // Runs after all four passes whether or not anything new arrived.
            _lessonResourcesService.DeleteByCloudResource();
            if (need)
            {
                // The list is only refreshed when at least one page returned exercises.
                UpdataResources();
            }
        }

        /// <summary>
        /// 控制输入课题框
        /// </summary>
        private void InitCtrlResource()
        {
            ctrlResourceList = new CtrlResourceList(_lessonResourcesService,_classRecordService, _workService,"下发答题");

            // Centres the list horizontally on the form's width, 20 px from the panel top, and
            // leaves a 40 px margin in height.
            ctrlResourceList.Location = new Point((this.Width - ctrlResourceList.Width) / 2, 20);
            ctrlResourceList.Height = dskpnl_Control.Height - 40;
            dskpnl_Control.Controls.Add(ctrlResourceList);
        }

        /// <summary>
        /// 当内容区域大小改变时，设置章节目录列表区域大小
        /// </summary>
        /// <param name="sender">事件触发者</param>        
        /// <param name="e">消息数据</param>
        private void Dskpnl_Control_SizeChanged(object sender, EventArgs e)
        {
            if (ctrlResourceList != null)
            {
                // Keeps the same 40 px margin that InitCtrlResource applied.
                ctrlResourceList.Height = dskpnl_Control.Height -40;
            }
        }

        /// <summary>
        /// 刷新资源列表
        /// </summary>
        private void UpdataResources()
        {
            // Refreshes every CtrlResourceList in the panel, not only the ctrlResourceList field.
            foreach (var panel in this.dskpnl_Control.Controls)
            {
                if (panel is CtrlResourceList)
                {
                    (panel as CtrlResourceList).IncreaseResources();
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Published after base.OnClosing, whatever e.Cancel was set to.
            MessageHub.Instance.Publish(new FrmManagerEventDatas() { FrmType = FrmTypes.FrmSendResources, FrmChangeType = FrmChangeTypes.FrmClose });
        }
    }
}
