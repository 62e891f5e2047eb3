/*
 * Shows resource entries as a paged, date-grouped list in a flow layout and fetches the next page
 * whenever the vertical scrollbar nears its end, from either a wheel or a scroll event. On load,
 * the header layout is chosen from the title passed to the constructor, the service refreshes, and
 * page 1 loads. InitResources fetches a page under a static lock, adds it on the UI thread through
 * Invoke, and advances _pageIndex only when the page held items. AddCtrlResourcePersent inserts a
 * date heading whenever an item's day differs from lastTime, which persists across pages. Item
 * double-clicks open editing or distribution forms through MessageHub, and deletes remove the
 * entry from the service and then from the list.
 */
using DSkin.Controls;
using Easy.MessageHub;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Common.Base;
using K12SmartLessonIClicker.Enums;
using K12SmartLessonIClicker.Forms.ExtendMethod;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Forms.UControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

namespace K12SmartLessonIClicker.Forms.UserControls
{
    public partial class CtrlResourceList : DSkinUserControl
    { 
        /// <summary>
        /// Injected through the constructor; the list, delete and refresh calls use the resources
        /// service, while editing uses the question service.
        /// </summary>
        private readonly ILessonResourcesService _lessonResourcesService;
        private readonly IQuestionService _workService;
        private readonly IClassRecordService _classRecordService;

        private bool _isHas_Increase = false;
        /// <summary>
        /// Compared with "新建练习" to choose the mode: header and build button kept and editing
        /// allowed, or header collapsed and double-click opening the distribution form instead.
        /// </summary>
        private string _ctrlTitle = string.Empty;

        /// <summary>
        /// Next page to request; it is advanced only after a non-empty page and reset to 1 by
        /// IncreaseResources.
        /// </summary>
        int _pageIndex = 1;
        int _pageSize = 10;
        /// <summary>
        /// Static, so it serializes InitResources across every instance of this control, not only
        /// this one.
        /// </summary>
        private static readonly object _lock = new object();

        public CtrlResourceList(ILessonResourcesService lessonResourcesService, IClassRecordService classRecordService, IQuestionService workService, String ctrlTitle = "")
        {
            InitializeComponent();

            _lessonResourcesService = lessonResourcesService;
            _workService = workService;
            _classRecordService = classRecordService;

            // Wheel events are hooked here in addition to the designer's Scroll handler; both run
            // the same near-end check.
            this.ctrlFlowLayout_Resources.MouseWheel += new System.Windows.Forms.MouseEventHandler(ctrlFlowLayout_Resources_MouseWheel);
            this._ctrlTitle = ctrlTitle;
        }
        
        private void ctrlFlowLayout_Resources_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Triggers when the value is within 10 of Maximum, e.g. Maximum 800 fires at 790 or
            // more; an empty page leaves _pageIndex unchanged, so further events re-request that
            // same page.
            if (this.ctrlFlowLayout_Resources.VScrollBar.Value >= this.ctrlFlowLayout_Resources.VScrollBar.Maximum - 10)
            {
                this.CtrlFlowLayout_Resources_OnCtrlScrollMaxEvent();
            }
        }

        private void ctrlFlowLayout_Resources_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (this.ctrlFlowLayout_Resources.VScrollBar.Value >= this.ctrlFlowLayout_Resources.VScrollBar.Maximum - 10)
            {
                this.CtrlFlowLayout_Resources_OnCtrlScrollMaxEvent();
            }
        }

        private void CtrlFlowLayout_Resources_OnCtrlScrollMaxEvent()
        {
            InitResources(_pageIndex, _pageSize);
        }

        private void CtrlResourceList_Load(object sender, EventArgs e)
        {
            ctrlFlowLayout_Resources.SetPanelScrollBarStyle();
            // Outside the "新建练习" mode, the header shrinks to 2 pixels, the list is moved to y=10
            // and the build button is hidden.
            if (_ctrlTitle != "新建练习")
            {
                dskpnl_Top.Height = 2;
                ctrlFlowLayout_Resources.Location = new Point(0, 10);
                dskbtn_SelfBuild.Visible = false;
            }
            // Runs before the first page is requested.
            _lessonResourcesService.UpdataNewResource();
            InitResources(_pageIndex, _pageSize);
        }

        /// <summary>
        /// Day of the most recent date heading; the default DateTime matches no real item, so the
        /// first item of page 1 always gets a heading.
        /// </summary>
        DateTime lastTime = new DateTime();
        public void IncreaseResources()
        {
            // Clears and disposes everything, including date labels. Restarting at page 1 also
            // resets the heading date.
            var removed = ctrlFlowLayout_Resources.Controls.Cast<System.Windows.Forms.Control>().ToList();
            // Clear only detaches the controls, so they are captured first and disposed
            // afterwards.
            ctrlFlowLayout_Resources.Controls.Clear();
            removed.ForEach(control => control.Dispose());
            _pageIndex = 1;
            InitResources(_pageIndex, _pageSize);
        }
        private void InitResources(int pageIndex, int pageSize)
        {
            lock (_lock)
            {
                // Page 1 starts a new list, so the heading tracker is reset and the first item
                // gets its own date label.
                if (pageIndex == 1)
                {
                    lastTime = new DateTime();
                }
                var resources = _lessonResourcesService.GetExercisesDatasPagingByFKid(pageIndex, pageSize);
                // On an empty page the placeholder picture is left as it is and nothing is added.
                if (resources.Count > 0)
                {
                    dskpic_None.Visible = false;

                    //将列表实例化装入界面控件的Invoke代理方法
                    this.Invoke(new Action(() =>
                    {
                        AddCtrlResourcePersent(resources);
                    }));
                    // Invoke waits for the UI work to finish, so the page counter advances only
                    // after the items are in the list, still inside the lock.
                    _pageIndex++;
                }

            }
        }

        private void AddCtrlResourcePersent(List<ExerciserResourceDto> resources)
        {
            foreach (var model in resources)
            {
                // Compares calendar days as strings, so items at 09:00 and 17:00 on the same day
                // share one heading; grouping follows the order the service returns items in.
                if (model.CreatedTime.ToString("yyyy-MM-dd") != this.lastTime.ToString("yyyy-MM-dd"))
                {
                    lastTime = model.CreatedTime;
                    DSkinLabel dSkinLabelTime = new DSkinLabel();
                    // Heading text is the DateCompute result for that day against now, two spaces,
                    // then the weekday name.
                    dSkinLabelTime.Text = DateTimeHelper.DateCompute(lastTime, DateTime.Now) + "  " + DateTimeHelper.GetWeekNameOfDay(lastTime);
                    dSkinLabelTime.ForeColor = System.Drawing.ColorTranslator.FromHtml("#333333");
                    dSkinLabelTime.Font = new Font("微软雅黑", 12F);
                    dSkinLabelTime.Width = 200;
                    dSkinLabelTime.Height = 24;
                    dSkinLabelTime.AutoSize = false;
                    dSkinLabelTime.Margin = new System.Windows.Forms.Padding(28, 10, 0, 5);
                    this.ctrlFlowLayout_Resources.Controls.Add(dSkinLabelTime);
                }

                CtrlPersentResource ctrlPersentResource = new CtrlPersentResource(model, this._ctrlTitle);
                ctrlPersentResource.OnCtrlDeleteClick += new CtrlPersentResource.CtrlClickDelegate(CtrlPersentResource_OnCtrlDeleteClick);
                ctrlPersentResource.OnCtrlDoubleClick += new CtrlPersentResource.CtrlClickDelegate(CtrlPersentResource_OnCtrlDoubleClick);
                ctrlPersentResource.Margin = new System.Windows.Forms.Padding(28, 0, 10, 8);
                ctrlPersentResource.Anchor = System.Windows.Forms.AnchorStyles.Left;
                ctrlPersentResource.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
                ctrlPersentResource.Anchor = System.Windows.Forms.AnchorStyles.Right;
                ctrlPersentResource.Anchor = System.Windows.Forms.AnchorStyles.Top;
                this.ctrlFlowLayout_Resources.Controls.Add(ctrlPersentResource);
            }
            ctrlFlowLayout_Resources.Invalidate();
        }
        //编辑习题
        private void CtrlPersentResource_OnCtrlDoubleClick(ExerciserResourceDto exerciserResourceInfo)
        {
            // Editing is offered only in the "新建练习" mode and only when Power is 1; any other Power
            // value shows a warning dialog instead.
            if (_ctrlTitle == "新建练习")
            {
                if (exerciserResourceInfo.Power == 1)
                {
                    // May import questions from the local JSON file through AddQuestions before
                    // GetExerciseInCludeQuestion reads the exercise for the edit form.
                    SetQuestionStem(exerciserResourceInfo);
                    var content = _workService.GetExerciseInCludeQuestion(exerciserResourceInfo.Id, null);
                    MessageHub.Instance.Publish<FrmManagerEventDatas>(new FrmManagerEventDatas
                    {
                        FrmChangeType = FrmChangeTypes.FrmOpen,
                        FrmType = FrmTypes.FrmQuestionModifyAnswer,
                        Data = content
                    });
                }
                else
                {
                    FrmDialogs form = new FrmDialogs("无权限", "没有权限编辑题目组", MsgType.Warning);
                    form.ShowDialog();
                }
            }
            else
            {
                // In the other mode the DTO itself is handed to the distribution list form, with
                // no permission check.
                MessageHub.Instance.Publish<FrmManagerEventDatas>(new FrmManagerEventDatas
                {
                    FrmChangeType = FrmChangeTypes.FrmOpen,
                    FrmType = FrmTypes.FrmDistriQuestionStemList,
                    Data = exerciserResourceInfo
                });
            }
        }

        //删除习题
        private void CtrlPersentResource_OnCtrlDeleteClick(ExerciserResourceDto exerciserResourceInfo)
        {
            // The service delete runs first; the card is then removed from the list.
            _lessonResourcesService.DeleteExercisesData(exerciserResourceInfo);
            RemoveCtrlPersentResource(exerciserResourceInfo);
        }
        private void RemoveCtrlPersentResource(ExerciserResourceDto lessonResourcesInfo)
        {
            // Matches cards with == against the DTO instance passed back by the card's delete
            // event.
            foreach (var control in this.ctrlFlowLayout_Resources.Controls)
            {
                if (control is CtrlPersentResource)
                {
                    if (((CtrlPersentResource)control)._exerciserResourceInfo == lessonResourcesInfo)
                    {
                        this.ctrlFlowLayout_Resources.Controls.Remove((CtrlPersentResource)control);
                        ((CtrlPersentResource)control).Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Opens the custom question form with no data attached.
        /// </summary>
        private void dskbtn_SelfBuild_Click(object sender, EventArgs e)
        {
            MessageHub.Instance.Publish<FrmManagerEventDatas>(new FrmManagerEventDatas
            {
                FrmChangeType = FrmChangeTypes.FrmOpen,
                FrmType = FrmTypes.FrmQuestionCustom
            });
        }
        /// <summary>
        /// Loads stored questions for the resource. If none exist and the package file is on disk,
        /// the JSON is parsed, normalized and saved through AddQuestions. Then, if CloudModify is
        /// 1, the file is parsed again and passed to AsyncQuestions.
        /// </summary>
        private void SetQuestionStem(ExerciserResourceDto model)
        {
            if (model == null) return;
            mExerciserResource = model;
            //获取数据服务
            mQuestions = _workService.GetQuestions(model.Id);
            mExerciserResource = _workService.GetLibraryPackageByID(model.Id);
            if (mQuestions == null && File.Exists(mExerciserResource.LocationPath))
            {
                //读取文本
                var library = JsonHelper.JsonToEntity<K12SmartLessonIClicker.Strings.Base.DataCloud.CloudExerciseQuestionJson>(File.ReadAllText(mExerciserResource.LocationPath));
                mQuestions = library.ToLibraryPackage(mExerciserResource);
                mQuestions.QuestionGroupList.ForEach(p =>
                {
                    // Null or whitespace-only titles and contents are stored as empty strings.
                    if (String.IsNullOrWhiteSpace(p.Title))
                    {
                        p.Title = String.Empty;
                    }
                    p.QuestionList.ForEach(t =>
                    {
                        if (String.IsNullOrWhiteSpace(t.Content))
                        {
                            t.Content = String.Empty;
                        }
                    });
                    // A group's score is the sum of its questions' scores, e.g. 2, 3 and 5 give
                    // 10.
                    p.Score = p.QuestionList.Sum(t => t.Score);
                });
                mQuestions = _workService.AddQuestions(mQuestions, mExerciserResource.LocationPath);
            }
            // The package is read again after any import, so the LocationPath check below uses the
            // latest record.
            mExerciserResource = _workService.GetLibraryPackageByID(model.Id);
            // Needs questions already present and CloudModify equal to 1; the result of
            // AsyncQuestions replaces mQuestions.
            if (mQuestions != null && mQuestions.CloudModify == 1 && File.Exists(mExerciserResource.LocationPath))
            {
                var library = JsonHelper.JsonToEntity<K12SmartLessonIClicker.Strings.Base.DataCloud.CloudExerciseQuestionJson>(File.ReadAllText(mExerciserResource.LocationPath));
                mQuestions = library.ToLibraryPackage(mExerciserResource);
                mQuestions = _workService.AsyncQuestions(mQuestions, mExerciserResource.LocationPath);
            }
        }

        /// <summary>
        /// 题目
        /// </summary>
        private LibraryPackageDto mQuestions;
        /// <summary>
        /// Holds the package record last read by GetLibraryPackageByID; SetQuestionStem overwrites
        /// it up to three times.
        /// </summary>
        private ExerciserResourceDto mExerciserResource;
    }
}
