/*
 * Provides the layout and styling helpers that each report sheet uses to write one section onto an
 * NPOI sheet. Layout methods take row numbers relative to mStartRow, add that offset, merge the
 * needed ranges, style every cell in them and write text. Sections can therefore be stacked on one
 * sheet by starting each one at the row after the previous one. Rows and cells are fetched or
 * created on demand, and each of the three styles is created once per instance and shared by every
 * cell that uses it.
 */
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public abstract class BaseSheet
    {
        protected ISheet mSheet;
        /// <summary>
        /// Row offset added by every layout method here that takes a row number. GetRow takes an
        /// absolute index and SetColumn takes an already fetched row, so subclasses add the offset
        /// themselves before calling them.
        /// </summary>
        protected int mStartRow;

        /// <summary>
        /// Each style is created on first use and then reused, so styling many cells does not add a
        /// new workbook style per cell. Changing a returned style changes every cell that shares
        /// it.
        /// </summary>
        private ICellStyle mDefaultCellStyle;
        private ICellStyle mHeaderCellStyle;
        private ICellStyle mRowCellStyle;

        /// <summary>
        /// By C# overload rules, base(sheet) binds here rather than to the optional-parameter
        /// constructor. This leaves mStartRow at 0 and the column widths untouched.
        /// </summary>
        public BaseSheet(ISheet sheet)
        {
            this.mSheet = sheet;
        }

        public BaseSheet(ISheet sheet, int startRow=0)
        {
            this.mSheet = sheet;
            this.mStartRow = startRow;
            // Widths are in 1/256 of a character, so 2560 makes columns 0 to 7 ten characters
            // wide. The fixed layouts below use these eight columns.
            for(int column = 0; column < 8; column++)
            {
                sheet.SetColumnWidth(column, 2560);
            }
        }

        #region 布局

        /// <summary>
        /// 标题设置
        /// </summary>
        protected void SetTitleColumn(int row, string value,int maxColumn=7)
        {
            // maxColumn is an inclusive index, so the default 7 merges eight columns. Wider tables
            // pass their own last column index.
            row = row + mStartRow;
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 0, maxColumn));
            var sheetRow = GetRow(row);
            var cell = GetCell(sheetRow, 0);
            // Every cell of the merged range gets the header style, not only the first cell, so
            // the border shows along the whole merged span.
            SetHeaderCellstyle(sheetRow, 0, maxColumn);
            cell.SetCellValue(value);
        }

        /// <summary>
        /// 8 列合并为 1 列
        /// </summary>
        protected void Set8Column(int row, string value)
        {
            row = row + mStartRow;
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 0, 7));
            var sheetRow = GetRow(row);
            var cell = GetCell(sheetRow, 0);
            SetCellstyle(sheetRow, 0, 7);
            cell.SetCellValue(value);
        }

        /// <summary>
        /// 4 列为 2 列
        /// </summary>
        protected void Set4Column(int row, List<string> values)
        {
            // Writes values[0] into columns 0-3 and values[1] into columns 4-7, so at least two
            // values are needed. Any extra values are ignored.
            row = row + mStartRow;
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 0, 3));
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 4, 7));
            var sheetRow = GetRow(row);
            for (int column = 0; column < 2; column++)
            {
                var cell = GetCell(sheetRow, column * 4);
                SetCellstyle(sheetRow, column * 4, (column + 1) * 4 - 1);
                cell.SetCellValue(values[column]);
            }
        }

        /// <summary>
        /// 2列为 4 列
        /// </summary>
        protected void Set2Column(int row, List<string> values)
        {
            // Merges four pairs and writes values[0..3] into columns 0, 2, 4 and 6. A list with
            // fewer than four values throws when the loop reaches the missing index.
            row = row + mStartRow;
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 0, 1));
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 2, 3));
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 4, 5));
            mSheet.AddMergedRegion(new CellRangeAddress(row, row, 6, 7));
            var sheetRow = GetRow(row);
            for (int column = 0; column < 4; column++)
            {
                var cell = GetCell(sheetRow, column * 2);
                SetCellstyle(sheetRow, column * 2, (column + 1) * 2 - 1);
                cell.SetCellValue(values[column]);
            }
        }

        /// <summary>
        /// 8列
        /// </summary>
        protected void SetColumns(int row, List<string> values)
        {
            // Writes one value into each of columns 0-7 without merging, so values needs at least
            // eight entries.
            row = row + mStartRow;
            var sheetRow = GetRow(row);
            for (int column = 0; column < 8; column++)
            {
                var cell = GetCell(sheetRow, column);
                SetCellstyle(sheetRow, column, column);
                cell.SetCellValue(values[column]);
            }
        }

        /// <summary>
        /// 设置列
        /// </summary>
        protected void SetColumn(IRow row, int column, string content)
        {
            // Sets only the text and leaves the cell's style as it is. The row must already have
            // been fetched with an absolute index.
            GetCell(row, column).SetCellValue(content);
        }

        /// <summary>
        /// 设置行的内容
        /// </summary>
        protected void SetRowContent(int startRow, int endRow, string content)
        {
            // Merges column 0 vertically across the inclusive relative range startRow..endRow,
            // writes content into the top cell, and gives column 0 of every row in the range the
            // wrapping style. Rows missing from that range are created.
            startRow = startRow + mStartRow;
            endRow = endRow + mStartRow;
            mSheet.AddMergedRegion(new CellRangeAddress(startRow, endRow, 0, 0));
            var row = GetRow(startRow);
            var cell = GetCell(row, 0);
            cell.SetCellValue(content);
            // SetRowCellstyle receives the already offset row numbers, so it must not add
            // mStartRow again.
            SetRowCellstyle(cell, startRow, endRow);
        }
        #endregion

        #region 样式
        /// <summary>
        /// 设置格子样式 0 到 7
        /// </summary>
        protected ICellStyle SetCellstyle(IRow sheetRow, int startIndex, int endIndex)
        {
            // endIndex is inclusive. GetCellStyle is virtual, so an override changes the style
            // applied here.
            var style = GetCellStyle();
            for (int column = startIndex; column <= endIndex; column++)
            {
                GetCell(sheetRow, column).CellStyle = style;
            }
            return style;
        }

        /// <summary>
        /// 设置行的样式
        /// </summary>
        protected ICellStyle SetRowCellstyle(ICell firstCell, int startRowIndex, int endRowIndex)
        {
            // Both row indexes are absolute. The first cell is styled directly, and the loop
            // covers only the rows below it, creating any missing row.
            var style = GetRowCellStyle();
            firstCell.CellStyle = style;
            for (int rowIndex = startRowIndex + 1; rowIndex <= endRowIndex; rowIndex++)
            {
                var row = GetRow(rowIndex);
                var cell = GetCell(row, 0);
                cell.CellStyle = style;
            }
            return style;
        }


        /// <summary>
        /// 设置格子样式 0 到 7 头部样式
        /// </summary>
        protected ICellStyle SetHeaderCellstyle(IRow sheetRow, int startIndex, int endIndex)
        {
            var style = GetHeaderCellStyle();
            for (int column = startIndex; column <= endIndex; column++)
            {
                GetCell(sheetRow, column).CellStyle = style;
            }
            return style;
        }



        /// <summary>
        /// 获取格子的样式,单行
        /// </summary>
        protected virtual ICellStyle GetCellStyle()
        {
            if (mDefaultCellStyle == null)
            {
                // Built once per instance and returned on every later call, so an override that
                // modifies it affects every cell already using it.
                var book = this.mSheet.Workbook;
                mDefaultCellStyle = book.CreateCellStyle();
                mDefaultCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                mDefaultCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                mDefaultCellStyle.BorderLeft = mDefaultCellStyle.BorderRight = mDefaultCellStyle.BorderTop = mDefaultCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                mDefaultCellStyle.TopBorderColor = mDefaultCellStyle.RightBorderColor = mDefaultCellStyle.LeftBorderColor = mDefaultCellStyle.BottomBorderColor = 23;
            }
            return mDefaultCellStyle;
        }

        /// <summary>
        /// 获取合并行的格子样式
        /// </summary>
        protected ICellStyle GetRowCellStyle()
        {
            if (mRowCellStyle == null)
            {
                var book = this.mSheet.Workbook;
                mRowCellStyle = book.CreateCellStyle();
                mRowCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                mRowCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                mRowCellStyle.BorderLeft = mRowCellStyle.BorderRight = mRowCellStyle.BorderTop = mRowCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                mRowCellStyle.TopBorderColor = mRowCellStyle.RightBorderColor = mRowCellStyle.LeftBorderColor = mRowCellStyle.BottomBorderColor = 23;
                // Wrapping is what separates this style from the default one, so long text in a
                // vertically merged column 0 breaks into lines.
                mRowCellStyle.WrapText = true;
            }
            return mRowCellStyle;
        }

        /// <summary>
        /// 获取头部单元格样式
        /// </summary>
        protected ICellStyle GetHeaderCellStyle()
        {
            if(mHeaderCellStyle == null)
            {
                var book = this.mSheet.Workbook;
                mHeaderCellStyle = book.CreateCellStyle();
                mHeaderCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                mHeaderCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                mHeaderCellStyle.BorderLeft = mHeaderCellStyle.BorderRight = mHeaderCellStyle.BorderTop = mHeaderCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                mHeaderCellStyle.TopBorderColor = mHeaderCellStyle.RightBorderColor = mHeaderCellStyle.LeftBorderColor = mHeaderCellStyle.BottomBorderColor = 23;
                IFont headerFont = mSheet.Workbook.CreateFont();
                // Boldweight 700 is bold, and FontHeight is in twentieths of a point, so 256 gives
                // 12.8 pt.
                headerFont.Boldweight = 700;
                headerFont.FontHeight = 256;
                mHeaderCellStyle.SetFont(headerFont);
            }
            return mHeaderCellStyle;
        }
        #endregion

        protected IRow GetRow(int rowIndex)
        {
            // Get-or-create with an absolute index and no mStartRow added. An existing row is
            // reused, so cells already written to it are kept.
            var row = mSheet.GetRow(rowIndex);
            if (row == null)
            {
                row = mSheet.CreateRow(rowIndex);
            }
            return row;
        }

        protected ICell GetCell(IRow row,int column)
        {
            // Get-or-create for cells, so setting text and style on the same cell in either order
            // keeps both.
            var cell = row.GetCell(column);
            if(cell == null)
            {
                cell = row.CreateCell(column);
            }
            return cell;
        }
    }
}
