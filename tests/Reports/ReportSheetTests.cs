/*
 * Checks the report sheet writers by filling a fresh xls sheet from hand-built models and reading
 * cell text back by row and column. Each test covers one writer's layout: titles, headers, how
 * lists are halved into two column blocks, number formatting, and borders. The counts that Create
 * returns match the rows each block occupies, for example 5 for a title, a header and three data
 * rows. The last test stacks three writers on one sheet and uses those counts to set start rows.
 */
using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using K12SmartLessonIClicker.Forms.Manager.Reports.Sheets;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace K12SmartLessonIClicker.Tests.Reports
{
    public class ReportSheetTests
    {
        private static ISheet NewSheet() => new HSSFWorkbook().CreateSheet("报告");

        /// <summary>
        /// Returns null when the row or cell is missing, while a written empty cell gives an empty
        /// string.
        /// </summary>
        private static string Text(ISheet sheet, int row, int column) => sheet.GetRow(row)?.GetCell(column)?.StringCellValue;

        /// <summary>
        /// The class has 28 students who answered and 2 who did not, with a total score of 50. The
        /// test shows that ScoreModel 1 gives score bands and 0 gives rate bands.
        /// </summary>
        private static SummaryExcelModel Summary(int scoreModel) => new SummaryExcelModel
        {
            WorkName = "数学 001", ClassName = "一班", TotalCount = 28, NotCount = 2, ScoreModel = scoreModel, TotalScore = 50,
            Rate90Count = 5, Rate80Count = 10, Rate60Count = 8, Rate00Count = 5, AverageCorrectRate = 66.6667, AverageCorrectScore = 41.255
        };

        [Fact]
        public void Summary_score_mode_writes_bands_from_total_score_and_class_size()
        {
            var sheet = NewSheet();
            Assert.Equal(7, new SummarySheet(sheet).Create(Summary(1)));
            Assert.Equal("数学 001-摘要", Text(sheet, 0, 0));
            // The 30 equals TotalCount plus NotCount, that is 28 + 2.
            Assert.Equal("30", Text(sheet, 2, 2));
            // The score bands come from the total score of 50: 90% is 45, 80% is 40 and 60% is 30.
            // Band labels sit in columns 0 and 4, with each count two columns to the right.
            Assert.Equal(new[] { "45以上", "5人", "45-40", "10人" }, new[] { 0, 2, 4, 6 }.Select(c => Text(sheet, 3, c)));
            Assert.Equal(new[] { "40-30", "30以下" }, new[] { 0, 4 }.Select(c => Text(sheet, 4, c)));
            // The average score of 41.255 is written with two decimals.
            Assert.Equal("41.26", Text(sheet, 5, 4));

            var rateSheet = NewSheet();
            new SummarySheet(rateSheet).Create(Summary(0));
            Assert.Equal("90%以上", Text(rateSheet, 3, 0));
            // In rate mode the average correct rate of 66.6667 is written as 66.67 with a percent
            // sign.
            Assert.Equal("66.67%", Text(rateSheet, 5, 4));
        }

        [Fact]
        public void Question_sheet_splits_an_odd_count_into_two_halves_sorted_by_number()
        {
            var sheet = NewSheet();
            // The numbers are given out of order to check that the sheet sorts by Number. Each
            // correct rate is ten times its number.
            var models = new[] { 5, 3, 1, 4, 2 }.Select(n => new QuestionExcelModel { Number = n, CorrectRate = n * 10, ScoreRate = n }).ToList();
            Assert.Equal(5, new QuestionSheet(sheet, 0).Create(models, "数学 001", 0));
            Assert.Equal("数学 001-题目统计", Text(sheet, 0, 0));
            Assert.Equal("正确率", Text(sheet, 1, 2));
            // The five items split into a first half of three in columns 0 to 3 and a second half
            // of two in columns 4 to 7, so row 2 pairs questions 1 and 4.
            Assert.Equal(new[] { "1", "10%", "4", "40%" }, new[] { 0, 2, 4, 6 }.Select(c => Text(sheet, 2, c)));
            Assert.Equal(new[] { "2", "20%", "5", "50%" }, new[] { 0, 2, 4, 6 }.Select(c => Text(sheet, 3, c)));
            // Row 4 has no second-half question, and its cell holds an empty string rather than
            // being missing.
            Assert.Equal(new[] { "3", "30%", "" }, new[] { 0, 2, 4 }.Select(c => Text(sheet, 4, c)));
        }

        [Fact]
        public void Question_analysis_puts_options_under_their_headings_and_the_last_item_as_unanswered()
        {
            var sheet = NewSheet();
            var model = new QuestionAnalysisExcelModel { Number = 1, Answer = "C", CorrectRate = 50 };
            // The options are given out of order, and the last item has an empty option.
            model.Items.AddRange(new[] { ("A", 1), ("C", 4), ("B", 2), ("", 3) }.Select(i => new QuestionAnalysisItemExcelModel { Option = i.Item1, StudentCount = i.Item2 }));
            // The three rows are the title, the header and the single question.
            Assert.Equal(3, new QuestionAnalysisSheet(sheet).Create("数学 001", new List<QuestionAnalysisExcelModel> { model }, 1));
            // The option headings are sorted A, B, C, and the unanswered column follows them.
            Assert.Equal(new[] { "题号", "正确答案", "得分率", "A(X)", "B(√)", "C", "未作答" }, Enumerable.Range(0, 7).Select(c => Text(sheet, 1, c)));
            // Each student count sits under its option's heading: A 1, B 2, C 4, and unanswered 3.
            Assert.Equal(new[] { "1", "C", "50%", "1", "2", "4", "3" }, Enumerable.Range(0, 7).Select(c => Text(sheet, 2, c)));
            // The last cell of the data row has a thin bottom border.
            Assert.Equal(BorderStyle.Thin, sheet.GetRow(2).GetCell(6).CellStyle.BorderBottom);
        }

        [Fact]
        public void Student_analysis_pairs_halves_and_rounds_rates()
        {
            var sheet = NewSheet();
            // The rates are 100/3, 200/3 and 300/3, which is 33.333..., 66.666... and 100.
            var models = Enumerable.Range(1, 3).Select(n => new StudentAnalysisExcelModel { Number = "0" + n, Name = "学生" + n, CorrectCount = n, CorrectRate = 100.0 * n / 3 }).ToList();
            new StudentAnalysisSheet(sheet).Create("数学 001", models, 0);
            // The header repeats in columns 4 to 7 for the second half.
            Assert.Equal(new[] { "学号", "姓名", "正确题数", "正确率" }, Enumerable.Range(4, 4).Select(c => Text(sheet, 1, c)));
            // The three students split into two and one, so row 2 pairs students 01 and 03. Rates
            // round to two decimals, and 100 is shown without decimals.
            Assert.Equal(new[] { "01", "学生1", "1", "33.33%", "03", "学生3", "3", "100%" }, Enumerable.Range(0, 8).Select(c => Text(sheet, 2, c)));
            Assert.Equal(new[] { "02", "66.67%" }, new[] { 0, 3 }.Select(c => Text(sheet, 3, c)));
            // The empty second-half cell on row 3 still gets a thin left border.
            Assert.Equal(BorderStyle.Thin, sheet.GetRow(3).GetCell(7).CellStyle.BorderLeft);
        }

        [Fact]
        public void Score_detail_writes_total_then_each_group_subtotal_and_scores()
        {
            var sheet = NewSheet();
            List<StudentScoreDetailExcelScoreModel> Scores(params double[] s) => s.Select(v => new StudentScoreDetailExcelScoreModel { Score = v }).ToList();
            var model = new StudentScoreDetailExcelModel { ClassName = "一班" };
            model.Questions.Add(new StudentScoreDetailExcelQuestionItemModel { Name = "选择题", QuestionNo = new[] { 1, 2 }.Select(n => new StudentScoreDetailExcelQuestionNoModel { Number = n }).ToList() });
            model.Questions.Add(new StudentScoreDetailExcelQuestionItemModel { Name = "判断题", QuestionNo = new[] { 3 }.Select(n => new StudentScoreDetailExcelQuestionNoModel { Number = n }).ToList() });
            model.Students.Add(new StudentScoreDetailExcelItemModel { Name = "张三", Scores = Scores(2, 3, 1.5), GroupScores = new List<List<StudentScoreDetailExcelScoreModel>> { Scores(2, 3), Scores(1.5) } });
            new StudentScoreDetailSheet(sheet).Create(model);
            // The header holds name, class and total, then each group name followed by its
            // question numbers.
            Assert.Equal(new[] { "姓名", "班级", "总分", "选择题", "1", "2", "判断题", "3" }, Enumerable.Range(0, 8).Select(c => Text(sheet, 0, c)));
            // The total of 6.5 is 2 + 3 + 1.5. Each group's subtotal comes before its scores: 5
            // for the first group and 1.5 for the second.
            Assert.Equal(new[] { "张三", "一班", "6.5", "5", "2", "3", "1.5", "1.5" }, Enumerable.Range(0, 8).Select(c => Text(sheet, 1, c)));
        }

        [Fact]
        public void Stacked_sheets_keep_each_others_rows()
        {
            var sheet = NewSheet();
            // The summary occupies seven rows, rows 0 to 6, and Create returns 7.
            var summaryRows = new SummarySheet(sheet).Create(Summary(0));
            var students = new List<StudentAnalysisExcelModel> { new StudentAnalysisExcelModel { Number = "01", Name = "学生1", CorrectCount = 2, CorrectRate = 100 } };
            // Starting at 7 + 1 leaves row 7 blank. The student block's title, header and single
            // data row fill rows 8 to 10.
            new StudentAnalysisSheet(sheet, summaryRows + 1).Create("数学 001", students, 0);
            var model = new QuestionAnalysisExcelModel { Number = 1, Answer = "A", CorrectRate = 100 };
            model.Items.Add(new QuestionAnalysisItemExcelModel { Option = "", StudentCount = 0 });
            // A start of 7 + 4 is row 11, just after the student block, so the title, header and
            // data fill rows 11 to 13.
            new QuestionAnalysisSheet(sheet, summaryRows + 4).Create("数学 001", new List<QuestionAnalysisExcelModel> { model }, 0);

            Assert.Equal("数学 001-摘要", Text(sheet, 0, 0));
            Assert.Equal("平均正确率", Text(sheet, 5, 0));
            Assert.Equal("数学 001-学生统计", Text(sheet, 8, 0));
            Assert.Equal("学号", Text(sheet, 9, 0));
            Assert.Equal("学生1", Text(sheet, 10, 1));
            Assert.Equal("数学 001-单题分析", Text(sheet, 11, 0));
            Assert.Equal("题号", Text(sheet, 12, 0));
            // The correct rate of 100 is written as 100% in column 2.
            Assert.Equal("100%", Text(sheet, 13, 2));
        }
    }
}
