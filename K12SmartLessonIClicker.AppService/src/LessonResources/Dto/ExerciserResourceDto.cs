/*
 * Row of the exercise list. LessonResourcesService builds it from Tb_LibraryPackage through
 * ToResource, and DeleteExercisesData treats Id as the local package Id.
 */
using System;

namespace K12SmartLessonIClicker.AppService.LessonResources.Dto
{
    /// <summary>
    /// 练习资源：LocationPath 为本地习题文件
    /// </summary>
    public class ExerciserResourceDto
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string LocationPath { get; set; }
        public DateTime CreatedTime { get; set; }
        /// <summary>
        /// 1 为可编辑（自建习题）
        /// </summary>
        public int Power { get; set; }
    }
}
