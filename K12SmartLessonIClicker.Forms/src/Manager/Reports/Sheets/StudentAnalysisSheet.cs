/*
 * Writes the student statistics section: a title, a header repeated for two halves, and the
 * students two per row in the order given, with the first part of the list on the left and the
 * rest on the right. scoreMode 0 shows correct count and rate, and any other value shows score and
 * score rate. Create returns nothing; the section is 2 + ceil(count / 2) rows tall.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public class StudentAnalysisSheet : BaseSheet
    {
        public StudentAnalysisSheet(ISheet sheet, int startRow = 0) : base(sheet, startRow)
        {

        }

        public void Create(string title, List<StudentAnalysisExcelModel> models,int scoreMode)
        {
            var rowIndex = 0;
            SetTitleColumn(rowIndex++, title + "-学生统计", 7);

            var count = models.Count();
            var leftCount = count / 2;
            var lastRowCount = count % 2;

            // The header is written cell by cell with no merges. Its borders come from
            // SetDataAreaBorderStyle at the end.
            var headerRow = GetRow(mStartRow + rowIndex++);
            for (int i = 0; i < 2; i++)
            {
                SetColumn(headerRow, i * 4, "学号");
                SetColumn(headerRow, 1 + i * 4, "姓名");
                if (scoreMode == 0)
                {
                    SetColumn(headerRow, 2 + i * 4, "正确题数");
                    SetColumn(headerRow, 3 + i * 4, "正确率");
                }
                else
                {
                    SetColumn(headerRow, 2 + i * 4, "得分");
                    SetColumn(headerRow, 3 + i * 4, "得分率");
                }
            }
             

            // Same split as QuestionSheet. For 5 students, rows pair models[0]/models[3] and
            // models[1]/models[4], and models[2] sits alone on the last row.
            var rightIndex = leftCount + (lastRowCount > 0 ? 1 : 0);
            for (int i = 0; i < leftCount; i++)
            {
                var left = models[i];
                var row = GetRow(mStartRow + rowIndex++);
                SetColumn(row, 0, left.Number.ToString());
                SetColumn(row, 1, left.Name.ToString());
                if (scoreMode == 0)
                {
                    SetColumn(row, 2, left.CorrectCount.ToString());
                    // Rates are rounded to two decimals before the percent sign, while scores are
                    // written unrounded.
                    SetColumn(row, 3, string.Format("{0}%", GetRate(left.CorrectRate)));
                }
                else
                {
                    SetColumn(row, 2, left.Score.ToString());
                    SetColumn(row, 3, string.Format("{0}%", GetRate(left.ScoreRate)));
                }

                var right = models[rightIndex + i];
                SetColumn(row, 4, right.Number.ToString());
                SetColumn(row, 5, right.Name.ToString());
                if (scoreMode == 0)
                {
                    SetColumn(row, 6, right.CorrectCount.ToString());
                    SetColumn(row, 7, string.Format("{0}%", GetRate(right.CorrectRate)));
                }
                else
                {
                    SetColumn(row, 6, right.Score.ToString());
                    SetColumn(row, 7, string.Format("{0}%", GetRate(right.ScoreRate)));
                }

            }

            if (lastRowCount > 0)
            {
                // models[leftCount] is the one student that both halves of the pair loop skip when
                // the count is odd.
                var left = models[leftCount];
                var row = GetRow(mStartRow + rowIndex++);
                SetColumn(row, 0, left.Number.ToString());
                SetColumn(row, 1, left.Name.ToString());
                if (scoreMode == 0)
                {
                    SetColumn(row, 2, left.CorrectCount.ToString());
                    SetColumn(row, 3, string.Format("{0}%", GetRate( left.CorrectRate)));
                }
                else
                { 
                    SetColumn(row, 2, left.Score.ToString());
                    SetColumn(row, 3, string.Format("{0}%", GetRate(left.ScoreRate)));
                }
            }

            // Rows 1 to rightIndex + 1 below mStartRow are the header plus ceil(count/2) data rows.
            // All eight columns are bordered, including the empty right half of an odd last row.
            SetDataAreaBorderStyle(8, rightIndex + 2);
        }

        private void SetDataAreaBorderStyle(int columnCount,int rowCount)
        {
            var style = GetCellStyle();
            // Row 0, the title, is skipped because SetTitleColumn already styled it.
            for(int rowIndex = 1; rowIndex < rowCount; rowIndex++)
            {
                var row = GetRow(mStartRow + rowIndex);
                for(int column = 0; column < columnCount; column++)
                {
                    GetCell(row, column).CellStyle = style;
                }
            }
        }
        private double GetRate(double rate)
        {
            // Rounds to two decimal places, for example 66.666 becomes 66.67. Without a
            // MidpointRounding argument, exact halves go to the even digit.
            return Math.Round(rate, 2);
        }
    }
}
