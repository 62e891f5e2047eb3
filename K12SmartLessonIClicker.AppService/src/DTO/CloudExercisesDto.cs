/*
 * Returned by GetCloudExerciseBasicData. The defaults make a failed fetch read as a final, empty
 * page.
 */
using System.Collections.Generic;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;

namespace K12SmartLessonIClicker.AppService.DTO
{
    /// <summary>
    /// 云端题库的一页：LastId 为 -1 时已到最后一页
    /// </summary>
    public class CloudExercisesDto
    {
        public int LastId { get; set; } = -1;
        public List<ExerciserResourceDto> ExerciseList { get; set; } = new List<ExerciserResourceDto>();
    }
}
