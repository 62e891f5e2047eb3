using System;
using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.AppService.ClassHome.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 班级主页：教师的授课班级
    /// </summary>
    public interface IClassHomeService
    {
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
        private readonly Repository<Tb_TeacherClass> _classRepository;

        public ClassHomeService(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _classRepository = unitOfWork.Repository<Tb_TeacherClass>();
        }

        public List<TeacherClassDto> GetClassListByFkId()
        {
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
            if (entity == null) return;
            entity.SelectedTime = teacherClass.SelectedTime = DateTime.Now;
            _unitOfWork.Commit();
            ClassLoginDataCache.ClassId = entity.ClassId;
            ClassLoginDataCache.CourseId = entity.CourseId;
            ClassLoginDataCache.GradeId = entity.GradeId;
            ClassLoginDataCache.CoureseName = entity.CourseName;
            ForeignKeyIdCache.CurrentClassRoomId = entity.Id;
        }
    }
}
