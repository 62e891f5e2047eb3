/*
 * Mirrors the cloud exercise library into local Tb_LibraryPackage rows plus JSON files under
 * ExerciseFolder, and serves the local list. GetCloudExerciseBasicData fetches one page, downloads
 * the file of each new or re-versioned exercise, and saves all row changes in one Commit.
 * DeleteByCloudResource removes cloud packages the cloud no longer lists. UpdataNewResource and
 * GetExercisesDatasPagingByFKid read the grade and class set by ClassHomeService.UpdateSelectTime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService.DTO;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;
using K12SmartLessonIClicker.Web.CloudModels;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 练习资源列表
    /// </summary>
    public interface ILessonResourcesService
    {
        /// <summary>
        /// 云端题库的一页：新练习连同习题文件存到本地，有改动的练习更新文件并标记 CloudModify
        /// </summary>
        Task<CloudExercisesDto> GetCloudExerciseBasicData(int gradeId, int semesterId, int sourceId, int libraryId, int lastId, int pageSize);

        /// <summary>
        /// 删除云端已撤下练习的本地副本
        /// </summary>
        void DeleteByCloudResource();

        /// <summary>
        /// 把当前年级还未归属班级的新资源归到当前班级
        /// </summary>
        void UpdataNewResource();

        /// <summary>
        /// 当前班级年级的练习，新的在前；pageIndex 从 1 开始
        /// </summary>
        List<ExerciserResourceDto> GetExercisesDatasPagingByFKid(int pageIndex, int pageSize);

        /// <summary>
        /// 删除练习及其题目
        /// </summary>
        void DeleteExercisesData(ExerciserResourceDto resource);
    }

    public class LessonResourcesService : ILessonResourcesService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogService _logService;
        private readonly Repository<Tb_LibraryPackage> _packageRepository;

        /// <summary>
        /// 本地习题文件夹
        /// </summary>
        public static string ExerciseFolder { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Exercises");

        public LessonResourcesService(IUnitOfWork unitOfWork, ILogService logService)
        {
            _unitOfWork = unitOfWork;
            _logService = logService;
            _packageRepository = unitOfWork.Repository<Tb_LibraryPackage>();
        }

        public async Task<CloudExercisesDto> GetCloudExerciseBasicData(int gradeId, int semesterId, int sourceId, int libraryId, int lastId, int pageSize)
        {
            var result = new CloudExercisesDto();
            try
            {
                // lastId and pageSize drive cursor paging. All filter values are integers placed
                // straight into the query string.
                var page = await CloudClient.GetAsync<CloudExercisePageModel>(string.Format("api/exercises?grade={0}&semester={1}&source={2}&library={3}&lastId={4}&count={5}", gradeId, semesterId, sourceId, libraryId, lastId, pageSize));
                var packages = new List<Tb_LibraryPackage>();
                foreach (var exercise in page.ExerciseList)
                {
                    var package = _packageRepository.First(p => p.CloudId == exercise.CloudId);
                    // Example: CloudKey "3" with cloud Version 4 gives "4", which differs, so the
                    // file is fetched again and CloudModify is set.
                    var version = exercise.Version.ToString();
                    if (package == null || package.CloudKey != version)
                    {
                        var file = await CloudClient.GetAsync<JObject>("api/exercises/" + exercise.CloudId + "/file");
                        // The file name depends only on CloudId, so a new version overwrites the
                        // previous file in place.
                        var path = Path.Combine(ExerciseFolder, exercise.CloudId + ".json");
                        Directory.CreateDirectory(ExerciseFolder);
                        // The file is written before Commit. If a later step throws, the new file
                        // stays on disk while the row keeps its old CloudKey, so the next fetch
                        // downloads it again.
                        File.WriteAllText(path, file.ToString());
                        // New rows take the cloud's grade, semester, source, library and creation
                        // time. FKClassRoomId stays 0 until UpdataNewResource assigns them.
                        if (package == null)
                        {
                            package = _packageRepository.Add(new Tb_LibraryPackage { CloudId = exercise.CloudId, GradeId = exercise.GradeId, SemesterId = exercise.SemesterId, SourceId = exercise.SourceId, LibraryId = exercise.LibraryId, CreatedTime = exercise.CreatedTime });
                        }
                        else
                        {
                            package.CloudModify = 1;
                        }
                        package.Title = exercise.Title;
                        package.CloudKey = version;
                        package.LocationPath = path;
                    }
                    // Unchanged packages are collected too, so the returned page lists every
                    // exercise on it.
                    packages.Add(package);
                }
                _unitOfWork.Commit();
                // Mapping runs after Commit so that new packages carry their generated Ids. LastId
                // is assigned only after all of this succeeds.
                result.ExerciseList = packages.Select(p => p.ToResource()).ToList();
                result.LastId = page.LastId;
            }
            catch (Exception ex)
            {
                // LastId 保持 -1，本轮翻页结束
                _logService.WriteErrorLog(typeof(LessonResourcesService), ex);
            }
            return result;
        }

        public void DeleteByCloudResource()
        {
            try
            {
                // A blocking call that fetches the full list of cloud ids each time.
                var cloudIds = CloudClient.Get<List<int>>("api/exercises/ids");
                // ToList materializes the rows before any deletion. cloudIds.Contains becomes an
                // SQL IN list, so an empty list from the cloud selects every package with a
                // CloudId above 0.
                foreach (var package in _packageRepository.AsQueryable().Where(p => p.CloudId > 0 && !cloudIds.Contains(p.CloudId)).ToList())
                {
                    _packageRepository.Delete(package);
                    _unitOfWork.DeleteQuestions(package.Id);
                    // Files are deleted inside the loop, before Commit saves the row deletions.
                    if (File.Exists(package.LocationPath))
                    {
                        File.Delete(package.LocationPath);
                    }
                }
                _unitOfWork.Commit();
            }
            catch (Exception ex)
            {
                _logService.WriteErrorLog(typeof(LessonResourcesService), ex);
            }
        }

        public void UpdataNewResource()
        {
            var gradeId = ClassLoginDataCache.GradeId;
            // Only packages of the current grade with FKClassRoomId 0 are claimed; packages
            // already assigned are not moved. This method has no catch, so database errors reach
            // the caller.
            foreach (var package in _packageRepository.AsQueryable().Where(p => p.GradeId == gradeId && p.FKClassRoomId == 0).ToList())
            {
                package.FKClassRoomId = ForeignKeyIdCache.CurrentClassRoomId;
            }
            _unitOfWork.Commit();
        }

        public List<ExerciserResourceDto> GetExercisesDatasPagingByFKid(int pageIndex, int pageSize)
        {
            var gradeId = ClassLoginDataCache.GradeId;
            // Filtered by grade only, not by FKClassRoomId, so packages of every class in the
            // grade are listed. Id breaks ties on CreatedTime to keep page order stable. Example:
            // pageIndex 3 with pageSize 10 skips 20 rows and returns rows 21 to 30.
            return _packageRepository.AsQueryable().Where(p => p.GradeId == gradeId)
                .OrderByDescending(p => p.CreatedTime).ThenByDescending(p => p.Id)
                .Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList()
                .Select(p => p.ToResource()).ToList();
        }

        public void DeleteExercisesData(ExerciserResourceDto resource)
        {
            var package = _packageRepository.First(p => p.Id == resource.Id);
            // If the package is already gone, its questions are still deleted and the changes
            // saved.
            if (package != null)
            {
                _packageRepository.Delete(package);
            }
            _unitOfWork.DeleteQuestions(resource.Id);
            _unitOfWork.Commit();
        }
    }
}
