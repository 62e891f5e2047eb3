namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    /// <summary>
    /// 摘要表数据：ScoreModel 为 0 时按正确率统计，否则按分数统计
    /// </summary>
    public class SummaryExcelModel
    {
        public string WorkName { get; set; }
        public string ClassName { get; set; }
        /// <summary>
        /// 已提交人数
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 未提交人数
        /// </summary>
        public int NotCount { get; set; }
        public int ScoreModel { get; set; }
        public double TotalScore { get; set; }
        public int Rate90Count { get; set; }
        public int Rate80Count { get; set; }
        public int Rate60Count { get; set; }
        public int Rate00Count { get; set; }
        public double AverageCorrectRate { get; set; }
        public double AverageCorrectScore { get; set; }
    }
}
