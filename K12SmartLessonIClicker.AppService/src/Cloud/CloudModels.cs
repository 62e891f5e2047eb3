/*
 * Shapes of the cloud's JSON responses: one page of exercises with its items, and a version
 * payload. CloudSchoolDto is declared empty in a separate namespace.
 */
using System;
using System.Collections.Generic;

namespace K12SmartLessonIClicker.Web.CloudModels
{
    /// <summary>
    /// 云端题库的一页，LastId 为 -1 时已是最后一页
    /// </summary>
    public class CloudExercisePageModel
    {
        /// <summary>
        /// GetCloudExerciseBasicData copies this value into CloudExercisesDto.LastId after a
        /// successful fetch.
        /// </summary>
        public int LastId { get; set; }
        public List<CloudExerciseModel> ExerciseList { get; set; }
    }

    /// <summary>
    /// 云端题库中的一个练习；Version 随练习修改而增加
    /// </summary>
    public class CloudExerciseModel
    {
        /// <summary>
        /// Local packages are matched on this value, and the downloaded file is named with it.
        /// </summary>
        public int CloudId { get; set; }
        /// <summary>
        /// Stored as text in Tb_LibraryPackage.CloudKey. If the two differ in either direction, the
        /// file is downloaded again.
        /// </summary>
        public int Version { get; set; }
        public string Title { get; set; }
        public long GradeId { get; set; }
        public long SemesterId { get; set; }
        public long SourceId { get; set; }
        public long LibraryId { get; set; }
        public DateTime CreatedTime { get; set; }
    }

    /// <summary>
    /// 云端版本信息
    /// </summary>
    public class CloudUpdateModel
    {
        public CloudVersionModel data { get; set; }
    }

    public class CloudVersionModel
    {
        public string version { get; set; }
    }
}

namespace K12SmartLessonIClicker.CloudAppService
{
    /// <summary>
    /// 云端学校
    /// </summary>
    public class CloudSchoolDto
    {
    }
}
