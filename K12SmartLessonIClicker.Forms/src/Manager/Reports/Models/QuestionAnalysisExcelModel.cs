/*
 * Carries one question's row for the per-question analysis sheet, with per-option student counts
 * in Items. QuestionAnalysisSheet places each entry except the last by its Option text, and always
 * writes the last entry into the final column.
 */
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    public class QuestionAnalysisExcelModel
    {
        /// <summary>
        /// Items starts empty so callers can Add without a null check.
        /// </summary>
        public QuestionAnalysisExcelModel()
        {
            Items = new List<QuestionAnalysisItemExcelModel>();
        }
        /// <summary>
        /// 题号
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// 答案
        /// </summary>
        public string Answer { get; set; }
        /// <summary>
        /// 正确率
        /// </summary>
        public double CorrectRate { get; set; }
        /// <summary>
        /// 题型
        /// </summary>
        public int Type { get; set; }

        public List<QuestionAnalysisItemExcelModel> Items { get; set; }
    }

    public class QuestionAnalysisItemExcelModel
    {
        public string Option { get; set; }
        public int StudentCount { get; set; }
    }
}
