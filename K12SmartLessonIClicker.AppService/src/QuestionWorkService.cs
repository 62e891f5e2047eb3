/*
 * Saves the results of a finished in-class question work. It writes one class record for the
 * current classroom and package, one usage row per question carrying a correct rate, and one
 * result row per committed student per question. Nothing is written when a record already exists
 * for that classroom and package, or when no student committed. Commits happen in stages so that
 * generated Ids can serve as foreign keys for the child rows. The current classroom comes from the
 * shared ForeignKeyIdCache.CurrentClassRoomId.
 */
using System;
using System.Linq;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.AppService
{
    public class QuestionWorkService : IQuestionWorkService
    {       
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogService _logService;
        private readonly Repository<Tb_ClassRecord> _recordRepository;
        private readonly Repository<Tb_UseQuestion> _useRepository;
        private readonly Repository<Tb_QuestionResult> _resultRepository;
        private readonly Repository<Tb_LibraryPackage> _packageRepository;
        /// <summary>
        /// All repositories come from the same unit of work, so each Commit flushes pending adds
        /// from every one of them.
        /// </summary>
        public QuestionWorkService(IUnitOfWork unitOfWork,ILogService logService)
        {
            _unitOfWork = unitOfWork;
            _logService = logService;
            _packageRepository = unitOfWork.Repository<Tb_LibraryPackage>();
            _recordRepository = unitOfWork.Repository<Tb_ClassRecord>();
            _useRepository = unitOfWork.Repository<Tb_UseQuestion>();
            _resultRepository = unitOfWork.Repository<Tb_QuestionResult>();
        }

        /// <summary>
        /// Returns the new record Id. It returns 0 when saving is skipped and also when it fails,
        /// so a caller cannot tell those two cases apart from the result.
        /// </summary>
        public long SaveQuestionWorkData(QuestionWorkView data, long packageId,string packageName)
        {
            try
            {
                // A record that already exists for this classroom and package means the work was
                // saved earlier, so a repeated call writes nothing and returns 0.
                var record = _recordRepository.First(p => p.FKClassRoomId == ForeignKeyIdCache.CurrentClassRoomId && p.PakcageId == packageId);
                if (record == null && data.Students.Count(o => o.IsCommit==1) > 0)//学生提交记录大于0，并且第一次保存
                {
                    var entity = _packageRepository.AsQueryable().FirstOrDefault(o => o.Id == packageId);
                    record = new Tb_ClassRecord()
                    {
                        WorkName = data.WorkName,
                        Hash = Guid.NewGuid().ToString().Replace("-", ""),
                        PackageName = packageName,
                        TotalCorrectRate = data.CorrectRate,
                        ScoreMode = entity.IsScore,
                        PakcageId = packageId,
                        AvgScore = data.AvgScore,
                        IsValid = 1,
                        FKClassRoomId = ForeignKeyIdCache.CurrentClassRoomId
                    };
                    record = _recordRepository.Add(record);//一次作业记录保存
                    // The record is committed before the loop because record.Id becomes the
                    // foreign key of every usage row and result row.
                    _unitOfWork.Commit();

                    // Questions and each student's Results are both read by the same index i,
                    // which assumes they share one question order and hold at least QuestionCount
                    // entries.
                    for (int i = 0; i < data.QuestionCount; i++)
                    {
                        var question = data.Questions[i];
                        var committed = data.Students.Where(o => o.IsCommit == 1);
                        var count = committed.Count();
                        var correctCount = committed.Sum(p => p.Results[i].IsCorrect == 1 ? 1 : 0);
                        var rate = 0; //百分比数值
                        // A scored question takes its rate from CalculateScoreRate. Otherwise the
                        // rate is the rounded percentage of committed students answering
                        // correctly: 7 correct out of 9 gives 700/9 = 77.8, which becomes 78.
                        if (question.Score > 0) //按分数计算
                        {
                            rate = CalculateScoreRate(question, committed.ToArray());
                        }
                        else if (count == 0 || correctCount == 0) { rate = 0; }
                        else { rate = Convert.ToInt32(Math.Round((float)(correctCount * 100) / count, 0))  ; }
                        var useQ = new Tb_UseQuestion()
                        {
                            QuestionId = question.QuestionId,
                            QuestionAnswer = question.Answer,
                            TakeTime = data.WorkTime,                           
                            FKClassRecordId = record.Id, //一次作业记录
                            CorrectRate = rate
                        };
                        useQ = _useRepository.Add(useQ);//一次作业记录下面的每一题记录保存
                        // Each usage row is committed on its own so that useQ.Id exists before the
                        // result rows that reference it are added.
                        _unitOfWork.Commit();
                        // Only committed students get result rows; the others are left out
                        // entirely.
                        foreach (var item in committed)
                        {
                            var result = item.Results[i];
                            var resultView = new Tb_QuestionResult()
                            {
                                StudentId = item.StudentId,
                                Result = result.Result,
                                Judge = result.IsCorrect,
                                FKUseQuestionId = useQ.Id, //一次作业记录下面的每一题记录
                                FKClassRecordId = record.Id //一次作业记录
                            };
                            _resultRepository.Add(resultView);//每个学生的一次作业记录下面的每一题记录保存
                        }
                    }
                    // The result rows for each question are flushed by the next question's commit,
                    // and this final commit flushes those for the last question.
                    _unitOfWork.Commit();
                    _logService.WriteInformationLog(typeof(QuestionWorkService), "student answer record save to DB  Sucess");
                    return record.Id;
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Any exception is logged and 0 is returned. Rows committed before the failure
                // stay in the database.
                _logService.WriteErrorLog(typeof(QuestionWorkService), ex);
                return 0;
            }
        }
        /// <summary>
        /// 按分数计算的正确率：已提交学生在该题的得分之和占满分之和的百分比
        /// </summary>
        public int CalculateScoreRate(QuestionView questionView, StudentView[] stuView)
        {
            // The rate is the committed students' earned score for this question divided by full
            // score times committed count, times 100. For a 5-point question where three students
            // score 5, 3 and 0, that is 800/15 = 53.3, which becomes 53. No commits, or a
            // non-positive full score, gives 0.
            var commitCount = stuView.Where(o => o.IsCommit == 1).Count();
            if (commitCount == 0 || questionView.Score <= 0) { return 0; }
            // Each student's result is matched by QuestionId here, not by position as in the save
            // loop.
            var earned = stuView.Where(o => o.IsCommit == 1).Sum(o => o.Results.First(r => r.QuestionId == questionView.QuestionId).Score);
            return Convert.ToInt32(Math.Round(earned * 100 / (questionView.Score * commitCount), 0));
        }

    }
}
