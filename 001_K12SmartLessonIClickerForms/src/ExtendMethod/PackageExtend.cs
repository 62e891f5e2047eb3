using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Strings.Base.DataCloud;

namespace K12SmartLessonIClicker.Forms.ExtendMethod
{
    /// <summary>
    /// 习题包的转换
    /// </summary>
    public static class PackageExtend
    {
        /// <summary>
        /// 习题文件转为该资源的习题包；题组和题目列表不为 null
        /// </summary>
        public static LibraryPackageDto ToLibraryPackage(this CloudExerciseQuestionJson json, ExerciserResourceDto resource)
        {
            var groups = (json.Groups ?? new List<CloudExerciseGroupJson>()).Select(g => new QuestionGroupDto
            {
                Title = g.Title,
                QuestionList = (g.Questions ?? new List<CloudExerciseQuestionItemJson>()).Select(q => new QuestionResourceDto
                {
                    Number = q.Number,
                    Type = q.Type,
                    Options = q.Options,
                    Score = q.Score,
                    Answer = q.Answer,
                    Content = q.Content,
                    PackageId = resource.Id
                }).ToList()
            }).ToList();
            groups.ForEach(g => g.Score = g.QuestionList.Sum(q => q.Score));
            return new LibraryPackageDto
            {
                Id = resource.Id,
                Title = string.IsNullOrEmpty(json.Title) ? resource.Title : json.Title,
                Score = groups.Sum(g => g.Score),
                IsScore = groups.Any(g => g.Score > 0) ? 1 : 0,
                QuestionGroupList = groups
            };
        }
    }
}
