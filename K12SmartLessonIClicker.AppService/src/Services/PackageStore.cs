/*
 * Maps a stored exercise package to the resource DTO, and deletes a package's stored questions and
 * groups through a unit of work without committing. The caller decides when the deletions are
 * saved.
 */
using System.Linq;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 习题包的共用读写：资源映射、删除题组与题目
    /// </summary>
    internal static class PackageStore
    {
        public static ExerciserResourceDto ToResource(this Tb_LibraryPackage package)
        {
            return new ExerciserResourceDto
            {
                Id = package.Id,
                Title = package.Title,
                LocationPath = package.LocationPath,
                CreatedTime = package.CreatedTime,
                Power = package.Power
            };
        }

        /// <summary>
        /// 删除习题包已存的题组和题目（由调用者提交）
        /// </summary>
        public static void DeleteQuestions(this IUnitOfWork unitOfWork, long packageId)
        {
            var questions = unitOfWork.Repository<Tb_Question>();
            // Questions are removed before their groups. ToList reads every match first, so each
            // Delete runs after the query has finished reading.
            foreach (var question in questions.AsQueryable().Where(q => q.PackageId == packageId).ToList())
            {
                questions.Delete(question);
            }
            var groups = unitOfWork.Repository<Tb_QuestionGroup>();
            foreach (var group in groups.AsQueryable().Where(g => g.PackageId == packageId).ToList())
            {
                groups.Delete(group);
            }
        }
    }
}
