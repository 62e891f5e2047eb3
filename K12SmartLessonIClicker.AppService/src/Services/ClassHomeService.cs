/*
 * Keeps a local copy of the current teacher's classes. RequestCloudTeacherInformation upserts the
 * cloud's classes, and GetClassListByFkId reads them back as DTOs. UpdateSelectTime stamps the
 * chosen row and publishes it into the static ClassLoginDataCache and ForeignKeyIdCache, which the
 * other services read. All three methods work through the one injected unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService.ClassHome.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 班级主页：教师的授课班级
    /// </summary>
    public interface IClassHomeService
    {
        /// <summary>
        /// 从云端取当前教师的授课班级存到本地，保留各班级的选择时间
        /// </summary>
        Task RequestCloudTeacherInformation();

        /// <summary>
        /// 当前教师的授课班级
        /// </summary>
        List<TeacherClassDto> GetClassListByFkId();

        /// <summary>
        /// 记下班级的选择时间，并设为当前班级
        /// </summary>
        void UpdateSelectTime(TeacherClassDto teacherClass);
    }

    public class ClassHomeService : IClassHomeService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogService _logService;
        private readonly Repository<Tb_TeacherClass> _classRepository;

        public ClassHomeService(IUnitOfWork unitOfWork, ILogService logService)
        {
            _unitOfWork = unitOfWork;
            _logService = logService;
            // The repository is taken once, so it shares the unit of work's context for the whole
            // life of the service.
            _classRepository = unitOfWork.Repository<Tb_TeacherClass>();
        }

        public async Task RequestCloudTeacherInformation()
        {
            try
            {
                var teacherName = UserDataCache.TeacherName;
                // The teacher name is escaped as a single path segment. A null TeacherName throws
                // ArgumentNullException, which the catch below only logs.
                var classes = await CloudClient.GetAsync<List<TeacherClassDto>>("api/teachers/" + Uri.EscapeDataString(teacherName) + "/classes");
                foreach (var cloudClass in classes)
                {
                    // Add returns the new entity, so the field copy below covers both new and
                    // existing rows. New rows keep the default SelectedTime.
                    var entity = _classRepository.First(c => c.TeacherName == teacherName && c.ClassId == cloudClass.ClassId && c.CourseId == cloudClass.CourseId)
                        ?? _classRepository.Add(new Tb_TeacherClass { TeacherName = teacherName, ClassId = cloudClass.ClassId, CourseId = cloudClass.CourseId });
                    entity.ClassName = cloudClass.ClassName;
                    entity.GradeId = cloudClass.GradeId;
                    entity.GradeName = cloudClass.GradeName;
                    entity.CourseName = cloudClass.CourseName;
                }
                // One Commit saves the whole list. Local rows for classes missing from the
                // response are left in place.
                _unitOfWork.Commit();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers see a completed task either way.
                _logService.WriteErrorLog(typeof(ClassHomeService), ex);
            }
        }

        public List<TeacherClassDto> GetClassListByFkId()
        {
            // The filter runs in SQL. The first ToList executes it, and the DTO mapping happens in
            // memory.
            return _classRepository.AsQueryable().Where(c => c.TeacherName == UserDataCache.TeacherName).ToList()
                .Select(c => new TeacherClassDto
                {
                    Id = c.Id,
                    ClassId = c.ClassId,
                    ClassName = c.ClassName,
                    GradeId = c.GradeId,
                    GradeName = c.GradeName,
                    CourseId = c.CourseId,
                    CourseName = c.CourseName,
                    SelectedTime = c.SelectedTime
                }).ToList();
        }

        public void UpdateSelectTime(TeacherClassDto teacherClass)
        {
            var entity = _classRepository.First(c => c.Id == teacherClass.Id);
            // If the Id is unknown, nothing is saved and the caches keep the previous class.
            if (entity == null) return;
            // The same timestamp goes to the row and back into the caller's DTO.
            entity.SelectedTime = teacherClass.SelectedTime = DateTime.Now;
            // The caches change only after the save succeeds. If Commit throws, the previous class
            // stays current.
            _unitOfWork.Commit();
            ClassLoginDataCache.ClassId = entity.ClassId;
            ClassLoginDataCache.CourseId = entity.CourseId;
            ClassLoginDataCache.GradeId = entity.GradeId;
            ClassLoginDataCache.CourseName = entity.CourseName;
            // Other services use the local row Id as FKClassRoomId, e.g. when assigning packages
            // or listing records.
            ForeignKeyIdCache.CurrentClassRoomId = entity.Id;
        }
    }
}
