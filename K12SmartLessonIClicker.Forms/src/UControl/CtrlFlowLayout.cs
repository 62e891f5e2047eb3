using System;
using DSkin.Controls;

namespace K12SmartLessonIClicker.Forms.UControl
{
    /// <summary>
    /// 可滚动的流式布局；VScrollBar.Maximum 为滚到底时 Value 的值
    /// </summary>
    public class CtrlFlowLayout : DSkinFlowLayoutPanel
    {
        public ScrollBarState VScrollBar
        {
            get { return new ScrollBarState(VerticalScroll.Value, Math.Max(0, VerticalScroll.Maximum - VerticalScroll.LargeChange + 1)); }
        }

        /// <summary>
        /// 设置滚动条样式：内容超出时显示竖向滚动条
        /// </summary>
        public void SetPanelScrollBarStyle()
        {
            AutoScroll = true;
            HorizontalScroll.Visible = false;
        }
    }

    public class ScrollBarState
    {
        public ScrollBarState(int value, int maximum)
        {
            Value = value;
            Maximum = maximum;
        }

        public int Value { get; }
        public int Maximum { get; }
    }
}
