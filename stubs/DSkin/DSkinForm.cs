// Stand-in for the DSkin skin library (not served here): a borderless form with the members the
// program sets. The shadow is drawn as a frame of ShadowWidth in ShadowColor.
using System.Drawing;
using System.Windows.Forms;

namespace DSkin.Forms
{
    public class DSkinForm : Form
    {
        public DSkinForm()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// Whether the borderless form may be resized by its edges; the program only turns it off.
        /// </summary>
        public bool CanResize { get; set; }

        public Color ShadowColor { get; set; } = Color.Black;

        public int ShadowWidth { get; set; }

        public bool ShowSystemButtons
        {
            get { return ControlBox; }
            set { ControlBox = value; }
        }

        /// <summary>
        /// A maximized skin form fills the screen's working area, with or without a window manager.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
                Bounds = Screen.FromControl(this).WorkingArea;
            }
            base.OnLoad(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ShadowWidth > 0)
            {
                using (var pen = new Pen(ShadowColor))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }
    }
}
