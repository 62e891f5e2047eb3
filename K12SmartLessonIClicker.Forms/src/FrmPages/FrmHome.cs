/*
 * Home page form after login. It loads the teacher's classes on Load, uses the most recently
 * selected class for the header, and checks for a newer version. Its three buttons and the update
 * check never open forms themselves: each publishes a FrmManagerEventDatas open request on the
 * shared MessageHub. Two hub subscriptions drive the rest: class-change events switch the current
 * class or close the form, and software-exit events upload unsent class records before closing.
 * The subscription tokens are kept so FormClosing can unsubscribe from the singleton hub.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.Data.Platform;
using MessageHub = Easy.MessageHub.MessageHub;
using K12SmartLessonIClicker.AppService.ClassHome.Dto;
using K12SmartLessonIClicker.AppService.ClassRecord.Dto;
using DSkin.Forms;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Enums;

namespace K12SmartLessonIClicker.Forms.FrmPages
{
    /// <summary>
    /// 班级主页界面
    /// </summary>
    public partial class FrmHome : FrmBase
    {
        private readonly IClassHomeService _classHomeService; // 班级信息接口
        private readonly IClassRecordService _classRecordService;
        private readonly ILessonResourcesService _lessonResourcesService;
        private readonly IUpdateService _updateService;
        /// <summary>
        /// Replaced on each InitClassDatas run, then sorted newest-selection first.
        /// </summary>
        private List<TeacherClassDto> _teacherClassList = new List<TeacherClassDto>();
        /// <summary>
        /// Tokens returned by Subscribe in FrmHome_Load; FormClosing needs them to remove this
        /// form's handlers from the hub.
        /// </summary>
        private Guid cEventToken; // 换班token
        private Guid sEventToken; // 退出登录token
        /// <summary>
        /// Starts as an empty instance, so the header text can still be built when the teacher has
        /// no classes.
        /// </summary>
        private TeacherClassDto _isSelectClass = new TeacherClassDto();
        private MessageHub hub = MessageHub.Instance;
        /// <summary>
        /// Overwritten by each button click with the number of classes matching the cached course
        /// and grade.
        /// </summary>
        private int _classCount;
        public FrmHome(IClassHomeService classHomeService, ILessonResourcesService lessonResourcesService, IClassRecordService classRecordService, IUpdateService updateService)
        {
            // Controls must exist before anything touches dskpnl_Content or the buttons.
            InitializeComponent();            
            _classHomeService = classHomeService;
            _lessonResourcesService = lessonResourcesService;
            _classRecordService = classRecordService;
            _updateService = updateService;
        }

        protected override void OnLoad(EventArgs e) {
            // The form is sized to the primary screen's working area before base.OnLoad runs; the
            // base values are cleared only after it returns.
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            base.OnLoad(e);
            BaseTitle = "";
            BaseGobackInfo = "";
            IsShowTitleLogo = false;
        }

        private void FrmHome_Load(object sender, EventArgs e)
        {
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            // Both handlers stay subscribed until FrmHome_FormClosing removes them.
            cEventToken = hub.Subscribe<ChangeClassEventData>(PersonChangeHandler);
            sEventToken = hub.Subscribe<SoftwareExitEventData>(SoftwareExitHandler);            
            // Centres the content panel horizontally and places it a third of the way down the
            // free height. With a 1920-wide form, the designer's 665-high control panel and the
            // 1100×500 content panel: x = (1920-1100)/2 = 410 and y = (665-500)/3 = 55, using
            // integer division.
            dskpnl_Content.Location = new System.Drawing.Point((this.Width - dskpnl_Content.Width) / 2, (dskpnl_Control.Height - dskpnl_Content.Height) / 3);

            // InitClassDatas is async void and is not awaited, so CheckSoftUpdate can run while
            // the cloud request is still pending.
            InitClassDatas();
            CheckSoftUpdate();
            this.TopMost = false;
        }

        private void CheckSoftUpdate()
        {
            if (_updateService.CheckUpdate(Application.ProductVersion))
            {
                var updateInfo = _updateService.GetUpdateInfo();
                // System.Version compares fields numerically, so "1.2.10" counts as newer than
                // "1.2.9", unlike a string comparison. A missing or malformed version string makes
                // the Version constructor throw.
                if (new Version(updateInfo.data.version) > new Version(Application.ProductVersion))
                {
                    // Opens the update form through the form manager only when the server version
                    // is strictly higher.
                    MessageHub.Instance.Publish(new FrmManagerEventDatas() { FrmChangeType = FrmChangeTypes.FrmOpen, FrmType = FrmTypes.FrmUpdate });                    
                }

            }
        }

        private void FrmHome_Activated(object sender, EventArgs e) {
            // Reapplied on every activation, so the form returns to full-screen at the top-left
            // corner after another window has been in front.
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Location = new System.Drawing.Point(0, 0);
        }

        #region 接受监听事件

        /// <summary>
        /// 树控件选择事件的监听，订阅换班
        /// </summary>
        /// <param name="obj"></param>
        private void PersonChangeHandler(ChangeClassEventData obj)
        {
            // School reloads the whole class list. Grade and Course take the class carried by the
            // event. Exit closes the form, which triggers FormClosing. Any other value is ignored.
            switch (obj.PersonChangeType)
            {
                case PersonChangeTypes.School: //换校
                    InitClassDatas();
                    break;
                case PersonChangeTypes.Grade: //换年级
                case PersonChangeTypes.Course: //换课程                                             
                    ChangeCourseOrGrade(obj.TeacherClassData);                    
                    break;
                case PersonChangeTypes.Exit: //退出登录
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// 软件退出订阅
        /// </summary>
        /// <param name="obj"></param>
        private async void SoftwareExitHandler(SoftwareExitEventData obj)
        {
            // The upload finishes, including any dialogs it shows, before the form closes.
            await UploadResourceToCloud();
            this.Close();
        }

        /// <summary>
        /// 主页的关闭按钮即退出软件
        /// </summary>
        protected override void dskbtn_Close_Click(object sender, EventArgs e)
        {
            // Closes through the hub instead of directly, so SoftwareExitHandler can upload
            // pending records first.
            hub.Publish(new SoftwareExitEventData());
        }

        #endregion

        #region 上传到云端资源        
        /// <summary>
        /// 上传资源到云端
        /// </summary>
        private async System.Threading.Tasks.Task UploadResourceToCloud()
        {
            bool isError = false; // 是否发生错误
            // 截取统计分析进行上传
            List<ClassRecordDto> classWorkList = _classRecordService.GetUnUploadClassRecordList((int)ForeignKeyIdCache.CurrentClassRoomId); // 未上传统计分析的数据
            if (classWorkList.Count() > 0)
            {
                FrmDialogs recorddialog = new FrmDialogs("正在上传统计分析", "请稍后", MsgType.Wait);
                recorddialog.TopMost = true;
                // Modal wait dialog. Uploading starts only if it ends with DialogResult.Cancel;
                // any other result skips the upload and the form still closes.
                recorddialog.ShowDialog();
                if (recorddialog.DialogResult == DialogResult.Cancel)
                {
                    foreach (var record in classWorkList)
                    {
                        // Records are uploaded one at a time. A non-empty message marks a failure,
                        // but the loop continues with the remaining records.
                        string msg = await _classRecordService.UploadClassWork(record.ClassRecordId);
                        if (!string.IsNullOrEmpty(msg))
                        {
                            isError = true;
                        }
                        // Blocks the calling thread for 100 ms between uploads.
                        System.Threading.Thread.Sleep(100);
                    }
                    // One summary dialog covers any number of failed records.
                    if (isError)
                    {
                        FrmDialogs errorRecorddialog = new FrmDialogs("统计分析", "统计分析上传失败，请查看日志");
                        errorRecorddialog.TopMost = true;
                        errorRecorddialog.ShowDialog();
                    }
                }
            }
        }
        #endregion

        #region 初始化页面

        /// <summary>
        /// 初始化数据源-课程和班级
        /// </summary>
        private async void InitClassDatas()
        {
            // The cloud teacher information is requested only for online logins; offline logins
            // read the local list straight away.
            if (!ClassLoginDataCache.IsOfflineLogin)
            {
                await _classHomeService.RequestCloudTeacherInformation();
            }
            _teacherClassList = _classHomeService.GetClassListByFkId();
            if (_teacherClassList.Count > 0)
            {
                // Sorting by SelectedTime descending puts the last-chosen class first. For
                // example, classes chosen at 09:00 and 10:00 resolve to the 10:00 one.
                _teacherClassList = _teacherClassList.OrderByDescending(p => p.SelectedTime).ToList();
                _isSelectClass = _teacherClassList.First();
                BaseTeacherInfo = UserDataCache.TeacherName + "  " + _isSelectClass.GradeName + _isSelectClass.CourseName;
                IsUpdataHeaderImage = true;
                // Re-stamping the chosen class keeps it first on the next load.
                UpdataSelectTime();
            }
            else
            {
                // With no classes, _isSelectClass keeps its previous value. On first load that is
                // the empty field initializer, so only the teacher name carries data.
                BaseTeacherInfo = UserDataCache.TeacherName + "  " + _isSelectClass.GradeName + _isSelectClass.CourseName;
                IsUpdataHeaderImage = true;
                FrmDialogs fDia = new FrmDialogs("提示", "当前无任何授课班级", MsgType.Wait);
                fDia.TopMost = true;
                fDia.ShowDialog();
            }
        }
        #endregion

        #region 换班处理        
        /// <summary>
        /// 切换大班或者小班
        /// </summary>
        private void ChangeCourseOrGrade(TeacherClassDto teacherClass)
        {
            // Unlike InitClassDatas, this leaves IsUpdataHeaderImage unchanged.
            _isSelectClass = teacherClass;
            BaseTeacherInfo = UserDataCache.TeacherName + "  " + _isSelectClass.GradeName + _isSelectClass.CourseName;
            // Persisting the new selection makes InitClassDatas pick this class after a school
            // change or the next login.
            UpdataSelectTime();            
        }
        #endregion        

        #region 选择年级及班级
        /// <summary>
        /// 发布问题按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dskbtn_SendQuestion_Click(object sender, EventArgs e)
        {
            // The filter uses the cached login course and grade, not _isSelectClass. A fresh local
            // query runs on every click.
            IEnumerable<TeacherClassDto> teacherClass = _classHomeService.GetClassListByFkId().Where(o => o.CourseId == ClassLoginDataCache.CourseId && o.GradeId == ClassLoginDataCache.GradeId);
            _classCount = teacherClass.Count();
            if (_classCount > 0)
            {
                // Asks the form manager to open class selection; nothing is opened here directly.
                MessageHub.Instance.Publish(new FrmManagerEventDatas()
                {
                    FrmType = FrmTypes.FrmChooseClass,
                    FrmChangeType = FrmChangeTypes.FrmOpen
                });

            }
            else
            {
                FrmDialogs fDia = new FrmDialogs("提示", "当前无任何授课班级", MsgType.Wait);
                fDia.TopMost = true;
                fDia.ShowDialog();
            }
        }
        #endregion

        #region 课件下载

        /// <summary>
        /// 课件下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dskbtn_DownLoad_Click(object sender, EventArgs e)
        {
            // Uses the same course and grade check as the other two buttons before opening the
            // download form.
            IEnumerable<TeacherClassDto> teacherClass = _classHomeService.GetClassListByFkId().Where(o => o.CourseId == ClassLoginDataCache.CourseId && o.GradeId == ClassLoginDataCache.GradeId);
            _classCount = teacherClass.Count();
            if (_classCount > 0)
            {
                MessageHub.Instance.Publish(new FrmManagerEventDatas()
                {
                    FrmType = FrmTypes.FrmDownLoadResources,
                    FrmChangeType = FrmChangeTypes.FrmOpen
                });
            }
            else
            {
                FrmDialogs fDia = new FrmDialogs("提示", "当前无任何授课班级", MsgType.Wait);
                fDia.TopMost = true;
                fDia.ShowDialog();
            }

        }

        #endregion

        #region 统计分析

        /// <summary>
        /// 标题栏的统计分析按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dskbtn_Analyze_Click(object sender, EventArgs e)
        {
            // Uses the same course and grade check before opening the class-record form.
            IEnumerable<TeacherClassDto> teacherClass = _classHomeService.GetClassListByFkId().Where(o => o.CourseId == ClassLoginDataCache.CourseId && o.GradeId == ClassLoginDataCache.GradeId);
            _classCount = teacherClass.Count();
            if (_classCount > 0)
            {
                MessageHub.Instance.Publish(new FrmManagerEventDatas()
                {
                    FrmType = FrmTypes.FrmClassRecord,
                    FrmChangeType = FrmChangeTypes.FrmOpen
                });
            }
            else
            {
                FrmDialogs fDia = new FrmDialogs("提示", "当前无任何授课班级", MsgType.Wait);
                fDia.TopMost = true;
                fDia.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// 更新班级选择时间
        /// </summary>
        private void UpdataSelectTime()
        {
            // Saves the selection time of _isSelectClass so later loads rank this class first.
            _classHomeService.UpdateSelectTime(_isSelectClass);
        }

        /// <summary>
        /// 软件退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmHome_FormClosing(object sender, FormClosingEventArgs e)
        {
            // MessageHub.Instance outlives this form, so its handlers are removed here to stop
            // events from reaching a closed form. The IsSubscribed checks make repeated closings
            // harmless.
            if (hub.IsSubscribed(cEventToken))
            {
                hub.Unsubscribe(cEventToken);
            }
            if (hub.IsSubscribed(sEventToken))
            {
                hub.Unsubscribe(sEventToken);
            }
        }
    }
}
