using System;

namespace K12SmartLessonIClicker.AppService.ClassHome.Dto
{
    /// <summary>
    /// 教师授课班级
    /// </summary>
    public class TeacherClassDto
    {
        /// <summary>
        /// 本地数据库中的 Id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 云端班级 Id
        /// </summary>
        public long ClassId { get; set; }
        public string ClassName { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        /// <summary>
        /// 最近一次选择该班级的时间
        /// </summary>
        public DateTime SelectedTime { get; set; }
    }
}
