/*
 * Shows an exercise's answer key as a grid of numbered answers. The SetQuestionList overload that
 * takes a resource asks the question service for the package. If the service has none, it imports
 * the package from the resource's JSON file, and it re-syncs the package from that file when it is
 * flagged as cloud-modified. It then hands the package to the overload that takes a package, which
 * checks that there is at least one question and builds the grid on a background task, adding the
 * finished panels to the form through Invoke. bodyPanel, bottomPanel and button are fields shared
 * by that task and the SizeChanged handler, and closing the form publishes a close event on the
 * message hub.
 */
using DSkin.Controls;
using Easy.MessageHub;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Forms.ExtendMethod;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Strings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonIClicker.Enums;

namespace K12SmartLessonIClicker.Forms.FrmPages
{
    public partial class FrmAnswerList : FrmBase
    {
        /// <summary>
        /// Injected service used to look up, add and re-sync a resource's question package.
        /// </summary>
        private IQuestionService questionService;
        public FrmAnswerList(IQuestionService questionService)
        {
            InitializeComponent();
            // Subscribed before any layout runs. The handler only touches the panel and button
            // fields, which already exist from field initialisation, so it is harmless before the
            // grid is built.
            dskpnl_Control.SizeChanged += FrmAnswerList_SizeChanged;
            this.questionService = questionService;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BaseGobackInfo = "返回列表";
        }
        /// <summary>
        /// 通过获得的练习答案内容
        /// </summary>
        /// <param name="exerciserResourceDto"></param>
        /// <returns></returns>
        public bool SetQuestionList(ExerciserResourceDto exerciserResourceDto)
        {
            try
            {
                LibraryPackageDto package = questionService.GetQuestions(exerciserResourceDto.Id);
                // Fallback import, used only when the service returned no package and the
                // resource's file is on disk. If the file is missing, package stays null and the
                // other overload returns false.
                if (package == null && File.Exists(exerciserResourceDto.LocationPath))
                {
                    package = JsonHelper.JsonToEntity<Strings.Base.DataCloud.CloudExerciseQuestionJson>(File.ReadAllText(exerciserResourceDto.LocationPath)).ToLibraryPackage(exerciserResourceDto);
                    package.QuestionGroupList.ForEach(p =>
                    {
                        // Null or whitespace-only group titles and question contents are stored as
                        // empty strings before the package is handed to AddQuestions.
                        if (string.IsNullOrWhiteSpace(p.Title)) p.Title = string.Empty;
                        p.QuestionList.ForEach(t =>
                       {
                           if (string.IsNullOrWhiteSpace(t.Content)) t.Content = string.Empty;
                       });
                    });
                    package = questionService.AddQuestions(package, exerciserResourceDto.LocationPath);
                }
                // Reloads the resource by Id so the LocationPath checked below comes from the
                // stored record rather than from the caller's object.
                exerciserResourceDto = questionService.GetLibraryPackageByID(exerciserResourceDto.Id);
                // A CloudModify value of 1 makes the file the source: it is parsed again and
                // passed to AsyncQuestions, whose result is shown instead.
                if (package!=null && package.CloudModify == 1 && File.Exists(exerciserResourceDto.LocationPath) == true)
                {
                    package = JsonHelper.JsonToEntity<Strings.Base.DataCloud.CloudExerciseQuestionJson>(File.ReadAllText(exerciserResourceDto.LocationPath)).ToLibraryPackage(exerciserResourceDto);
                    package = questionService.AsyncQuestions(package, exerciserResourceDto.LocationPath);
                }
                // Delegates to the package overload, so its false result for a null or empty
                // package passes straight back to the caller.
                return SetQuestionList(package);
            }
            catch (Exception ex)
            {
                // Any failure in lookup, parsing or storing is logged, reported in a warning
                // dialog and returned as false.
                K12Logger.Instance().WriteErrorLog(this.GetType(),ex);
                using (FrmDialogs frmDialogs = new FrmDialogs("获取答案失败","未能获取到答案信息",MsgType.Warn))
                    frmDialogs.ShowDialog();
                return false;
            }
        }
        /// <summary>
        /// 通过获得的练习答案内容
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool SetQuestionList(LibraryPackageDto package)
        {
            //无数据返回False
            if(package==null)
            { return false; }
            // Counts questions across all groups. A package whose groups are all empty is rejected
            // like a null one.
            if (package.QuestionGroupList.Sum(o=>o.QuestionList.Count())==0)
            { return false; }
            //整合数据量到其中
            Task.Factory.StartNew(new Action(() => {
                try
                {
                    //计算需要的长宽高
                    var questions = package.QuestionGroupList.SelectMany(p => p.QuestionList);
                    //最大答案长度
                    int maxAnswerLength = questions.Max(p => p.Answer.Count());

                    var columnCount = 10;
                    // Number of grid rows, rounded up. For example, 23 questions give 23 / 10 = 2
                    // with remainder 3, so 3 rows.
                    var rowCount = questions.Count() / columnCount + ((questions.Count() % columnCount == 0) ? 0 : 1);
                    // Column width after a 40 px margin. A 1920 px working area gives (1920 - 40)
                    // / 10 = 188 px.
                    var columnWidth = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 40 /*边距*/) / columnCount;
                    var height = 30;
                    // Row height is 50 px on screens at least 1080 px tall and 30 px otherwise.
                    if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height >= 1080)
                    {
                        height = 50;
                    }
                    #region 调整字体
                    Font font_1 = new Font("微软雅黑", 28);
                    Font font_2 = new Font("微软雅黑", 24);
                    Font font_3 = new Font("微软雅黑", 14);
                    // Working areas 1280 px wide or narrower get smaller fonts so that long
                    // answers fit the narrower columns.
                    if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width <= 1280)
                    {
                        font_1.Dispose(); font_2.Dispose(); font_3.Dispose();
                        font_1 = new Font("微软雅黑", 18);
                        font_2 = new Font("微软雅黑", 10);
                        font_3 = new Font("微软雅黑", 6);
                    }
                    #endregion 调整字体
                    int rowIndex = 0;
                    int columnIndex = 0;
                    int start_w = 20;
                    int start_h = 25;
                    int middle_h = 30;

                    // Fewer rows start lower down: 80 px for up to 3 rows, 50 px for up to 5 rows,
                    // and otherwise 25 px.
                    if (rowCount <= 3)
                    {
                        start_h = 80;
                    }
                    else if (rowCount <= 5)
                    {
                        start_h = 50;
                    }
                    if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height >= 1080)
                    {
                        height = 50;
                    }
                    // The gap between rows shrinks on short screens: 20 px at 768 px or less, 25
                    // px when the working area is 900 px or less, and 30 px otherwise.
                    if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height <= 768)
                    { 
                        middle_h = 20;
                    }
                    else if(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height <= 900)
                    {
                        middle_h = 25;
                    }
                    foreach (var group in package.QuestionGroupList)
                    {
                        foreach (var question in group.QuestionList)
                        {
                            // Each cell is 8 px narrower than its column, which leaves a gap to
                            // the next cell, and 10 px taller than the row height.
                            var panel = new DSkinPanel()
                            {
                                Width = columnWidth - 8/*和右侧大概减少8个px*/,
                                Height = height + 10
                            };

                            var left = new DSkinLabel()
                            {
                                AutoSize = false,
                                TextAlign = ContentAlignment.MiddleLeft,
                            };
                            var right = new DSkinLabel()
                            {
                                AutoSize = false,
                                TextAlign = ContentAlignment.MiddleLeft,
                                ForeColor = Color.Green
                            };
                            // Heights are copied before AutoSize is turned on, so the labels then
                            // size themselves to their text. The measured sizes are used to centre
                            // them below.
                            left.Height = right.Height = panel.Height;
                            left.AutoSize = right.AutoSize = true;
                            // Longer answers get smaller fonts. Up to 2 characters use font_1 for
                            // both labels, up to 5 keep the number at font_1 with the answer at
                            // font_2, and anything longer steps both down.
                            if (question.Answer.Length <= 2)
                            {
                                left.Font = right.Font = font_1;
                            }
                            else if (question.Answer.Length <= 5)
                            {
                                left.Font = font_1;
                                right.Font = font_2;
                            }
                            else
                            {
                                left.Font = font_2;
                                right.Font = font_3;
                            }
                            left.Text = $"{question.Number}.";

                            // Type 2 answers are shown as a tick when the answer is exactly "1"
                            // and as a cross for any other value.
                            if (question.Type==2)
                            {
                                right.Text = question.Answer == "1" ?"√" : "×" ;
                            }
                            else
                            {
                                right.Text = question.Answer;
                            }

                            panel.Controls.Add(left);
                            panel.Controls.Add(right);
                            // Both labels are centred vertically in the cell, and the answer
                            // starts 8 px after the number label's measured width.
                            left.Location = new Point(5, (panel.Height - left.Height) / 2);
                            right.Location = new Point(left.Width + 8, (panel.Height - right.Height) / 2);
                            //左侧为数字，右侧为答案

                            // Cells fill left to right. With 1080-high bounds and 4 or 5 rows, the
                            // 12th question (column 1, row 1) lands at x = 20 + 188 = 208 and y =
                            // 50 + (50 + 30) = 130.
                            panel.Location = new Point((start_w) + columnIndex * columnWidth, start_h + rowIndex * (height + middle_h));
                            // bodyPanel is also resized by the UI thread, so cells join it there.
                            this.Invoke(new Action(() => bodyPanel.Controls.Add(panel)));
                            columnIndex++;
                            // After every tenth cell the column index resets and the next row
                            // begins.
                            if (columnIndex > 0 && columnIndex % columnCount == 0)
                            { rowIndex++; columnIndex = 0; }
                        }
                    }
                    #region 底部按钮初始化
                    // An 88 px white strip docked at the bottom holds the close button.
                    bottomPanel.Height = 88;
                    bottomPanel.Dock = DockStyle.Bottom;
                    bottomPanel.BackColor = Color.White;

                    button.Width = 151;
                    button.Height = 52;
                    button.Text = "关闭";
                    button.ForeColor = Color.White;
                    button.BaseColor = Color.FromArgb(0, 122, 255);
                    button.Radius = 10;
                    button.ShowButtonBorder = false;
                    button.Font = new Font("微软雅黑", 18);
                    button.Click += Button_Click;
                    button.IsPureColor = true;
                    bodyPanel.Dock = DockStyle.Fill;

                    #endregion

                    // Attaching the built panels to the form is marshalled onto the UI thread. The
                    // button is centred here because bottomPanel has its final width only once it
                    // is in the form.
                    this.Invoke(
                        new Action(() =>
                        {
                            BaseTitle = package.Title;
                            bottomPanel.Controls.Add(button);
                            dskpnl_Control.Controls.Add(bottomPanel);
                            dskpnl_Control.Controls.Add(bodyPanel);
                            button.Location = new Point((bottomPanel.Width - button.Width) / 2, (bottomPanel.Height - button.Height) / 2);
                        }));

                }
                catch (Exception ex)
                {
                    K12Logger.Instance().WriteErrorLog(this.GetType(),ex);
                    // true has already been returned, so the failure is shown here.
                    this.Invoke(new Action(() =>
                    {
                        using (FrmDialogs frmDialogs = new FrmDialogs("获取答案失败", "未能获取到答案信息", MsgType.Warn))
                            frmDialogs.ShowDialog();
                    }));
                }
            }));
            // Only means the package had questions, not that the grid was drawn.
            return true;
        }
        /// <summary>
        /// Built once per form, filled by the layout task and resized by FrmAnswerList_SizeChanged.
        /// </summary>
        DSkinPanel bodyPanel = new DSkinPanel();
        DSkinButton button = new DSkinButton();
        DSkinPanel bottomPanel = new DSkinPanel();
        private void Button_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 返回按钮，按返回后直接返回上次的界面
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // After the base closing logic runs, a close notice tagged FrmAnswerList goes out on
            // the message hub for whatever is subscribed to form changes.
            MessageHub.Instance.Publish(new FrmManagerEventDatas()
            {
                FrmChangeType = FrmChangeTypes.FrmClose,
                FrmType = FrmTypes.FrmAnswerList
            });
        }

        /// <summary>
        /// Keeps the body as wide as the container, leaves 100 px of height below it, and
        /// re-centres the close button in the bottom strip.
        /// </summary>
        private void FrmAnswerList_SizeChanged(object sender, EventArgs e)
        {
            bodyPanel.Width = dskpnl_Control.Width;
            bodyPanel.Height= dskpnl_Control.Height - 100;
            button.Location = new Point((bottomPanel.Width - button.Width) / 2, (bottomPanel.Height - button.Height) / 2);
        }
    }
}
