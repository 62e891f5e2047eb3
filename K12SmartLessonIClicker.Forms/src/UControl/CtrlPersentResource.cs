using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;

namespace K12SmartLessonIClicker.Forms.UControl
{
    /// <summary>
    /// 一个练习的卡片：标题、时间、删除按钮；双击打开
    /// </summary>
    public class CtrlPersentResource : DSkinUserControl
    {
        public delegate void CtrlClickDelegate(ExerciserResourceDto exerciserResourceInfo);

        public event CtrlClickDelegate OnCtrlDeleteClick;
        public event CtrlClickDelegate OnCtrlDoubleClick;

        public readonly ExerciserResourceDto _exerciserResourceInfo;

        public CtrlPersentResource(ExerciserResourceDto exerciserResourceInfo, string ctrlTitle)
        {
            _exerciserResourceInfo = exerciserResourceInfo;
            Size = new Size(900, 72);
            BackColor = Color.White;
            var dsklbl_Title = new DSkinLabel { Text = exerciserResourceInfo.Title, AutoSize = false, Location = new Point(20, 10), Size = new Size(600, 28), Font = new Font("微软雅黑", 13F), ForeColor = Color.FromArgb(51, 51, 51) };
            var dsklbl_Time = new DSkinLabel { Text = exerciserResourceInfo.CreatedTime.ToString("HH:mm") + "    双击" + ctrlTitle, AutoSize = false, Location = new Point(20, 42), Size = new Size(600, 22), Font = new Font("微软雅黑", 10F), ForeColor = Color.Gray };
            var dskbtn_Delete = new DSkinButton { Text = "删除", Location = new Point(800, 20), Size = new Size(70, 32), Radius = 10, BaseColor = Color.FromArgb(255, 96, 96), ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter };
            dskbtn_Delete.Click += (s, e) => OnCtrlDeleteClick?.Invoke(_exerciserResourceInfo);
            foreach (Control control in new Control[] { this, dsklbl_Title, dsklbl_Time })
            {
                control.DoubleClick += (s, e) => OnCtrlDoubleClick?.Invoke(_exerciserResourceInfo);
            }
            Controls.AddRange(new Control[] { dsklbl_Title, dsklbl_Time, dskbtn_Delete });
        }
    }
}
