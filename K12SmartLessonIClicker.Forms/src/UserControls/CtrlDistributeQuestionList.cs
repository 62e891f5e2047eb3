using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DSkin.Controls;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.ClassRecord.Dto;

namespace K12SmartLessonIClicker.Forms.UserControls
{
    /// <summary>
    /// 下发前的题目列表：按题组依次列出题号、题型、答案及该题在本班上次的正确率
    /// </summary>
    public class CtrlDistributeQuestionList : DSkinUserControl
    {
        private readonly DSkinFlowLayoutPanel dskflp_Questions = new DSkinFlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = Color.White };

        public CtrlDistributeQuestionList()
        {
            Controls.Add(dskflp_Questions);
        }

        public void SetQuestions(LibraryPackageDto package, List<UseQuestionDto> useQuestions)
        {
            dskflp_Questions.Controls.Clear();
            foreach (var group in package.QuestionGroupList)
            {
                dskflp_Questions.Controls.Add(Row(group.Title, Color.FromArgb(51, 51, 51), FontStyle.Bold));
                foreach (var question in group.QuestionList)
                {
                    // 使用记录新的在前，第一条即上次的正确率
                    var last = useQuestions.FirstOrDefault(u => u.QuestionId == question.Id);
                    var answer = question.Type == 2 ? (question.Answer == "1" ? "√" : "×") : question.Answer;
                    var text = string.Format("{0}.  {1}    答案：{2}    {3}", question.Number, TypeName(question.Type), answer, last == null ? "未作答过" : "上次正确率 " + last.CorrectRate + "%");
                    dskflp_Questions.Controls.Add(Row(text, Color.Gray, FontStyle.Regular));
                }
            }
        }

        private DSkinLabel Row(string text, Color color, FontStyle style)
        {
            return new DSkinLabel { Text = text, AutoSize = false, Size = new Size(900, 32), Margin = new Padding(20, 4, 0, 0), ForeColor = color, Font = new Font("微软雅黑", 12F, style) };
        }

        private static string TypeName(int type)
        {
            switch (type)
            {
                case 0: return "单选题";
                case 1: return "多选题";
                case 2: return "判断题";
                default: return "主观题";
            }
        }
    }
}
