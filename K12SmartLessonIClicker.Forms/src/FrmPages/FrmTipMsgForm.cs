/*
 * Shows the teacher an instruction in panel2 and a grid of round question-number buttons in
 * panel3, then moves on to the student answer list. SetTipMsg picks the instruction template by
 * flag and builds the buttons, and SetAutoClose starts the five-second hand-off. IsStop and
 * IsAutoClosed are shared by the timer, the go-back handler and OnClosing. Together they decide
 * whether closing publishes FrmClose or an open request for FrmStudentListAnswer.
 */
using DSkin.Controls;
using Easy.MessageHub;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Strings;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonIClicker.Forms.FrmPages
{
    public partial class FrmTipMsgForm : FrmBase
    {

        /// <summary>
        /// Placeholders are {0} for the font size in points and {1} for the text to select;
        /// receiveFailedContent takes only {0}.
        /// </summary>
        private string answerModeContent = "<div style=\"font-size:{0}pt;text-align:center;margin-top:15px \">请进入<span color=\"red\">答题模式</span>，选择<span color=\"red\">“{1}”</span></div>";
        private string markModeContent = "<div style=\"font-size:{0}pt;text-align:center;margin-top:15px \">请进入<span color=\"red\">批改模式</span>，选择<span color=\"red\">“{1}”</span></div>";
        private string receiveFailedContent = "<div style=\"font-size:{0}pt;text-align:center;margin-top:15px \">接收不成功，回菜单界面按“？”键，收到提示按“ok”键提交</div>";


        private DSkinHtmlLabel LabTipContent;
        /// <summary>
        /// Label height converted to millimetres, later multiplied by 1.2 and used as a point size;
        /// for example 100 px at 96 dpi gives 26.46, shown as 31.75pt.
        /// </summary>
        private float contentSize;
        /// <summary>
        /// Set just before this form closes itself while requesting the next screen, so OnClosing
        /// does not also publish FrmClose.
        /// </summary>
        private bool IsAutoClosed = false;
        /// <summary>
        /// Button side length in pixels, recomputed by ComButtonSize before every layout.
        /// </summary>
        private int diameter = 30;

        /// <summary>
        /// Set by the go-back button and read by the background task in SetAutoClose after its
        /// wait.
        /// </summary>
        private bool IsStop;
        public FrmTipMsgForm()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            dskpnl_Control.SizeChanged += Dskpnl_Control_SizeChanged;
            LabTipContent = new DSkinHtmlLabel();
            LabTipContent.Dock = DockStyle.Fill;
            panel2.Controls.Add(LabTipContent);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            BaseTitle = QuestionAdapterConstant.Title;
            BaseGobackInfo = "取消答题";
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // FrmClose is published only for closes that neither the timer nor the cancel path
            // started.
            base.OnClosing(e);
            if (!IsAutoClosed)
            {
                MessageHub.Instance.Publish(new FrmManagerEventDatas()
                {
                    FrmChangeType = FrmChangeTypes.FrmClose,
                    FrmType = FrmTypes.FrmTipMsgForm
                });
            }
        }

        /// <summary>
        /// The flow panel stacks panel2 over panel3: panel2 stays at 100 px and panel3 takes the
        /// rest, e.g. 479 - 100 = 379.
        /// </summary>
        private void Dskpnl_Control_SizeChanged(object sender, EventArgs e)
        {
            panel2.Height = 100;
            panel3.Height = dskpnl_Control.Height - panel2.Height;

            panel2.Width = dskpnl_Control.Width;
            panel3.Width = dskpnl_Control.Width;
        }

        private void InitViewStyle(int flag)
        {
            contentSize = ConvertPixelsToMMX(LabTipContent.Height);
        }

        /// <summary>
        /// Flag 0 and 1 rebuild the buttons, which also refreshes contentSize; any other flag shows
        /// the failure text and leaves panel3 as it is.
        /// </summary>
        public void SetTipMsg(int flag, Question[] questions,string content="")
        {
            if (flag == 0)
            {
                InitializeQuestionButton(questions);
                LabTipContent.Text = string.Format(answerModeContent, contentSize*1.2,content);
            }
            else if (flag == 1)
            {
                InitializeQuestionButton(questions);
                LabTipContent.Text = string.Format(markModeContent, contentSize * 1.2, content);
            }
            else
            {
                InitViewStyle(1);
                LabTipContent.Text = string.Format(receiveFailedContent, contentSize * 1.2);
            }
        }
        
        private void InitializeQuestionButton(Question[] questions)
        {
            try
            {
                // A null array counts as zero buttons.
                var count = questions?.Count() ?? 0;
                // Clearing first means a null array leaves an empty panel. The old buttons and
                // their fonts are disposed.
                var oldButtons = panel3.Controls.Cast<Control>().ToList();
                panel3.Controls.Clear();
                oldButtons.ForEach(button => { button.Font.Dispose(); button.Dispose(); });
                InitViewStyle(0);
                if (questions == null)
                {
                    return;
                }
                // Must run before the font and positions below, which read diameter.
                ComButtonSize(count);
                // Font size is diameter minus 15 px in millimetres, e.g. 90 px at 96 dpi gives
                // 19.84.
                var font = ConvertPixelsToMMX(diameter - 15);
                var columnBase = count >= 10 ? 10 : count;
                var top = 20;
                /**
                * 兼容1280*1024问题
                */
                var left = 50;
                if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width <= 1280)
                {
                    left = 5;
                }
                // Centres the first row over panel2's width; e.g. width 1066, 4 buttons of 56 px,
                // gap 50: (1066 - 224 - 150) / 2 = 346.
                var startleft = (panel2.Width - columnBase * diameter - (columnBase - 1) * left) / 2;
                // 数据控件个数
                for (var i = 0; i < count; i++)
                {
                    var qBtn = new DSkinButton();
                    // A positive bnum gives labels like "2.3", otherwise only snum is shown.
                    if (questions[i].bnum > 0)
                    {
                        qBtn.Text = questions[i].bnum + "." + questions[i].snum;
                    }
                    else
                    {
                        qBtn.Text = questions[i].snum.ToString();
                    }
                    qBtn.BaseColor = Color.FromArgb(0, 191, 255);
                    qBtn.IsPureColor = true;
                    qBtn.BackColor = Color.Transparent;
                    qBtn.ForeColor = Color.White;
                    qBtn.TextAlign = ContentAlignment.MiddleCenter;
                    qBtn.Font = new Font("Microsoft YaHei UI", font, FontStyle.Regular);
                    qBtn.Height = qBtn.Width = diameter;
                    qBtn.Margin = new Padding(0, 0, 0, 0);
                    qBtn.TextAlign = ContentAlignment.MiddleCenter;
                    qBtn.Radius = diameter;
                    // Ten buttons per row, so i = 12 lands in row 1, column 2.
                    var row = i / 10;
                    var column = i % 10;

                    // x steps by diameter plus gap; y starts at 20 and steps by diameter plus 10.
                    qBtn.Location = new Point(startleft + column * qBtn.Width + column * left, top + row * qBtn.Height + row * 10);

                    panel3.Controls.Add(qBtn);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the panel can stay partly filled.
                K12Logger.Instance().WriteErrorLog(GetType(), ex);
            }
        }

        /// <summary>
        /// Up to ten buttons share panel3's width after 50 px per column, e.g. (1066 - 500) / 10 =
        /// 56, but never less than 30, so the font stays positive on a narrow panel; more than ten
        /// use a fixed 90.
        /// </summary>
        private void ComButtonSize(int buttonCount)
        {
            var count = 10;
            var showDia = 90;
            diameter = 1;
            if (buttonCount <= count)
            {
                diameter = Math.Max((panel3.Width - 50 * count) / count, 30);
                return;
            }
            diameter = showDia;
        }

        public float ConvertPixelsToMMX(int value)
        {
            // A temporary panel handle supplies a Graphics to read the horizontal DPI; 25.4 mm
            // make one inch.
            var panel = new Panel();
            var graphics = Graphics.FromHwnd(panel.Handle);

            float dpix = graphics.DpiX; //corresponding pixel per inch in horizontal direction
            panel.Dispose();
            graphics.Dispose();
            return Convert.
                ToSingle(value * 25.4 / dpix);
        }

        public void SetAutoClose()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(5000);
                if (IsStop)
                {
                    return;
                }
                // Invoke moves the close onto the UI thread, because the form and its controls
                // cannot be touched from the pool thread.
                Invoke(new Action(() =>
                {
                    // Checked again here: go-back may have been pressed while this was queued.
                    if (IsStop)
                    {
                        return;
                    }
                    IsAutoClosed = true;
                    MessageHub.Instance.Publish(new FrmManagerEventDatas()
                    {
                        FrmChangeType = FrmChangeTypes.FrmOpen,
                        FrmType = FrmTypes.FrmStudentListAnswer
                    });
                    this.Close();
                }));
            });
        }
        protected override void dskbtn_Goback_Click(object sender, EventArgs e)
        {
            // Set before the dialog opens, so a timer that expires meanwhile returns without
            // acting.
            IsStop = true;
            var fmDialogs = new FrmDialogs("是否取消?", "学生已提交的答案不会被保存");
            fmDialogs.TopMost = true;
            fmDialogs.ShowDialog();
            if (fmDialogs.DialogResult == DialogResult.Cancel)
            {
                // Keeps OnClosing from also publishing FrmClose.
                IsAutoClosed = true;
                MessageHub.Instance.Publish(new FrmManagerEventDatas()
                {
                    FrmChangeType = FrmChangeTypes.FrmOpen,
                    FrmType = FrmTypes.FrmStudentListAnswer
                });
                this.Close();
            }
            else
            {
                // Command 6 goes out before the base go-back handling runs.
                new AdapterDeviceSender().Send(new SendQuestion()
                {
                    cmd = 6,
                });
                base.dskbtn_Goback_Click(sender, e);
            }
        }
    }
}
