/*
 * Writes the per-question table: a title, then a header of number, answer, rate and one column per
 * answer option, then one row per question with each option's student count. The option labels are
 * worked out first from every option seen in the models. The table width, the title merge and the
 * borders all follow from the number of labels. Create returns the rows used so the caller can
 * place the next section.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public class QuestionAnalysisSheet : BaseSheet
    {
        public QuestionAnalysisSheet(ISheet sheet, int startRow = 0) : base(sheet, startRow)
        {
            // Option columns can run past column 7, so widths are set for 20 columns instead of
            // the base eight.
            for (int column = 0; column < 20; column++)
            {
                sheet.SetColumnWidth(column, 2560);
            }
        }

        /// <summary>
        /// 创建单题分析
        /// </summary>
        public int Create(string title, List<QuestionAnalysisExcelModel> models,int scoreMode)
        {
            var rowIndex = 0;
            var items = GetAnswerList(models);
            // items holds 3 to 9 labels. With 6 or more, every option column except the last
            // narrows by one character per label beyond six. For example, 7 labels give plus 1, so
            // columns 3 to 8 become 7 characters wide and column 9 keeps its width.
            if(items.Count >= 6)
            {
                var plus = items.Count - 6;
                for(int i = 0; i < items.Count-1; i++)
                {
                    mSheet.SetColumnWidth(i + 3, (8-plus)*256);
                }
            }

            //标题
            SetTitleColumn(rowIndex++, title + "-单题分析", 2 + items.Count);
            // SetColumn does not add the offset, so mStartRow is added here and for each data row.
            var headerRow = this.GetRow(mStartRow + rowIndex++);
            SetColumn(headerRow, 0, "题号");
            SetColumn(headerRow, 1, "正确答案");
            if (scoreMode == 0)
            {
                SetColumn(headerRow, 2, "正确率");
            }
            else
            {
                SetColumn(headerRow, 2, "得分率");
            }


            for(int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                SetColumn(headerRow, 3 + i, item);
            }

            var lastColumnIndex = items.Count + 2;

            foreach( var model in models)
            {
                var row = GetRow(mStartRow + rowIndex++);
                SetColumn(row, 0, model.Number.ToString());
                SetColumn(row, 1, model.Answer.ToString());
                SetColumn(row, 2, string.Format("{0}%", model.CorrectRate));
                // Each entry except the last goes under the first label containing its Option
                // text, so "A" or "X" lands under "A(X)" and "√" under "B(√)". An option that
                // matches no label falls back to column 3 + i.
                for(int i = 0; i < model.Items.Count-1; i++)
                {
                    var item = model.Items[i];
                    var option = item.Option;
                    var remark = items.FirstOrDefault(p => p.Contains(option));
                    if(!string.IsNullOrWhiteSpace(remark))
                    {
                        var columnIndex = items.IndexOf(remark);
                        SetColumn(row, 3 + columnIndex, item.StudentCount.ToString());
                    }else
                    SetColumn(row, 3 + i, item.StudentCount.ToString());
                }
                // The last entry always goes into the final column, so each model needs at least
                // one item.
                SetColumn(row, lastColumnIndex, model.Items[model.Items.Count - 1].StudentCount.ToString());
            }

            // Borders the header and data rows, 1 through models.Count + 1 below mStartRow. The
            // title row already has its own style.
            SetDataAreaBorderStyle(lastColumnIndex + 1, models.Count + 2);
            // rowIndex is now models.Count + 2: the title, the header and one row per question.
            return rowIndex;
        }

        private void SetDataAreaBorderStyle(int columnCount, int rowCount)
        {
            var style = GetCellStyle();
            for (int rowIndex = 1; rowIndex < rowCount; rowIndex++)
            {
                var row = GetRow(mStartRow + rowIndex);
                for (int column = 0; column < columnCount; column++)
                {
                    GetCell(row, column).CellStyle = style;
                }
            }
        }

        private List<string> GetAnswerList(List<QuestionAnalysisExcelModel> models)
        {
            // The A and B labels are always present and the final label is always last. C to H
            // appear in letter order only when some model uses them.
            var allOption = models.SelectMany(p => p.Items).Select(p => p.Option);
            var list = new List<string>();
            list.Add("A(X)");
            list.Add("B(√)");
            if (allOption.Contains("C")) list.Add("C");
            if (allOption.Contains("D")) list.Add("D");
            if (allOption.Contains("E")) list.Add("E");
            if (allOption.Contains("F")) list.Add("F");
            if (allOption.Contains("G")) list.Add("G");
            if (allOption.Contains("H")) list.Add("H");
            list.Add("未作答");
            return list;
        }
    }
}
