/*
 * Writes the question statistics section: a title, a header repeated for the left and right
 * halves, and the questions sorted by number laid out two per row. The rate column shows
 * CorrectRate or ScoreRate depending on scoreMode. Create returns the rows used so a following
 * section can start below it.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public class QuestionSheet:BaseSheet
    {
        public QuestionSheet(ISheet sheet,int startRow) : base(sheet, startRow)
        {
        }

        public int Create(List<QuestionExcelModel> models, string workName, int scoreMode)
        {
            int rowIndex = 0;
            SetTitleColumn(rowIndex++, workName + "-题目统计", 7);

            if (scoreMode == 0)
            {
                Set2Column(rowIndex++, new List<string> { "题号", "正确率", "题号", "正确率" });
            }
            else
            {
                Set2Column(rowIndex++, new List<string> { "题号", "得分率", "题号", "得分率" });
            }
            var sorted = models.OrderBy(p => p.Number).ToList();

            // The first ceil(count/2) questions fill the left half top to bottom and the rest fill
            // the right. For 5 questions, rows pair sorted[0]/sorted[3] and sorted[1]/sorted[4], then sorted[2]
            // sits alone on the left.
            var count = sorted.Count();
            // leftCount is the number of full pairs, not the length of the left half. rightIndex
            // is where the right half begins, one past leftCount when the count is odd.
            var leftCount = count / 2;
            var lastRowCount = count % 2;
            var rightIndex = leftCount + (lastRowCount > 0 ? 1 : 0);
            for (int i = 0; i < leftCount; i++)
            {
                var rowValues = new string[4];
                var left = sorted[i];
                rowValues[0] = left.Number.ToString();
                rowValues[1] = GetRate(left, scoreMode);

                var right = sorted[i + rightIndex];
                rowValues[2] = right.Number.ToString();
                rowValues[3] = GetRate(right, scoreMode);

                Set2Column(rowIndex++, rowValues.ToList());
            }

            if (lastRowCount > 0)
            {
                // The unpaired middle question sits at sorted[leftCount]. The right half of this
                // row stays empty but keeps its borders from Set2Column.
                var rowValues = new string[] { "", "", "", "" };
                var left= sorted[rightIndex - 1];
                rowValues[0] = left.Number.ToString();
                rowValues[1] = GetRate(left, scoreMode);

                Set2Column(rowIndex++, rowValues.ToList());
            }
            // Returns 2 + ceil(count / 2). With no questions only the title and header are
            // written, so the result is 2.
            return rowIndex;
        }


        private string GetRate(QuestionExcelModel model, int scoreModel)
        {
            if (scoreModel == 0)
            {
                // Rates use the default number format with no rounding.
                return model.CorrectRate.ToString()+"%";
            }
            else
            {
                return model.ScoreRate.ToString()+"%";
            }
        }
    }
}
