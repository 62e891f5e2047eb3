/*
 * Base window for the app's pages. It builds a blue header holding the brand label, teacher text,
 * avatar, and menu, minimize and close buttons. Below that sit a white title bar with a back
 * button and centred title, and a filling content panel that subclasses add their controls to.
 * Header items are laid out right to left from the header's width whenever it resizes. Subclasses
 * set the public properties to change text and visibility, and may override the back and close
 * handlers, which close the form by default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using DSkin.Forms;
using K12SmartLessonIClicker.Forms.FrmPages;

namespace K12SmartLessonIClicker.Forms
{
    /// <summary>
    /// 页面框架：顶部品牌、教师及课程、头像、菜单、最小化、关闭；标题栏含返回按钮和标题；其下为内容区 dskpnl_Control
    /// </summary>
    public class FrmBase : DSkinForm
    {
        /// <summary>
        /// 内容区，随窗体大小变化
        /// </summary>
        protected DSkinPanel dskpnl_Control;
        private readonly DSkinPanel dskpnl_Top = new DSkinPanel { Dock = DockStyle.Top, Height = 80, BackColor = Color.FromArgb(0, 122, 255) };
        private readonly DSkinPanel dskpnl_TitleBar = new DSkinPanel { Dock = DockStyle.Top, Height = 44, BackColor = Color.White };
        private readonly DSkinLabel dsklbl_T = new DSkinLabel { Text = "开十二智慧课堂", AutoSize = true, ForeColor = Color.White, Location = new Point(20, 24), Font = new Font("微软雅黑", 14.25F, FontStyle.Bold) };
        private readonly DSkinLabel dsklbl_TeacherAndCourse = new DSkinLabel { Anchor = AnchorStyles.Top | AnchorStyles.Right, AutoSize = false, Size = new Size(300, 28), TextAlign = ContentAlignment.MiddleRight, ForeColor = Color.White, Font = new Font("微软雅黑", 12F) };
        private readonly DSkinPictureBox dskpic_TeacherImage = new DSkinPictureBox { Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(32, 32), BackColor = Color.WhiteSmoke, Visible = false };
        private readonly DSkinButton dskbtn_Menu = HeaderButton("≡");
        private readonly DSkinButton dskbtn_MinFrm = HeaderButton("—");
        private readonly DSkinButton dskbtn_Close = HeaderButton("×");
        private readonly DSkinButton dskbtn_Goback = new DSkinButton { Location = new Point(12, 9), Size = new Size(90, 26), BaseColor = Color.WhiteSmoke, ForeColor = Color.Gray, Radius = 10, ShowButtonBorder = true, ButtonBorderColor = Color.FromArgb(215, 215, 215) };
        private readonly DSkinLabel dsklbl_Title = new DSkinLabel { Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("微软雅黑", 12F) };
        private FrmMenu _menu;

        public FrmBase()
        {
            dskpnl_Control = new DSkinPanel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(242, 245, 248) };
            dskpnl_Top.Controls.AddRange(new Control[] { dsklbl_T, dsklbl_TeacherAndCourse, dskpic_TeacherImage, dskbtn_Menu, dskbtn_MinFrm, dskbtn_Close });
            dskpnl_TitleBar.Controls.Add(dskbtn_Goback);
            dskpnl_TitleBar.Controls.Add(dsklbl_Title);
            // WinForms docks the last-added control first. Adding fill, then title bar, then
            // header therefore puts the header at the very top, the title bar under it, and leaves
            // the content panel the remaining space.
            Controls.Add(dskpnl_Control);
            Controls.Add(dskpnl_TitleBar);
            Controls.Add(dskpnl_Top);
            // The size handler keeps the header items pinned to the right edge. The direct call
            // positions them for the initial width.
            dskpnl_Top.SizeChanged += (s, e) => LayoutHeader();
            LayoutHeader();
            dskbtn_Goback.Click += dskbtn_Goback_Click;
            dskbtn_Menu.Click += dskbtn_Menu_Click;
            dskbtn_MinFrm.Click += (s, e) => WindowState = FormWindowState.Minimized;
            dskbtn_Close.Click += dskbtn_Close_Click;
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string BaseTitle
        {
            get { return dsklbl_Title.Text; }
            set { dsklbl_Title.Text = value; }
        }

        /// <summary>
        /// 返回按钮文字，为空时不显示返回按钮
        /// </summary>
        public string BaseGobackInfo
        {
            get { return dskbtn_Goback.Text; }
            set { dskbtn_Goback.Text = value; dskbtn_Goback.Visible = !string.IsNullOrEmpty(value); }
        }

        /// <summary>
        /// 是否显示顶部品牌
        /// </summary>
        public bool IsShowTitleLogo
        {
            get { return dsklbl_T.Visible; }
            set { dsklbl_T.Visible = value; }
        }

        /// <summary>
        /// 教师、年级及课程
        /// </summary>
        public string BaseTeacherInfo
        {
            get { return dsklbl_TeacherAndCourse.Text; }
            set { dsklbl_TeacherAndCourse.Text = value; }
        }

        /// <summary>
        /// 为 true 时显示（刷新）教师头像
        /// </summary>
        public bool IsUpdataHeaderImage
        {
            get { return dskpic_TeacherImage.Visible; }
            // Invalidate repaints the picture box even when Visible is unchanged, so setting true
            // again redraws it.
            set { dskpic_TeacherImage.Visible = value; dskpic_TeacherImage.Invalidate(); }
        }

        /// <summary>
        /// 返回：关闭本页
        /// </summary>
        protected virtual void dskbtn_Goback_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 关闭按钮：关闭本页
        /// </summary>
        protected virtual void dskbtn_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 菜单显示在菜单按钮下方
        /// </summary>
        private void dskbtn_Menu_Click(object sender, EventArgs e)
        {
            // One menu form is reused until it is disposed. Closing a form shown with Show
            // disposes it, so a fresh menu is created the next time.
            if (_menu == null || _menu.IsDisposed)
            {
                _menu = new FrmMenu { StartPosition = FormStartPosition.Manual };
            }
            // Right-aligns the menu with the button and places it just below. With a 28 px button
            // and a 160 px menu, the button-relative point is (−132, 28), which is then converted
            // to screen coordinates.
            _menu.Location = dskbtn_Menu.PointToScreen(new Point(dskbtn_Menu.Width - _menu.Width, dskbtn_Menu.Height));
            _menu.Show(this);
            _menu.Activate();
        }

        private void LayoutHeader()
        {
            // Starting 12 px from the right edge, each button takes its width plus a 6 px gap.
            // With a 1000 px header and 28 px buttons, close lands at x 954, minimize at 920 and
            // menu at 886.
            var right = dskpnl_Top.Width - 12;
            foreach (var button in new[] { dskbtn_Close, dskbtn_MinFrm, dskbtn_Menu })
            {
                right -= button.Width + 6;
                button.Location = new Point(right, 26);
            }
            // The avatar sits 44 px left of the menu button (x 842 in that example), and the 300
            // px teacher label ends 8 px before it, at x 534.
            dskpic_TeacherImage.Location = new Point(right - 44, 24);
            dsklbl_TeacherAndCourse.Location = new Point(dskpic_TeacherImage.Left - dsklbl_TeacherAndCourse.Width - 8, 26);
        }

        private static DSkinButton HeaderButton(string text)
        {
            return new DSkinButton { Text = text, Size = new Size(28, 28), BaseColor = Color.Transparent, BackColor = Color.Transparent, ForeColor = Color.White, Font = new Font("微软雅黑", 12F), TextAlign = ContentAlignment.MiddleCenter };
        }
    }
}
