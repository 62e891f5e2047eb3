/*
 * A small drop-down menu form with three rows, for version update, log report and signing out,
 * which it builds in code when it loads. Each row is a panel holding an icon button and a label,
 * and both the panel and the label send clicks to the same handler. The form hides itself as soon
 * as it loses activation. Update and sign-out only publish messages on the shared MessageHub so
 * that subscribers elsewhere open the right form. Log report checks a send count from
 * EmailManager, then sends the error log on a background task while a modal loading form waits.
 */
using DSkin.Forms;
using Easy.MessageHub;
using K12SmartLessonIClicker.Enums;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Forms.Properties;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonIClicker.Forms.FrmPages
{
    public partial class FrmMenu : DSkinForm
    {
        /// <summary>
        /// Reads the MessageHub singleton on each access, so this form and every other publisher
        /// use the same hub.
        /// </summary>
        MessageHub hub => MessageHub.Instance;

        public FrmMenu()
        {
            InitializeComponent();
            // Hiding on Deactivate makes the menu close itself when the user clicks anywhere
            // outside it, and the instance stays alive so it can be shown again.
            this.Deactivate += FrmMenu_Deactivate;
            this.Load += FrmMenu_Load;
        }

        /// <summary>
        /// The rows are 150 wide and 40 high, stacked at y 0, 40 and 80, so the three of them fill
        /// the 151 by 120 client area set in the designer.
        /// </summary>
        private void FrmMenu_Load(object sender, EventArgs e)
        {
            DSkin.Controls.DSkinPanel Panel1 = new DSkin.Controls.DSkinPanel();
            {
                Panel1.Size = new Size(150, 40);
                Panel1.Location = new Point(0, 0);
                Panel1.Click += dskbtn_Updata_Click;
                var dsklbl_Update = new DSkin.Controls.DSkinLabel();
                // The label sits over part of the panel and would take clicks in that area, so it
                // gets the same handler as the panel.
                dsklbl_Update.Click += dskbtn_Updata_Click;
                {
                    dsklbl_Update.Text = "版本更新";
                    dsklbl_Update.Font = new Font("微软雅黑", 12F);
                    dsklbl_Update.Location = new Point(30, 10);
                    var btn_Version = new DSkin.Controls.DSkinButton();
                    {  
                        btn_Version.IsPureColor = true;
                        btn_Version.BackColor = btn_Version.BaseColor = Color.Transparent;
                        btn_Version.Size = new Size(12, 12);
                        btn_Version.BackgroundImageLayout = ImageLayout.Center;
                        btn_Version.BackgroundImage = Resources.version_updata;
                        // The 12 by 12 icon at y 15 is centred near y 21 of the 40-pixel row, and
                        // it sits left of the label, which starts at x 30.
                        btn_Version.Location = new Point(14, 15);
                        btn_Version.ShowButtonBorder = false;
                        Panel1.Controls.Add(btn_Version);
                        Panel1.Controls.Add(dsklbl_Update);
                    }
                }
                DSkin.Controls.DSkinPanel Panel2 = new DSkin.Controls.DSkinPanel();
                {
                    Panel2.Click += Panel2_Click;
                    Panel2.Size = new Size(150, 40);
                    Panel2.Location = new Point(0, 40);
                    var dsklbl_LogReport = new DSkin.Controls.DSkinLabel();
                    dsklbl_LogReport.Click += Panel2_Click;
                    {
                        dsklbl_LogReport.Text = "日志上报";
                        dsklbl_LogReport.Font = new Font("微软雅黑", 12F);
                        dsklbl_LogReport.Location = new Point(30, 10);
                        var btn_LogReport = new DSkin.Controls.DSkinButton();
                        {
                        
                            btn_LogReport.IsPureColor = true;
                            btn_LogReport.BackColor = btn_LogReport.BaseColor = Color.Transparent;
                            btn_LogReport.Size = new Size(12, 12);
                            btn_LogReport.BackgroundImageLayout = ImageLayout.Center;
                            btn_LogReport.BackgroundImage = Resources.about;
                            btn_LogReport.Location = new Point(14, 15);
                            btn_LogReport.ShowButtonBorder = false;
                            Panel2.Controls.Add(btn_LogReport);
                            Panel2.Controls.Add(dsklbl_LogReport);
                        }
                    }
                    DSkin.Controls.DSkinPanel Panel3 = new DSkin.Controls.DSkinPanel();
                    {
                        Panel3.Size = new Size(150, 40);
                        Panel3.Location = new Point(0, 80);
                        Panel3.Click += dskbtn_Exit_Click;
                        var dsklbl_ExitAccount = new DSkin.Controls.DSkinLabel();
                        {
                            dsklbl_ExitAccount.Text = "退出账号";
                            dsklbl_ExitAccount.Click += dskbtn_Exit_Click;
                            dsklbl_ExitAccount.Font = new Font("微软雅黑", 12F);
                            dsklbl_ExitAccount.Location = new Point(30, 10);
                            var btn_Exit = new DSkin.Controls.DSkinButton();
                            {

                                btn_Exit.IsPureColor = true;
                                btn_Exit.BackColor = btn_Exit.BaseColor = Color.Transparent;
                                btn_Exit.Size = new Size(12, 12);
                                btn_Exit.BackgroundImageLayout = ImageLayout.Center;
                                btn_Exit.BackgroundImage = Resources.exit_app;
                                btn_Exit.Location = new Point(14, 15);
                                btn_Exit.ShowButtonBorder = false;
                                Panel3.Controls.Add(btn_Exit);
                                Panel3.Controls.Add(dsklbl_ExitAccount);
                            }
                        }
                        // The panels are added to the form only after all three rows are fully
                        // built.
                        this.Controls.Add(Panel1);
                        this.Controls.Add(Panel2);
                        this.Controls.Add(Panel3);
                    }
                }
            }
        }

        private void Panel2_Click(object sender, EventArgs e)
        {
            // The limit check uses the count from ReadRecord. With 2 earlier sends the log is
            // sent, and with 3 or more only a notice is shown.
            var readRecord = EmailManager.Instance.ReadRecord();
            if (readRecord >= 3)
            {
                var frmDialog = new FrmDialog("日志发送次数超过限制");
                frmDialog.ShowDialog();
            }
            else
            {        
                // The loading form is created before the task starts so that the task's callback
                // can close it.
                var frm = new FrmLoading("正在发送邮件...");
                // SendErrorLog runs off the UI thread, which keeps the loading dialog responsive
                // while the send blocks.
                Task.Factory.StartNew(() =>
                {
                    var res = EmailManager.Instance.SendErrorLog();
                    // Invoke moves the result handling back to the UI thread. Closing the loading
                    // form there ends the ShowDialog call below, and then the result dialog opens.
                    this.Invoke(new Action(() =>
                    {
                        // The check skips Close when the loading form is null or has already been
                        // disposed.
                        if (frm != null && !frm.IsDisposed)
                        {
                            frm.Close();
                        }
                        if (res)
                        {
                            var frmDialog = new FrmDialog("日志发送成功");
                            frmDialog.ShowDialog();
                        }
                        else
                        {
                            var frmDialog = new FrmDialogs("日志发送失败", "请检查网络是否连通并重试", MsgType.INFO);
                            frmDialog.ShowDialog();
                        }
                    }));
                });
                // This call blocks the click handler until the task's callback closes the loading
                // form.
                frm.ShowDialog();
            }

        }

        private void FrmMenu_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        //退出账号登录其他账号
        private void dskbtn_Exit_Click(object sender, EventArgs e)
        {
            Form frm = new FrmDialogs("是否退出当前账号？", "", MsgType.INFO);
            frm.ShowDialog();
            // Only Cancel stops the sign-out, and any other result goes on to publish the
            // messages.
            if (frm.DialogResult == DialogResult.Cancel) return;
            // The exit change is published before the login form is requested, so subscribers
            // handle the sign-out first.
            hub.Publish(new ChangeClassEventData() {  PersonChangeType = PersonChangeTypes.Exit });
            hub.Publish(new FrmManagerEventDatas() { FrmType = FrmTypes.FrmLogin, FrmChangeType = FrmChangeTypes.FrmOpen });
        }

        //程序自动更新
        private void dskbtn_Updata_Click(object sender, EventArgs e)
        {
            // Opening the update form is left to whichever subscriber handles
            // FrmManagerEventDatas, and this handler does nothing after publishing.
            MessageHub.Instance.Publish(new FrmManagerEventDatas() { FrmType = FrmTypes.FrmUpdate, FrmChangeType = FrmChangeTypes.FrmOpen });
        }

        private void dskbtn_About_Click(object sender, EventArgs e)
        {
            
        }
    }
}
