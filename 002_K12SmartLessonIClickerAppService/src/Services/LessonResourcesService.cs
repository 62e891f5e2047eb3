using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 练习资源列表
    /// </summary>
    public interface ILessonResourcesService
    {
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
        private readonly Repository<Tb_LibraryPackage> _packageRepository;

        public LessonResourcesService(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _packageRepository = unitOfWork.Repository<Tb_LibraryPackage>();
        }

        public void UpdataNewResource()
        {
            var gradeId = ClassLoginDataCache.GradeId;
            foreach (var package in _packageRepository.AsQueryable().Where(p => p.GradeId == gradeId && p.FKClassRoomId == 0).ToList())
            {
                package.FKClassRoomId = ForeignKeyIdCache.CurrentClassRoomId;
            }
            _unitOfWork.Commit();
        }

        public List<ExerciserResourceDto> GetExercisesDatasPagingByFKid(int pageIndex, int pageSize)
        {
            var gradeId = ClassLoginDataCache.GradeId;
            return _packageRepository.AsQueryable().Where(p => p.GradeId == gradeId)
                .OrderByDescending(p => p.CreatedTime).ThenByDescending(p => p.Id)
                .Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList()
                .Select(p => p.ToResource()).ToList();
        }

        public void DeleteExercisesData(ExerciserResourceDto resource)
        {
            var package = _packageRepository.First(p => p.Id == resource.Id);
            if (package != null)
            {
                _packageRepository.Delete(package);
            }
            _unitOfWork.DeleteQuestions(resource.Id);
            _unitOfWork.Commit();
        }
    }
}
