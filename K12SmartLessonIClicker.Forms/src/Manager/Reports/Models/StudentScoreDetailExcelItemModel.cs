using System.Collections.Generic;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    /// <summary>
    /// 题组表头：题组名称及其题号
    /// </summary>
    public class StudentScoreDetailExcelQuestionItemModel
    {
        public string Name { get; set; }
        public List<StudentScoreDetailExcelQuestionNoModel> QuestionNo { get; set; }
    }

    public class StudentScoreDetailExcelQuestionNoModel
    {
        public int Number { get; set; }
    }

    /// <summary>
    /// 学生得分：Scores 为全部题目得分，GroupScores 按题组分开
    /// </summary>
    public class StudentScoreDetailExcelItemModel
    {
        public string Name { get; set; }
        public List<StudentScoreDetailExcelScoreModel> Scores { get; set; }
        public List<List<StudentScoreDetailExcelScoreModel>> GroupScores { get; set; }
    }

    public class StudentScoreDetailExcelScoreModel
    {
        public double Score { get; set; }
    }
}
