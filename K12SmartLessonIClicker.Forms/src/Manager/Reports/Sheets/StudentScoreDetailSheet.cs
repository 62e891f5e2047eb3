/*
 * Writes a flat score table with no title. The header row holds name, class and total, then for
 * each question group the group name followed by its question numbers. One row per student follows
 * below. Every cell written gets the bordered default style carrying a font of FontHeight 256.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using NPOI.SS.UserModel;
using System.Linq;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public class StudentScoreDetailSheet:BaseSheet
    {
        private IFont font;
        /// <summary>
        /// base(sheet) picks the one-argument constructor, so mStartRow stays 0 and only the widths
        /// set in Create apply.
        /// </summary>
        public StudentScoreDetailSheet(ISheet sheet) :base(sheet)
        {
            font = mSheet.Workbook.CreateFont();
            font.FontHeight = 256;
        }

        public void Create(StudentScoreDetailExcelModel model)
        {
            int rowIndex = 0;
            int column = 0;
            var headerRow = GetRow(rowIndex);
            SetColumn(headerRow, column++, "姓名");
            SetColumn(headerRow, column++, "班级");
            SetColumn(headerRow, column++, "总分");
            foreach (var question in model.Questions)
            {
                SetColumn(headerRow, column++, question.Name);
                foreach (var item in question.QuestionNo)
                {
                    SetColumn(headerRow, column++, item.Number.ToString());
                }
            }

            for(int i = 0; i < column; i++)
            {
                mSheet.SetColumnWidth(i, 256*14);
            }


            foreach (var item in model.Students)
            {
                column = 0;
                var row = GetRow(++rowIndex);
                SetColumn(row, column++, item.Name);
                SetColumn(row, column++, model.ClassName);
                // Student columns line up with the header only if GroupScores has the same groups,
                // order and sizes as Questions and their QuestionNo lists.
                var total = item.Scores.Sum(p => p.Score);
                SetColumn(row, column++, total.ToString());

                foreach (var question in item.GroupScores)
                {
                    SetColumn(row, column++, question.Sum(p=> p.Score).ToString());
                    foreach (var item2 in question)
                    {
                        SetColumn(row, column++, item2.Score.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Hides the base SetColumn so that calls made inside this class also set the style. A call
        /// through a BaseSheet reference still reaches the unstyled base version.
        /// </summary>
        protected new void SetColumn(IRow row, int column, string content)
        {
            ICell cell = GetCell(row, column);
            cell.SetCellValue(content);
            var style = GetCellStyle();
            cell.CellStyle = style;
        }

        protected override ICellStyle GetCellStyle()
        {
            var style = base.GetCellStyle();
            // The font is set on the base's cached style, so every cell using that style shares
            // the font.
            style.SetFont(font);
            return style;
        }
    }
}
