/*
 * Reads and uploads locally saved class work. UploadClassWork loads a record, its class row, its
 * per-question rows and all student results, then nests the results under their question in one
 * JSON body and posts it. The record is marked uploaded only after the cloud accepts it.
 * GetUnUploadClassRecordList lists the records of one local class that still have IsUpload 0.
 * GetUseQuestionByLibraryId joins question rows to a package's records across every local class
 * row that matches a cloud class, course and grade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService.ClassRecord.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;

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
        /// 上传作业记录及其题目和作答，成功返回空串，失败返回错误信息
        /// </summary>
        Task<string> UploadClassWork(long classRecordId);

        /// <summary>
        /// 习题包在该班级（班级、课程、年级）的题目使用记录，新的在前
        /// </summary>
        List<UseQuestionDto> GetUseQuestionByLibraryId(long libraryId, long classId, int courseId, int gradeId);
    }

    public class ClassRecordService : IClassRecordService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogService _logService;

        public ClassRecordService(IUnitOfWork unitOfWork, ILogService logService)
        {
            _unitOfWork = unitOfWork;
            _logService = logService;
        }

        public async Task<string> UploadClassWork(long classRecordId)
        {
            try
            {
                // If no record has this Id, record is null and the next line throws
                // NullReferenceException. Its message is what gets returned.
                var record = _unitOfWork.Repository<Tb_ClassRecord>().First(r => r.Id == classRecordId);
                // If no class row matches, ClassId and CourseId are sent as null.
                var room = _unitOfWork.Repository<Tb_TeacherClass>().First(c => c.Id == record.FKClassRoomId);
                // Ordering by Id sends the questions in the order their rows were saved.
                var uses = _unitOfWork.Repository<Tb_UseQuestion>().AsQueryable().Where(u => u.FKClassRecordId == classRecordId).OrderBy(u => u.Id).ToList();
                // All results of the record are loaded in one query and grouped in memory below,
                // instead of one query per question.
                var results = _unitOfWork.Repository<Tb_QuestionResult>().AsQueryable().Where(r => r.FKClassRecordId == classRecordId).ToList();
                // The anonymous members become JSON property names as written, e.g. PakcageId,
                // ClassId and Questions[].Results[].Judge.
                var body = new
                {
                    record.Hash,
                    record.WorkName,
                    record.PackageName,
                    record.PakcageId,
                    record.ScoreMode,
                    record.TotalCorrectRate,
                    record.AvgScore,
                    room?.ClassId,
                    room?.CourseId,
                    Questions = uses.Select(u => new
                    {
                        u.QuestionId,
                        u.QuestionAnswer,
                        u.CorrectRate,
                        u.TakeTime,
                        Results = results.Where(r => r.FKUseQuestionId == u.Id).Select(r => new { r.StudentId, r.Result, r.Judge })
                    })
                };
                // A non-success status throws inside CloudClient. IsUpload then stays 0 and the
                // record remains in the unuploaded list.
                await CloudClient.SendAsync<object>(HttpMethod.Post, "api/classrecords", body);
                record.IsUpload = 1;
                // If this save throws after a successful post, the record still reads as
                // unuploaded locally.
                _unitOfWork.Commit();
                return string.Empty;
            }
            catch (Exception ex)
            {
                _logService.WriteErrorLog(typeof(ClassRecordService), ex);
                return ex.Message;
            }
        }

        public List<ClassRecordDto> GetUnUploadClassRecordList(int classRoomId)
        {
            // classRoomId is the local Tb_TeacherClass.Id.
            return _unitOfWork.Repository<Tb_ClassRecord>().AsQueryable()
                .Where(r => r.FKClassRoomId == classRoomId && r.IsUpload == 0)
                .Select(r => new ClassRecordDto { ClassRecordId = r.Id }).ToList();
        }

        public List<UseQuestionDto> GetUseQuestionByLibraryId(long libraryId, long classId, int courseId, int gradeId)
        {
            // This is only a query here. It becomes a subquery of the record filter, so the whole
            // method runs as one SQL statement at the final ToList.
            var classRooms = _unitOfWork.Repository<Tb_TeacherClass>().AsQueryable()
                .Where(c => c.ClassId == classId && c.CourseId == courseId && c.GradeId == gradeId).Select(c => c.Id);
            // A record matches when its package is libraryId and its class row is any row with
            // that class, course and grade, including rows of other teachers.
            var records = _unitOfWork.Repository<Tb_ClassRecord>().AsQueryable()
                .Where(r => r.PakcageId == libraryId && classRooms.Contains(r.FKClassRoomId));
            // Sorted newest first by use-question Id. A question used in several records appears
            // once per use.
            return (from use in _unitOfWork.Repository<Tb_UseQuestion>().AsQueryable()
                    join record in records on use.FKClassRecordId equals record.Id
                    orderby use.Id descending
                    select new UseQuestionDto { ClassRecordId = record.Id, QuestionId = use.QuestionId, CorrectRate = use.CorrectRate }).ToList();
        }
    }
}
