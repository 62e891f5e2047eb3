using DSkin.Controls;
using K12SmartLessonIClicker.Forms.UControl;

namespace K12SmartLessonIClicker.Forms.UserControls
{
    partial class CtrlResourceList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlResourceList));
            this.dskpnl_Top = new DSkin.Controls.DSkinPanel();
            this.dskbtn_SelfBuild = new DSkin.Controls.DSkinButton();
            this.dskpic_None = new DSkin.Controls.DSkinPictureBox();
            this.ctrlFlowLayout_Resources = new CtrlFlowLayout();
            this.dskpnl_Top.SuspendLayout();
            this.SuspendLayout();
            // 
            // dskpnl_Top
            // 
            this.dskpnl_Top.BackColor = System.Drawing.Color.Transparent;
            this.dskpnl_Top.Controls.Add(this.dskbtn_SelfBuild);
            this.dskpnl_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.dskpnl_Top.Location = new System.Drawing.Point(0, 0);
            this.dskpnl_Top.Name = "dskpnl_Top";
            this.dskpnl_Top.RightBottom = ((System.Drawing.Image)(resources.GetObject("dskpnl_Top.RightBottom")));
            this.dskpnl_Top.Size = new System.Drawing.Size(960, 68);
            this.dskpnl_Top.TabIndex = 0;
            this.dskpnl_Top.Text = "dSkinPanel1";
            // 
            // dskbtn_SelfBuild
            // 
            this.dskbtn_SelfBuild.AdaptImage = true;
            this.dskbtn_SelfBuild.BaseColor = System.Drawing.Color.DodgerBlue;
            this.dskbtn_SelfBuild.ButtonBorderColor = System.Drawing.Color.Gray;
            this.dskbtn_SelfBuild.ButtonBorderWidth = 1;
            this.dskbtn_SelfBuild.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dskbtn_SelfBuild.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dskbtn_SelfBuild.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.dskbtn_SelfBuild.HoverColor = System.Drawing.Color.Empty;
            this.dskbtn_SelfBuild.HoverImage = null;
            this.dskbtn_SelfBuild.IsPureColor = true;
            this.dskbtn_SelfBuild.Location = new System.Drawing.Point(818, 30);
            this.dskbtn_SelfBuild.Name = "dskbtn_SelfBuild";
            this.dskbtn_SelfBuild.NormalImage = null;
            this.dskbtn_SelfBuild.PressColor = System.Drawing.Color.Empty;
            this.dskbtn_SelfBuild.PressedImage = null;
            this.dskbtn_SelfBuild.Radius = 10;
            this.dskbtn_SelfBuild.ShowButtonBorder = false;
            this.dskbtn_SelfBuild.Size = new System.Drawing.Size(105, 30);
            this.dskbtn_SelfBuild.TabIndex = 0;
            this.dskbtn_SelfBuild.Text = "+ 新建习题";
            this.dskbtn_SelfBuild.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dskbtn_SelfBuild.TextPadding = 0;
            this.dskbtn_SelfBuild.Click += new System.EventHandler(this.dskbtn_SelfBuild_Click);
            // 
            // dskpic_None
            // 
            this.dskpic_None.BackgroundImage = global::K12SmartLessonIClicker.Forms.Properties.Resources.default_resource;
            this.dskpic_None.Image = null;
            this.dskpic_None.Images = null;
            this.dskpic_None.Location = new System.Drawing.Point(401, 254);
            this.dskpic_None.Name = "dskpic_None";
            this.dskpic_None.Size = new System.Drawing.Size(172, 194);
            this.dskpic_None.TabIndex = 2;
            this.dskpic_None.Text = "dSkinPictureBox1";
            // 
            // ctrlFlowLayout_Resources
            // 
            this.ctrlFlowLayout_Resources.AutoScroll = true;
            this.ctrlFlowLayout_Resources.BackColor = System.Drawing.Color.Transparent;
            this.ctrlFlowLayout_Resources.BitmapCache = false;
            this.ctrlFlowLayout_Resources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlFlowLayout_Resources.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.ctrlFlowLayout_Resources.Location = new System.Drawing.Point(0, 68);
            this.ctrlFlowLayout_Resources.Margin = new System.Windows.Forms.Padding(0);
            this.ctrlFlowLayout_Resources.Name = "ctrlFlowLayout_Resources";
            this.ctrlFlowLayout_Resources.RightBottom = ((System.Drawing.Image)(resources.GetObject("ctrlFlowLayout_Resources.RightBottom")));
            this.ctrlFlowLayout_Resources.Size = new System.Drawing.Size(960, 792);
            this.ctrlFlowLayout_Resources.TabIndex = 1;
            this.ctrlFlowLayout_Resources.WrapContents = false;
            this.ctrlFlowLayout_Resources.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ctrlFlowLayout_Resources_Scroll);
            // 
            // CtrlResourceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dskpic_None);
            this.Controls.Add(this.ctrlFlowLayout_Resources);
            this.Controls.Add(this.dskpnl_Top);
            this.Name = "CtrlResourceList";
            this.Size = new System.Drawing.Size(960, 860);
            this.Load += new System.EventHandler(this.CtrlResourceList_Load);
            this.dskpnl_Top.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DSkin.Controls.DSkinPanel dskpnl_Top;
        private DSkin.Controls.DSkinButton dskbtn_SelfBuild;
        private CtrlFlowLayout ctrlFlowLayout_Resources;
        private DSkin.Controls.DSkinPictureBox dskpic_None;
    }
}
