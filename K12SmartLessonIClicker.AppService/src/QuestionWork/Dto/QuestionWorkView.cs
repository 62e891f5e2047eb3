/*
 * Draft of one work session: the name, overall rates, the question list and each student's
 * answers. Results are matched to questions by position. Both lists must therefore keep the same
 * order and length for every student.
 */
using System.Collections.Generic;

namespace K12SmartLessonIClicker.AppService.QuestionWork.Dto
{
    /// <summary>
    /// 一次作业的草稿：题目及每个学生的作答
    /// </summary>
    public class QuestionWorkView
    {
        public string WorkName { get; set; }
        public double CorrectRate { get; set; }
        public double AvgScore { get; set; }
        /// <summary>
        /// 作答用时（秒）
        /// </summary>
        public int WorkTime { get; set; }
        /// <summary>
        /// A separate field that is not computed from Questions. Setting it consistently is up to
        /// whoever fills the view.
        /// </summary>
        public int QuestionCount { get; set; }
        /// <summary>
        /// Both lists start empty, so a new view can be filled without null checks.
        /// </summary>
        public List<QuestionView> Questions { get; set; } = new List<QuestionView>();
        public List<StudentView> Students { get; set; } = new List<StudentView>();
    }

    public class QuestionView
    {
        public long QuestionId { get; set; }
        public string Answer { get; set; }
        /// <summary>
        /// Full marks for the question, as opposed to the points a student earned in
        /// StudentResultView.Score.
        /// </summary>
        public float Score { get; set; }
    }

    public class StudentView
    {
        public long StudentId { get; set; }
        /// <summary>
        /// 1 为已提交
        /// </summary>
        public int IsCommit { get; set; }
        /// <summary>
        /// 与题目按下标一一对应
        /// </summary>
        public List<StudentResultView> Results { get; set; } = new List<StudentResultView>();
    }

    /// <summary>
    /// 学生某一题的作答
    /// </summary>
    public class StudentResultView
    {
        /// <summary>
        /// Repeats the Id of the QuestionView at the same position.
        /// </summary>
        public long QuestionId { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// 1 为正确
        /// </summary>
        public int IsCorrect { get; set; }
        /// <summary>
        /// 该题得分
        /// </summary>
        public float Score { get; set; }
    }
}
