/*
 * Input for StudentScoreDetailSheet. Questions shapes the header columns, each entry in Students
 * fills one row, and ClassName is repeated on every row. Both lists start empty.
 */
using K12SmartLessonIClicker.Forms.Manager.Reports.Models;
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Forms.Manager.Reports.Models
{
    public class StudentScoreDetailExcelModel
    {
        public StudentScoreDetailExcelModel()
        {
            Questions = new List<StudentScoreDetailExcelQuestionItemModel>();
            Students = new List<StudentScoreDetailExcelItemModel>();
        }
        public string ClassName { get; set; }
        public List<StudentScoreDetailExcelQuestionItemModel> Questions { get; set; }
        public List<StudentScoreDetailExcelItemModel> Students { get; set; }
    }
}
