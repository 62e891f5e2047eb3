using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonIClicker.EntityFramework.Entities
{
    /// <summary>
    /// 一次课堂作业记录
    /// </summary>
    [Table("tb_classrecord")]
    public class Tb_ClassRecord
    {
        public long Id { get; set; }
        public string WorkName { get; set; }
        public string Hash { get; set; }
        public string PackageName { get; set; }
        public double TotalCorrectRate { get; set; }
        public int ScoreMode { get; set; }
        public long PakcageId { get; set; }
        public double AvgScore { get; set; }
        public int IsValid { get; set; }
        public long FKClassRoomId { get; set; }
    }

    /// <summary>
    /// 作业记录下每一题的记录
    /// </summary>
    [Table("tb_usequestion")]
    public class Tb_UseQuestion
    {
        public long Id { get; set; }
        public long QuestionId { get; set; }
        public string QuestionAnswer { get; set; }
        /// <summary>
        /// 作答用时（秒）
        /// </summary>
        public int TakeTime { get; set; }
        public long FKClassRecordId { get; set; }
        /// <summary>
        /// 正确率或得分率（百分比）
        /// </summary>
        public int CorrectRate { get; set; }
    }

    /// <summary>
    /// 每个学生每一题的作答
    /// </summary>
    [Table("tb_questionresult")]
    public class Tb_QuestionResult
    {
        public long Id { get; set; }
        public long StudentId { get; set; }
        public string Result { get; set; }
        public int Judge { get; set; }
        public long FKUseQuestionId { get; set; }
        public long FKClassRecordId { get; set; }
    }

    /// <summary>
    /// 习题包
    /// </summary>
    [Table("tb_librarypackage")]
    public class Tb_LibraryPackage
    {
        public long Id { get; set; }
        public int IsScore { get; set; }
    }
}
