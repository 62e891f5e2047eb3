namespace K12SmartLessonIClicker.Forms.FrmPages
{
    partial class FrmHome
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmHome));
            this.dskbtn_SendQuestion = new DSkin.Controls.DSkinButton();
            this.dskpnl_Content = new DSkin.Controls.DSkinPanel();
            this.dSkinPictureBox1 = new DSkin.Controls.DSkinPictureBox();
            this.dskbtn_Analyze = new DSkin.Controls.DSkinButton();
            this.dskbtn_DownLoad = new DSkin.Controls.DSkinButton();
            this.dskpnl_Control.SuspendLayout();
            this.dskpnl_Content.SuspendLayout();
            this.SuspendLayout();
            // 
            // dskpnl_Control
            // 
            this.dskpnl_Control.Controls.Add(this.dskpnl_Content);
            this.dskpnl_Control.Location = new System.Drawing.Point(0, 120);
            this.dskpnl_Control.Size = new System.Drawing.Size(1213, 665);
            // 
            // dskbtn_SendQuestion
            //
            this.dskbtn_SendQuestion.AdaptImage = true;
            this.dskbtn_SendQuestion.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dskbtn_SendQuestion.BackgroundImage")));
            this.dskbtn_SendQuestion.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.dskbtn_SendQuestion.BaseColor = System.Drawing.Color.Transparent;
            this.dskbtn_SendQuestion.ButtonBorderColor = System.Drawing.Color.Gray;
            this.dskbtn_SendQuestion.ButtonBorderWidth = 0;
            this.dskbtn_SendQuestion.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dskbtn_SendQuestion.HoverColor = System.Drawing.Color.Empty;
            this.dskbtn_SendQuestion.HoverImage = null;
            this.dskbtn_SendQuestion.IsPureColor = true;
            this.dskbtn_SendQuestion.Location = new System.Drawing.Point(389, 205);
            this.dskbtn_SendQuestion.Name = "dskbtn_SendQuestion";
            this.dskbtn_SendQuestion.NormalImage = null;
            this.dskbtn_SendQuestion.PressColor = System.Drawing.Color.Empty;
            this.dskbtn_SendQuestion.PressedImage = null;
            this.dskbtn_SendQuestion.Radius = 10;
            this.dskbtn_SendQuestion.ShowButtonBorder = true;
            this.dskbtn_SendQuestion.Size = new System.Drawing.Size(324, 290);
            this.dskbtn_SendQuestion.TabIndex = 1;
            this.dskbtn_SendQuestion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dskbtn_SendQuestion.TextPadding = 0;
            this.dskbtn_SendQuestion.Click += new System.EventHandler(this.dskbtn_SendQuestion_Click);
            // 
            // dskpnl_Content
            // 
            this.dskpnl_Content.BackColor = System.Drawing.Color.Transparent;
            this.dskpnl_Content.Controls.Add(this.dSkinPictureBox1);
            this.dskpnl_Content.Controls.Add(this.dskbtn_Analyze);
            this.dskpnl_Content.Controls.Add(this.dskbtn_DownLoad);
            this.dskpnl_Content.Controls.Add(this.dskbtn_SendQuestion);
            this.dskpnl_Content.Location = new System.Drawing.Point(76, 68);
            this.dskpnl_Content.Name = "dskpnl_Content";
            this.dskpnl_Content.RightBottom = ((System.Drawing.Image)(resources.GetObject("dskpnl_Content.RightBottom")));
            this.dskpnl_Content.Size = new System.Drawing.Size(1100, 500);
            this.dskpnl_Content.TabIndex = 2;
            this.dskpnl_Content.Text = "dSkinPanel2";
            // 
            // dSkinPictureBox1
            // 
            this.dSkinPictureBox1.BackgroundImage = global::K12SmartLessonIClicker.Forms.Properties.Resources.home_logo;
            this.dSkinPictureBox1.Image = null;
            this.dSkinPictureBox1.Images = null;
            this.dSkinPictureBox1.Location = new System.Drawing.Point(322, 30);
            this.dSkinPictureBox1.Name = "dSkinPictureBox1";
            this.dSkinPictureBox1.Size = new System.Drawing.Size(455, 125);
            this.dSkinPictureBox1.TabIndex = 4;
            this.dSkinPictureBox1.Text = "dSkinPictureBox1";
            // 
            // dskbtn_Analyze
            // 
            this.dskbtn_Analyze.AdaptImage = true;
            this.dskbtn_Analyze.BackgroundImage = global::K12SmartLessonIClicker.Forms.Properties.Resources.home_analye;
            this.dskbtn_Analyze.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.dskbtn_Analyze.BaseColor = System.Drawing.Color.Transparent;
            this.dskbtn_Analyze.ButtonBorderColor = System.Drawing.Color.Gray;
            this.dskbtn_Analyze.ButtonBorderWidth = 1;
            this.dskbtn_Analyze.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dskbtn_Analyze.HoverColor = System.Drawing.Color.Empty;
            this.dskbtn_Analyze.HoverImage = null;
            this.dskbtn_Analyze.IsPureColor = true;
            this.dskbtn_Analyze.Location = new System.Drawing.Point(745, 205);
            this.dskbtn_Analyze.Name = "dskbtn_Analyze";
            this.dskbtn_Analyze.NormalImage = null;
            this.dskbtn_Analyze.PressColor = System.Drawing.Color.Empty;
            this.dskbtn_Analyze.PressedImage = null;
            this.dskbtn_Analyze.Radius = 10;
            this.dskbtn_Analyze.ShowButtonBorder = false;
            this.dskbtn_Analyze.Size = new System.Drawing.Size(324, 290);
            this.dskbtn_Analyze.TabIndex = 3;
            this.dskbtn_Analyze.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dskbtn_Analyze.TextPadding = 0;
            this.dskbtn_Analyze.Click += new System.EventHandler(this.dskbtn_Analyze_Click);
            // 
            // dskbtn_DownLoad
            // 
            this.dskbtn_DownLoad.AdaptImage = true;
            this.dskbtn_DownLoad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dskbtn_DownLoad.BackgroundImage")));
            this.dskbtn_DownLoad.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.dskbtn_DownLoad.BaseColor = System.Drawing.Color.Transparent;
            this.dskbtn_DownLoad.ButtonBorderColor = System.Drawing.Color.Gray;
            this.dskbtn_DownLoad.ButtonBorderWidth = 0;
            this.dskbtn_DownLoad.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dskbtn_DownLoad.HoverColor = System.Drawing.Color.Empty;
            this.dskbtn_DownLoad.HoverImage = null;
            this.dskbtn_DownLoad.IsPureColor = true;
            this.dskbtn_DownLoad.Location = new System.Drawing.Point(36, 205);
            this.dskbtn_DownLoad.Name = "dskbtn_DownLoad";
            this.dskbtn_DownLoad.NormalImage = null;
            this.dskbtn_DownLoad.PressColor = System.Drawing.Color.Empty;
            this.dskbtn_DownLoad.PressedImage = null;
            this.dskbtn_DownLoad.Radius = 10;
            this.dskbtn_DownLoad.ShowButtonBorder = true;
            this.dskbtn_DownLoad.Size = new System.Drawing.Size(324, 290);
            this.dskbtn_DownLoad.TabIndex = 2;
            this.dskbtn_DownLoad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dskbtn_DownLoad.TextPadding = 0;
            this.dskbtn_DownLoad.Click += new System.EventHandler(this.dskbtn_DownLoad_Click);
            // 
            // FrmHome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(1223, 793);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmHome";
            this.ShowIcon = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.FrmHome_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmHome_FormClosing);
            this.Load += new System.EventHandler(this.FrmHome_Load);
            this.dskpnl_Control.ResumeLayout(false);
            this.dskpnl_Content.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DSkin.Controls.DSkinPanel dskpnl_Content;
        private DSkin.Controls.DSkinButton dskbtn_Analyze;
        private DSkin.Controls.DSkinButton dskbtn_DownLoad;
        private DSkin.Controls.DSkinButton dskbtn_SendQuestion;
        private DSkin.Controls.DSkinPictureBox dSkinPictureBox1;
    }
}
