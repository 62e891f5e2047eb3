using System.Collections.Generic;
using System.Linq;
using K12SmartLessonIClicker.AppService.ClassRecord.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 课堂作业记录
    /// </summary>
    public interface IClassRecordService
    {
        /// <summary>
        /// 班级中尚未上传的作业记录
        /// </summary>
        List<ClassRecordDto> GetUnUploadClassRecordList(int classRoomId);

        /// <summary>
        /// 习题包在该班级（班级、课程、年级）的题目使用记录，新的在前
        /// </summary>
        List<UseQuestionDto> GetUseQuestionByLibraryId(long libraryId, long classId, int courseId, int gradeId);
    }

    public class ClassRecordService : IClassRecordService
    {
        private readonly IUnitOfWork _unitOfWork;

        public ClassRecordService(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public List<ClassRecordDto> GetUnUploadClassRecordList(int classRoomId)
        {
            return _unitOfWork.Repository<Tb_ClassRecord>().AsQueryable()
                .Where(r => r.FKClassRoomId == classRoomId && r.IsUpload == 0)
                .Select(r => new ClassRecordDto { ClassRecordId = r.Id }).ToList();
        }

        public List<UseQuestionDto> GetUseQuestionByLibraryId(long libraryId, long classId, int courseId, int gradeId)
        {
            var classRooms = _unitOfWork.Repository<Tb_TeacherClass>().AsQueryable()
                .Where(c => c.ClassId == classId && c.CourseId == courseId && c.GradeId == gradeId).Select(c => c.Id);
            var records = _unitOfWork.Repository<Tb_ClassRecord>().AsQueryable()
                .Where(r => r.PakcageId == libraryId && classRooms.Contains(r.FKClassRoomId));
            return (from use in _unitOfWork.Repository<Tb_UseQuestion>().AsQueryable()
                    join record in records on use.FKClassRecordId equals record.Id
                    orderby use.Id descending
                    select new UseQuestionDto { ClassRecordId = record.Id, QuestionId = use.QuestionId, CorrectRate = use.CorrectRate }).ToList();
        }
    }
}
