/*
 * One student's results. StudentAnalysisSheet shows CorrectCount and CorrectRate when scoreMode is
 * 0, otherwise Score and ScoreRate, and rounds only the rates.
 */
namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    public class StudentAnalysisExcelModel
    {
        public string Number { get; set; }

        public string Name { get; set; }
        public int CorrectCount { get; set; }
        public double CorrectRate { get; set; }

        public double Score { get; set; }

        public double ScoreRate { get; set; }

    }
}
