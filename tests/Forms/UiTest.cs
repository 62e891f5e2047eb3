/*
 * Gives UI tests a base that pumps Windows Forms messages on the test thread, records hub messages
 * and dialog texts, and answers dialogs automatically. The constructor installs the
 * synchronization context and starts a 100 ms timer. Each time messages are pumped, the timer
 * reads every open FrmDialogs and clicks the button matching the chosen result. Dispose stops the
 * timer, unsubscribes every recorded subscription, and closes all forms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Easy.MessageHub;
using K12SmartLessonIClicker.Forms;

namespace K12SmartLessonIClicker.Tests.Forms
{
    /// <summary>
    /// 界面测试的基类：本线程用 WinForms 的同步上下文（投递的后续回到本线程），测试结束关闭所有窗体并退订
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        /// <summary>
        /// Holds the subscription tokens from Record so that Dispose can unsubscribe them.
        /// </summary>
        private readonly List<Guid> _tokens = new List<Guid>();
        private readonly System.Windows.Forms.Timer _answer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// The value stays None until AnswerDialogs is called. The timer clicks the first dialog
        /// button whose DialogResult matches it.
        /// </summary>
        private DialogResult _answerResult = DialogResult.None;
        private readonly HashSet<string> _dialogTexts = new HashSet<string>();

        protected UiTest()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Mono 的同步上下文全进程共用一个转发控件，建在最先用它的线程上；换成本线程的，await 之后才回到这里泵消息的线程
            var marshal = new Control();
            // CreateControl creates the handle on this thread, which makes invokes through this
            // control run here.
            marshal.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, marshal);
            _answer.Tick += (s, e) =>
            {
                // ToList takes a snapshot because a click can close a dialog and change OpenForms
                // during the loop.
                foreach (var dialog in Application.OpenForms.OfType<FrmDialogs>().ToList())
                {
                    _dialogTexts.UnionWith(All(dialog).Select(c => c.Text));
                    dialog.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == _answerResult)?.PerformClick();
                }
            };
            _answer.Start();
        }

        /// <summary>
        /// 之后弹出的提示框都按该结果作答
        /// </summary>
        protected void AnswerDialogs(DialogResult result) => _answerResult = result;

        /// <summary>
        /// 记下 hub 上发布的 T 类消息
        /// </summary>
        protected List<T> Record<T>()
        {
            var messages = new List<T>();
            _tokens.Add(MessageHub.Instance.Subscribe<T>(messages.Add));
            return messages;
        }

        protected static void PumpUntil(Func<bool> condition, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            // Checks the condition every 20 ms and pumps messages between checks. It throws
            // TimeoutException after 20 seconds by default.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("condition not met in time");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Yields every descendant depth-first, each parent before its children, without the root
        /// itself.
        /// </summary>
        protected static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        protected static IEnumerable<T> OpenForms<T>() => Application.OpenForms.OfType<T>().ToList();

        /// <summary>
        /// 测试中弹出过的提示框上的文字（模态框在其自身的消息循环中记下）
        /// </summary>
        protected ICollection<string> DialogTexts() => _dialogTexts;

        /// <summary>
        /// 像用户一样单击（标签、面板没有 PerformClick）
        /// </summary>
        protected static void Click(Control control) => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        public void Dispose()
        {
            _answer.Dispose();
            _tokens.ForEach(MessageHub.Instance.Unsubscribe);
            // The open forms are copied first because closing a form removes it from OpenForms.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Close();
            }
            // Pumps once so the close messages are processed before the next test.
            Application.DoEvents();
        }
    }
}
