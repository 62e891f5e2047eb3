namespace K12SmartLessonIClicker.Strings
{
    /// <summary>
    /// 当前班级在本地数据库中的 Id
    /// </summary>
    public static class ForeignKeyIdCache
    {
        public static long CurrentClassRoomId { get; set; }
    }
}
