/*
 * Static properties hold the current teacher and the current class. ClassHomeService reads
 * TeacherName to scope its queries, UpdateSelectTime fills the class fields, and
 * LessonResourcesService reads GradeId back.
 */
namespace K12SmartLessonIClicker.Strings
{
    /// <summary>
    /// 登录时写入的当前教师
    /// </summary>
    public static class UserDataCache
    {
        public static string TeacherName { get; set; }
    }

    /// <summary>
    /// 当前班级：在主页选择班级（UpdateSelectTime）后指向该班级
    /// </summary>
    public static class ClassLoginDataCache
    {
        /// <summary>
        /// 云端不可达时为离线登录
        /// </summary>
        public static bool IsOfflineLogin { get; set; }
        /// <summary>
        /// This is the cloud class Id, not the local row Id. The local row Id goes to
        /// ForeignKeyIdCache.CurrentClassRoomId.
        /// </summary>
        public static long ClassId { get; set; }
        public static int CourseId { get; set; }
        public static int GradeId { get; set; }
        public static string CourseName { get; set; }
    }
}
