/*
 * Builds a centred 420×200 dialog with a title, a content line and buttons chosen by message type,
 * plus two preset subclasses. Wait dialogs get no buttons. The public constructor makes a Wait
 * dialog close itself after WaitInterval, while FrmLoading passes false, so its caller must close
 * it.
 */
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using DSkin.Forms;
using K12SmartLessonIClicker.Enums;

namespace K12SmartLessonIClicker.Forms
{
    /// <summary>
    /// 提示框：Wait 无按钮，稍后自行关闭（DialogResult 为 Cancel）；INFO 为询问，确定（OK）与取消（Cancel）；
    /// 其余只有确定
    /// </summary>
    public class FrmDialogs : DSkinForm
    {
        /// <summary>
        /// Wait 提示停留的毫秒数
        /// </summary>
        public const int WaitInterval = 1500;

        public FrmDialogs(string title, string content, MsgType msgType = MsgType.INFO) : this(title, content, msgType, true)
        {
        }

        protected FrmDialogs(string title, string content, MsgType msgType, bool closeAfterWait)
        {
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ShadowColor = Color.Gray;
            ShadowWidth = 1;
            ClientSize = new Size(420, 200);
            Text = title;
            // Error messages get a red title; every other type uses dark grey.
            Controls.Add(new DSkinLabel { Text = title, AutoSize = false, Location = new Point(20, 20), Size = new Size(380, 32), Font = new Font("微软雅黑", 14F, FontStyle.Bold), ForeColor = msgType == MsgType.error ? Color.Red : Color.FromArgb(51, 51, 51) });
            Controls.Add(new DSkinLabel { Text = content, AutoSize = false, Location = new Point(20, 60), Size = new Size(380, 60), Font = new Font("微软雅黑", 11F), ForeColor = Color.Gray });
            if (msgType == MsgType.Wait)
            {
                if (closeAfterWait)
                {
                    // The timer starts on Shown, so the wait counts from when the dialog appears.
                    // It disposes itself before closing, so it fires once.
                    var timer = new Timer { Interval = WaitInterval };
                    timer.Tick += (s, e) => { timer.Dispose(); Close(); };
                    Shown += (s, e) => timer.Start();
                }
                return;
            }
            // OK moves left to x 220 when a Cancel button follows at 310. On its own, OK sits at
            // 300.
            var ok = AddButton("确定", DialogResult.OK, msgType == MsgType.INFO ? 220 : 300);
            // AcceptButton maps Enter to OK, and CancelButton maps Esc to Cancel for INFO dialogs.
            AcceptButton = ok;
            if (msgType == MsgType.INFO)
            {
                CancelButton = AddButton("取消", DialogResult.Cancel, 310);
            }
        }

        private DSkinButton AddButton(string text, DialogResult result, int left)
        {
            // Setting DialogResult on the button makes a click close a modal dialog with that
            // result.
            var button = new DSkinButton { Text = text, DialogResult = result, Location = new Point(left, 140), Size = new Size(90, 36), Radius = 10, ForeColor = Color.White, Font = new Font("微软雅黑", 11F), TextAlign = ContentAlignment.MiddleCenter };
            if (result == DialogResult.Cancel)
            {
                button.BaseColor = Color.Silver;
            }
            Controls.Add(button);
            return button;
        }
    }

    /// <summary>
    /// 只有确定按钮的消息框
    /// </summary>
    public class FrmDialog : FrmDialogs
    {
        public FrmDialog(string message) : base("提示", message, MsgType.Warn)
        {
        }
    }

    /// <summary>
    /// 进行中提示：无按钮，由调用者关闭
    /// </summary>
    public class FrmLoading : FrmDialogs
    {
        public FrmLoading(string message) : base(message, "请稍候", MsgType.Wait, false)
        {
        }
    }
}
