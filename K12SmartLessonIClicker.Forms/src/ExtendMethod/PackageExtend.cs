/*
 * Converts exercise data for the forms. A cloud exercise file becomes a package for an existing
 * resource, with group and package scores summed from the questions. A package becomes the
 * question round sent to the base station.
 */
using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.AppService;
using K12AdapterLibrary.Models;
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
            // Null group or question lists become empty lists, so the sums below run on empty
            // sequences and give 0.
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
            // A group's score is the sum of its questions' scores, and the package score is the
            // sum of its groups. Questions scored 2, 3 and 5 make a group worth 10. IsScore is 1
            // only when some group scores above 0.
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

        /// <summary>
        /// 习题包转为下发给基站的一轮题目。有客观题（单选、多选、判断）时 cmd 为 0（答题模式），
        /// 全为主观题时为 1（批改模式）；题组多于一个时 bnum 为题组序号
        /// </summary>
        public static SendQuestion ToSendQuestion(this LibraryPackageDto package, string workName, string title)
        {
            var groups = package.QuestionGroupList;
            // Questions from all groups are flattened in order, and snum is each question's
            // Number. With one group bnum is 0. With two groups, the first group's questions get
            // bnum 1 and the second's get 2.
            var questions = groups.SelectMany((g, i) => g.QuestionList.Select(q => new Question { bnum = groups.Count > 1 ? i + 1 : 0, snum = q.Number }));
            return new SendQuestion
            {
                cmd = groups.SelectMany(g => g.QuestionList).Any(q => q.Type <= 2) ? 0 : 1,
                WorkName = workName,
                Title = title,
                Questions = questions.ToArray()
            };
        }
    }
}
