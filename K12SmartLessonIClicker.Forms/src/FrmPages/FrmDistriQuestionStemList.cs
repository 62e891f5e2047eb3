/*
 * Loads one question package, lists it, and sends it to the students' keypads as a numbered round.
 * SetQuestionStem must run first: it takes the package from the question service, or builds and
 * stores it from the JSON file at the resource's path, re-syncs it from that file when CloudModify
 * is 1, and binds it to the list. OnLoad builds the list container and the start button.
 * StartQuestion checks the base station, numbers the round, and hands the package to
 * AdapterDeviceSender. The outcome comes back later through a MessageHub subscription, which opens
 * the student answer form on success, and OnClosing releases that subscription.
 */
using DSkin.Controls;
using DSkin.Forms;
using Easy.MessageHub;
using K12AdapterLibrary;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.ClassRecord.Dto;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Forms.ExtendMethod;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Forms.UserControls;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Strings.Base.DataCloud;
using NPOI.HSSF.Util;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonIClicker.Forms.FrmPages
{
    /// <summary>
    /// 分发题干列表
    /// </summary>
    public partial class FrmDistriQuestionStemList : FrmBase
    {
        #region Filed
        /// <summary>
        /// Fixed at 960 wide and holding the list; both size handlers keep it centred against the
        /// form's width.
        /// </summary>
        DSkinPanel container = new DSkinPanel();
        DSkinButton btnStart;
        CtrlDistributeQuestionList controlList = new CtrlDistributeQuestionList();

        /// <summary>
        /// White strip, 80 high, docked to the bottom, holding only the start button.
        /// </summary>
        DSkinPanel panel = new DSkinPanel();
        /// <summary>
        /// Shared by SetQuestionStem, StartQuestion and SendQuestionHandler; null until a load
        /// finds or builds a package.
        /// </summary>
        LibraryPackageDto mQuestions;
        ExerciserResourceDto mExerciserResource;
        MessageHub hub = MessageHub.Instance;
        /// <summary>
        /// Token from the constructor's subscription, used by OnClosing to unsubscribe.
        /// </summary>
        Guid mSendResultToken;
        IQuestionService mQuestionService;
        IClassRecordService mClassRecordService;
        /// <summary>
        /// Round number from the most recent start, read again by SendQuestionHandler when it names
        /// the loaded work.
        /// </summary>
        string workName = string.Empty;
        AdapterDeviceSender questionSender = new AdapterDeviceSender();
        SendQuestion sendQuestion;

        #endregion

        public FrmDistriQuestionStemList(IQuestionService questionService, IClassRecordService classRecordService)

        {
            InitializeComponent();
            Load += FrmDistriQuestionStemList_Load;
            dskpnl_Control.SizeChanged += FrmDistriQuestionStemList_SizeChanged;
            container.SizeChanged += Container_SizeChanged;
            this.mQuestionService = questionService;
            this.mClassRecordService = classRecordService;

            // The handler is called on the publishing thread, which is why it uses Invoke before
            // touching the form.
            this.mSendResultToken = hub.Subscribe<DistrubteQuestionResultEventData>(SendQuestionHandler);
        }
        void InitControl()
        {
            // The list is docked to Fill, so it takes this width. The size handlers then set the
            // height and the horizontal position.
            container.Width = 960;
            controlList.Dock = DockStyle.Fill;
            controlList.Width = container.Width;
            panel.Width = container.Width;
            panel.Dock = DockStyle.Bottom;
            panel.BackColor = Color.White;
            panel.Height = 80;
            btnStart = new DSkinButton();
            btnStart.Width = 140;
            btnStart.Height = 52;
            btnStart.IsPureColor = true;
            btnStart.ForeColor = Color.White;
            btnStart.BaseColor =Color.FromArgb(0, 122, 255);
            btnStart.ShowButtonBorder = false;
            btnStart.Font = new Font("微软雅黑", 15F);
            btnStart.Text = "开始答题";
            btnStart.Radius = 10;

            btnStart.Click += StartQuestion;

            panel.Controls.Add(btnStart);
            container.Controls.Add(controlList);
            this.dskpnl_Control.Controls.Add(panel);
            this.dskpnl_Control.Controls.Add(container);
            // With a panel 80 high and a button 52 high, the button's Y is (80 - 52) / 2 = 14. The
            // size handlers later recompute only its X.
            SetControlCenter(panel, btnStart);


        }
        private void FrmDistriQuestionStemList_Load(object sender, EventArgs e)
        {
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // BaseGobackInfo is set here, and the controls are built only once the base form has
            // loaded. The Load handler does nothing.
            this.BaseGobackInfo = "返回列表";

           
            InitControl();


            
        }

        private void StartQuestion(object sender, EventArgs e)
        {
            try
            {
                // Without a connected base station, the user sees an error dialog and nothing is
                // sent.
                if (!DataCache.DeviceInfo.IsConnect)
                {
                    using (FrmDialogs dialog = new FrmDialogs("未连接基站", "请插上基站", Enums.MsgType.error))
                        dialog.ShowDialog();
                    return;
                }
                else if (mQuestions == null)
                    return;
                // The persisted counter advances on every start that gets this far, even if the
                // send later fails.
                workName = GetWorkName();
                sendQuestion = mQuestions.ToSendQuestion(workName, mExerciserResource.Title);
                // A cmd of 0 becomes 2 and a cmd of 1 becomes 3. Values above 1 pass through
                // unchanged.
                if (sendQuestion.cmd <= 1)
                    sendQuestion.cmd += 2;
                // Send only starts the distribution. Success or failure arrives in
                // SendQuestionHandler.
                this.questionSender.Send(sendQuestion);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The teacher gets no dialog.
                K12Logger.Instance().WriteErrorLog(this.GetType(), ex);
            }
        }

        /// <summary>
        /// The container is 88 shorter than dskpnl_Control and sits 5 from the top. For example, a
        /// 600-high panel gives a height of 512, and a form 1200 wide gives X = (1200 - 960) / 2 =
        /// 120. The button is centred the same way and keeps its Y.
        /// </summary>
        private void FrmDistriQuestionStemList_SizeChanged(object sender, EventArgs e)
        {
            if (container != null)
            {
                container.Height = dskpnl_Control.Height - 88;
                container.Location = new Point((this.Width - container.Width) / 2, 5);
            }

            if (btnStart != null)
            {
                btnStart.Location = new Point((this.Width - btnStart.Width) / 2, btnStart.Location.Y);
            }
        }

        /// <summary>
        /// Same body as the panel handler, so the container is re-centred whenever its own size
        /// changes as well.
        /// </summary>
        private void Container_SizeChanged(object sender, EventArgs e)
        {
            if (container != null)
            {
                container.Height = dskpnl_Control.Height - 88;
                container.Location = new Point((this.Width - container.Width) / 2, 5);
            }

            if (btnStart != null)
            {
                btnStart.Location = new Point((this.Width - btnStart.Width) / 2, btnStart.Location.Y);
            }
        }

        /// <summary>
        /// Runs on the UI thread. On success, registers the work under the course name, a space
        /// and the round, for example "Math 007". It then asks for the student answer form and
        /// hides this form without closing it, so the subscription stays active. On failure, shows
        /// evt.Msg in a warning dialog.
        /// </summary>
        private void SendQuestionHandler(DistrubteQuestionResultEventData evt)
        {
            if (evt.IsSuccess)
            {

                this.Invoke(new Action(() =>
                {
                    //此处及时加载上一页传入的课程资源已经转化为知识包的Model
                    QuestionManager.LoadQuestionWork(mExerciserResource, mQuestions, ClassLoginDataCache.CourseName + " " + workName);
                    MessageHub.Instance.Publish(new FrmManagerEventDatas() { FrmChangeType = FrmChangeTypes.FrmOpen, FrmType = FrmTypes.FrmStudentListAnswer });
                    this.Visible = false;
                }));
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    using (FrmDialogs dialog = new FrmDialogs("下发答题失败", evt.Msg, Enums.MsgType.warning))
                        dialog.ShowDialog();
                }));
            }

        }

        #region 数据库操作服务

        /// <summary>
        /// Returns false when no package can be found or built, when the package has no questions,
        /// or on an exception, which is logged. Returns true after binding the list and setting the
        /// title.
        /// </summary>
        public bool SetQuestionStem(ExerciserResourceDto model)
        {
            try
            {
                mQuestions = mQuestionService.GetQuestions(model.Id);
                if (mQuestions == null)
                {
                    // If neither the service nor the file yields a package, mQuestions stays null
                    // and the method returns false further down.
                    if (File.Exists(model.LocationPath))
                    {
                        CloudExerciseQuestionJson questionJson = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(model.LocationPath));
                        mQuestions = questionJson.ToLibraryPackage(model);
                        // Blank or whitespace-only group titles and question contents, such as "
                        // ", are stored as empty strings.
                        mQuestions.QuestionGroupList.ForEach(p =>
                        {
                            if (string.IsNullOrWhiteSpace(p.Title))
                            {
                                p.Title = string.Empty;
                            }
                            p.QuestionList.ForEach(t =>
                            {
                                if (string.IsNullOrWhiteSpace(t.Content))
                                {
                                    t.Content = string.Empty;
                                }
                            });
                        }
                        );
                        mQuestions = mQuestionService.AddQuestions(mQuestions, model.LocationPath);
                    }
                }
                //获取我的课堂教学资源通过知识包ID
                mExerciserResource = mQuestionService.GetLibraryPackageByID(model.Id);

                // The file is read and synced at the fetched resource's path.
                if (mQuestions != null && mQuestions.CloudModify == 1)
                {
                    if (File.Exists(mExerciserResource.LocationPath))
                    {
                        CloudExerciseQuestionJson questionJson = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(mExerciserResource.LocationPath));
                        mQuestions = questionJson.ToLibraryPackage(model);
                        mQuestions = mQuestionService.AsyncQuestions(mQuestions, mExerciserResource.LocationPath);
                    }
                }
                //return 空或者 =0   
                if (mQuestions == null)
                    return false;

                // Usage records for this package in the current class, course and grade. They are
                // passed to SetQuestions together with the package.
                var list = mClassRecordService.GetUseQuestionByLibraryId(mQuestions.Id, ClassLoginDataCache.ClassId,  ClassLoginDataCache.CourseId, ClassLoginDataCache.GradeId);

                // Counts questions across all groups, so a package whose groups are all empty is
                // rejected before the list is bound.
                if (mQuestions.QuestionGroupList.Sum(o => o.QuestionList.Count()) == 0)
                {
                    return false;
                }
                //绑定列表数据
                controlList.SetQuestions(mQuestions, list);

                // Invoke needs a window handle. Before the handle exists, the title is assigned
                // directly.
                if (this.IsHandleCreated)
                {
                    this.Invoke(new Action(() =>
                    {
                        this.BaseTitle = mQuestions.Title;
                    }));
                }
                else
                {
                    this.BaseTitle = mQuestions.Title;
                }
                return true;
            }
            catch (Exception ex)
            {
                K12Logger.Instance().WriteErrorLog(this.GetType(), ex);
                return false;
            }
        }

        /// <summary>
        /// Parses and normalises the file like SetQuestionStem does, then stores it through
        /// AsyncQuestions, replacing mQuestions. The file is read without an existence check, so a
        /// missing file throws to the caller.
        /// </summary>
        private void AsyncQuestionToDB(ExerciserResourceDto model)
        {
            CloudExerciseQuestionJson questionJson = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(model.LocationPath));
            mQuestions = questionJson.ToLibraryPackage(model);

            mQuestions.QuestionGroupList.ForEach(p =>
            {
                if (string.IsNullOrWhiteSpace(p.Title))
                {
                    p.Title = string.Empty;
                }
                p.QuestionList.ForEach(t =>
                {
                    if (string.IsNullOrWhiteSpace(t.Content))
                    {
                        t.Content = string.Empty;
                    }
                });
            }
                );
            mQuestions = mQuestionService.AsyncQuestions(mQuestions, model.LocationPath);
        }


        /// <summary>
        /// Works with the current sizes of both controls, for example a 140-wide button in a
        /// 960-wide panel gets X = 410.
        /// </summary>
        private void SetControlCenter(Control parentControl, Control childControl)
        {
            int x = (parentControl.Width - childControl.Width) / 2;
            int y = (parentControl.Height - childControl.Height) / 2;
            childControl.Location = new Point(x, y);
        }
        #endregion
        /// <summary>
        /// 获取作业编号
        /// </summary>
        /// <returns></returns>
        string GetWorkName()
        {
            // Persisted in sequence.data next to the executable. If the file holds "41", the
            // result is "042". "999" wraps to 0, giving "000". A missing or unparsable file leaves
            // 0, so the first round is "001".
            int sequence = 0;
            string fileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "sequence.data");
            if (File.Exists(fileName))
            {

                int.TryParse(File.ReadAllText(fileName), out sequence);
            }
            sequence += 1;
            sequence = sequence % 1000;
            File.WriteAllText(fileName, sequence.ToString());
            return sequence.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Same parsing and normalising as AsyncQuestionToDB, but stored through AddQuestions. A
        /// missing file also throws here.
        /// </summary>
        private void AddQuestionToDB(ExerciserResourceDto model)
        {
            CloudExerciseQuestionJson questionJson = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(model.LocationPath));
            mQuestions = questionJson.ToLibraryPackage(model);
            mQuestions.QuestionGroupList.ForEach(p =>
            {
                if (string.IsNullOrWhiteSpace(p.Title))
                {
                    p.Title = string.Empty;
                }
                p.QuestionList.ForEach(t =>
                {
                    if (string.IsNullOrWhiteSpace(t.Content))
                    {
                        t.Content = string.Empty;
                    }
                });
            }
                );
            mQuestions = mQuestionService.AddQuestions(mQuestions, model.LocationPath);
        }

        #region 关闭窗口

        /// <summary>
        /// Stops listening for send results before announcing, through FrmManagerEventDatas, that
        /// this form type is closing.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            hub.Unsubscribe(mSendResultToken);
            MessageHub.Instance.Publish(new FrmManagerEventDatas() { FrmChangeType = FrmChangeTypes.FrmClose, FrmType = FrmTypes.FrmDistriQuestionStemList });

        }
        #endregion
    }
}
