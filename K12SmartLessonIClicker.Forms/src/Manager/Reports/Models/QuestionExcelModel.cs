/*
 * One question's rates. QuestionSheet sorts by Number and shows CorrectRate when scoreMode is 0,
 * otherwise ScoreRate.
 */
namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    public class QuestionExcelModel
    {
        public int Number { get; set; }

        public double CorrectRate { get; set; }

        public float ScoreRate { get; set; }

    }
}
