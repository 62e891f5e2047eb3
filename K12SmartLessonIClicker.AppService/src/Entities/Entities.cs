/*
 * Entity classes mapped to the tb_ tables. Relations are stored as plain long foreign-key fields
 * with no navigation properties, so services join in their own queries. A class record owns
 * use-question rows, and each use-question row owns per-student result rows. Packages, groups and
 * questions are linked through PackageId.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonIClicker.EntityFramework.Entities
{
    /// <summary>
    /// 一次课堂作业记录
    /// </summary>
    [Table("tb_classrecord")]
    public class Tb_ClassRecord
    {
        /// <summary>
        /// By EF convention a long property named Id is the key and is generated by the database,
        /// so Commit fills it in for new rows.
        /// </summary>
        public long Id { get; set; }
        public string WorkName { get; set; }
        public string Hash { get; set; }
        public string PackageName { get; set; }
        public double TotalCorrectRate { get; set; }
        public int ScoreMode { get; set; }
        /// <summary>
        /// GetUseQuestionByLibraryId compares PakcageId with its libraryId argument.
        /// </summary>
        public long PakcageId { get; set; }
        public double AvgScore { get; set; }
        public int IsValid { get; set; }
        /// <summary>
        /// Holds the local Tb_TeacherClass.Id, not the cloud ClassId. UploadClassWork finds the
        /// class row through it.
        /// </summary>
        public long FKClassRoomId { get; set; }
        /// <summary>
        /// 1 为已上传云端
        /// </summary>
        public int IsUpload { get; set; }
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
        /// <summary>
        /// Links to Tb_ClassRecord.Id. Uploads send these rows ordered by their own Id.
        /// </summary>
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
        /// <summary>
        /// FKUseQuestionId points to Tb_UseQuestion.Id, not to QuestionId. FKClassRecordId lets all
        /// results of a record be loaded in one query.
        /// </summary>
        public long FKUseQuestionId { get; set; }
        public long FKClassRecordId { get; set; }
    }

    /// <summary>
    /// 习题包（练习资源），LocationPath 为本地习题文件
    /// </summary>
    [Table("tb_librarypackage")]
    public class Tb_LibraryPackage
    {
        public long Id { get; set; }
        /// <summary>
        /// GetCloudExerciseBasicData finds packages by this value. DeleteByCloudResource considers
        /// only rows where it is above 0.
        /// </summary>
        public int CloudId { get; set; }
        /// <summary>
        /// 云端版本，版本变了即重新下载习题文件
        /// </summary>
        public string CloudKey { get; set; }
        public string Title { get; set; }
        public int IsScore { get; set; }
        public float Score { get; set; }
        public long GradeId { get; set; }
        public long SemesterId { get; set; }
        public long SourceId { get; set; }
        public long LibraryId { get; set; }
        /// <summary>
        /// 0 means the package has no class yet. UpdataNewResource sets it to the current local
        /// class Id.
        /// </summary>
        public long FKClassRoomId { get; set; }
        /// <summary>
        /// Set to 1 when a newer cloud version replaces an existing package's file. New packages
        /// keep 0.
        /// </summary>
        public int CloudModify { get; set; }
        public int Power { get; set; }
        public string LocationPath { get; set; }
        public DateTime CreatedTime { get; set; }
    }

    [Table("tb_questiongroup")]
    public class Tb_QuestionGroup
    {
        public long Id { get; set; }
        public long PackageId { get; set; }
        public string Title { get; set; }
        public float Score { get; set; }
    }

    [Table("tb_question")]
    public class Tb_Question
    {
        public long Id { get; set; }
        public long PackageId { get; set; }
        public long FKQusetionGroupId { get; set; }
        public int Number { get; set; }
        public int Type { get; set; }
        public int Options { get; set; }
        public float Score { get; set; }
        public string Answer { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// 教师的授课班级（一个班级的一门课程一行）
    /// </summary>
    [Table("tb_teacherclass")]
    public class Tb_TeacherClass
    {
        /// <summary>
        /// The cloud sync matches rows on TeacherName, ClassId and CourseId together. One class
        /// taught in two courses therefore has two rows.
        /// </summary>
        public long Id { get; set; }
        public string TeacherName { get; set; }
        public long ClassId { get; set; }
        public string ClassName { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        /// <summary>
        /// Rows added by the sync keep the default value. Only UpdateSelectTime sets it, and the
        /// sync never overwrites it.
        /// </summary>
        public DateTime SelectedTime { get; set; }
    }
}
