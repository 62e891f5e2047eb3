/*
 * Writes the summary section in order: a title, the class and export time, the class size and
 * unsubmitted count, student counts in four bands, and the average rate or score with a note.
 * ScoreModel 0 labels the bands as percentages, and any other value labels them in points derived
 * from TotalScore. Create returns the rows used, which is always 7.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Sheets
{
    public class SummarySheet : BaseSheet
    {
        public SummarySheet(ISheet sheet, int startRow = 0) : base(sheet, startRow)
        {

        }

        public int Create(SummaryExcelModel model)
        {
            var rowIndex = 0;
            SetTitleColumn(rowIndex++, model.WorkName + "-摘要", 7);
            // The time is the moment of export from DateTime.Now, not a value from the model.
            Set2Column(rowIndex++, new List<string> { "班级", model.ClassName, "时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm") });
            // The class size shown is TotalCount plus NotCount.
            Set2Column(rowIndex++, new List<string> { "班级总人数", (model.TotalCount + model.NotCount).ToString(), "未提交", model.NotCount.ToString() });
            var items = new List<string>();
            if (model.ScoreModel == 0)
            {
                items = new List<string> { "90%以上", "90%-80%", "80%-60%", "60%以下" };
            }
            else
            {
                // With TotalScore 150 the labels read 135以上, 135-120, 120-90 and 90以下.
                items = new List<string> { string.Format("{0}以上", GetScore(model.TotalScore, 0.9)), string.Format("{0}-{1}", GetScore(model.TotalScore, 0.9), GetScore(model.TotalScore, 0.8)), string.Format("{0}-{1}", GetScore(model.TotalScore, 0.8), GetScore(model.TotalScore, 0.6)), string.Format("{0}以下", GetScore(model.TotalScore, 0.6)) };
            }

            Set2Column(rowIndex++, new List<string> { items[0], string.Format("{0}人", model.Rate90Count), items[1], string.Format("{0}人", model.Rate80Count) });
            Set2Column(rowIndex++, new List<string> { items[2], string.Format("{0}人", model.Rate60Count), items[3], string.Format("{0}人", model.Rate00Count) });
            if (model.ScoreModel == 0)
            {
                Set4Column(rowIndex++, new List<string> { "平均正确率", string.Format("{0}%", Math.Round(model.AverageCorrectRate, 2)) });
                Set8Column(rowIndex++, "平均正确率只统计已提交的学生，未提交的学生不计入统计");
            }
            else
            {
                Set4Column(rowIndex++, new List<string> { "平均分", string.Format("{0}", Math.Round(model.AverageCorrectScore, 2)) });
                Set8Column(rowIndex++, "平均分和及格率只统计已提交的学生，未提交学生不计入统计");
            }
            return rowIndex;
        }


        private double GetScore(double totalScore, double rate)
        {
            // Rounded to two decimals so odd totals still give short labels, for example 17 * 0.9
            // = 15.3.
            return Math.Round(totalScore * rate, 2);
        }
    }
}
