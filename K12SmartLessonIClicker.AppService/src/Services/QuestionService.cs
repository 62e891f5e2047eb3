/*
 * Reads and writes the question groups and questions of a stored exercise package, and posts
 * packages to the cloud. Reads load the package, its groups and all its questions, then nest each
 * question under the group whose Id equals its group key. Writes add or reuse the package row and
 * commit to obtain ids. They then add groups and questions and finish by reading the package back.
 * All three repositories come from the unit of work given to the constructor, and every save goes
 * through its Commit. Several interface members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService.LessonResources.Dto;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;
using K12SmartLessonIClicker.Web.CloudModels;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 习题包的题组与题目
    /// </summary>
    public class QuestionService : IQuestionService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogService _logService;
        private readonly Repository<Tb_LibraryPackage> _packageRepository;
        private readonly Repository<Tb_QuestionGroup> _groupRepository;
        private readonly Repository<Tb_Question> _questionRepository;

        public QuestionService(IUnitOfWork unitOfWork, ILogService logService)
        {
            _unitOfWork = unitOfWork;
            _logService = logService;
            _packageRepository = unitOfWork.Repository<Tb_LibraryPackage>();
            _groupRepository = unitOfWork.Repository<Tb_QuestionGroup>();
            _questionRepository = unitOfWork.Repository<Tb_Question>();
        }

        public LibraryPackageDto GetQuestions(long id)
        {
            var package = _packageRepository.First(p => p.Id == id);
            var groups = _groupRepository.AsQueryable().Where(g => g.PackageId == id).OrderBy(g => g.Id).ToList();
            // Returns null when the package row is missing or has no groups, so a package whose
            // groups were all deleted reads as absent.
            if (package == null || groups.Count == 0) return null;
            // Questions are loaded once for the whole package and split per group in memory. With
            // groups 7 and 9, each group gets only the questions whose FKQusetionGroupId is 7 or 9
            // respectively. A question matching neither group appears in no list.
            var questions = _questionRepository.AsQueryable().Where(q => q.PackageId == id).OrderBy(q => q.Id).ToList();
            var model = ToPackage(package);
            model.QuestionGroupList = groups.Select(g => new QuestionGroupDto
                {
                    Title = g.Title,
                    Score = g.Score,
                    QuestionList = questions.Where(q => q.FKQusetionGroupId == g.Id).Select(q => new QuestionResourceDto
                    {
                        Id = q.Id,
                        Number = q.Number,
                        Type = q.Type,
                        Options = q.Options,
                        Score = q.Score,
                        Answer = q.Answer,
                        Content = q.Content,
                        PackageId = q.PackageId,
                        FKQusetionGroupId = q.FKQusetionGroupId
                    }).ToList()
                }).ToList();
            return model;
        }

        /// <summary>
        /// Copies only package-level fields. QuestionGroupList is not set here.
        /// </summary>
        private static LibraryPackageDto ToPackage(Tb_LibraryPackage package)
        {
            return new LibraryPackageDto
            {
                Id = package.Id,
                CloudId = package.CloudId,
                Title = package.Title,
                IsScore = package.IsScore,
                Score = package.Score,
                CloudKey = package.CloudKey,
                GradeId = package.GradeId,
                SemesterId = package.SemesterId,
                SourceId = package.SourceId,
                LibraryId = package.LibraryId,
                FKClassRoomId = package.FKClassRoomId,
                CloudModify = package.CloudModify
            };
        }

        /// <summary>
        /// Reuses the package row when model.Id matches one. Otherwise it creates a row with the
        /// cloud and classroom keys and the current local time. Title, scoring and path are
        /// overwritten in both cases. Groups and questions are only added, never replaced, so a
        /// resync must clear them first, as AsyncQuestions does.
        /// </summary>
        public LibraryPackageDto AddQuestions(LibraryPackageDto model, string localPath)
        {
            var package = _packageRepository.First(p => p.Id == model.Id);
            if (package == null)
            {
                package = _packageRepository.Add(new Tb_LibraryPackage
                {
                    CloudId = model.CloudId,
                    GradeId = model.GradeId,
                    SemesterId = model.SemesterId,
                    SourceId = model.SourceId,
                    LibraryId = model.LibraryId,
                    FKClassRoomId = model.FKClassRoomId,
                    CreatedTime = DateTime.Now
                });
            }
            package.Title = model.Title;
            package.IsScore = model.IsScore;
            package.Score = model.Score;
            package.LocationPath = localPath;
            // Committed before the groups are added, so package.Id holds the stored key when the
            // groups reference it.
            _unitOfWork.Commit();
            foreach (var group in model.QuestionGroupList)
            {
                var groupEntity = _groupRepository.Add(new Tb_QuestionGroup { PackageId = package.Id, Title = group.Title, Score = group.Score });
                // Each group is committed on its own so that groupEntity.Id is available as its
                // questions' FKQusetionGroupId.
                _unitOfWork.Commit();
                foreach (var question in group.QuestionList)
                {
                    _questionRepository.Add(new Tb_Question
                    {
                        PackageId = package.Id,
                        FKQusetionGroupId = groupEntity.Id,
                        Number = question.Number,
                        Type = question.Type,
                        Options = question.Options,
                        Score = question.Score,
                        Answer = question.Answer,
                        Content = question.Content
                    });
                }
            }
            // Questions are saved in one final commit. The result is reread through GetQuestions,
            // so it carries the stored Ids. It is null when the model had no groups.
            _unitOfWork.Commit();
            return GetQuestions(package.Id);
        }

        /// <summary>
        /// Deletes the existing groups and questions, resets CloudModify to 0 and commits, then
        /// re-adds everything from the model. If no package matches model.Id, AddQuestions creates
        /// it.
        /// </summary>
        public LibraryPackageDto AsyncQuestions(LibraryPackageDto model, string localPath)
        {
            _unitOfWork.DeleteQuestions(model.Id);
            var package = _packageRepository.First(p => p.Id == model.Id);
            if (package != null)
            {
                package.CloudModify = 0;
            }
            _unitOfWork.Commit();
            return AddQuestions(model, localPath);
        }

        public ExerciserResourceDto GetLibraryPackageByID(long id)
        {
            // Returns null when no package has this id.
            return _packageRepository.First(p => p.Id == id)?.ToResource();
        }

        public LibraryPackageDto GetExerciseInCludeQuestion(long id, long[] ids = null)
        {
            var package = GetQuestions(id);
            // A null or empty ids array keeps every question. Otherwise each group keeps only the
            // listed Ids; ids {3, 5} leave just questions 3 and 5. Groups left empty are kept.
            if (package != null && ids != null && ids.Length > 0)
            {
                package.QuestionGroupList.ForEach(g => g.QuestionList = g.QuestionList.Where(q => ids.Contains(q.Id)).ToList());
            }
            return package;
        }

        public Task<long> AddClassExercise(LibraryPackageDto model)
        {
            throw new NotSupportedException();
        }

        public void UpdateExerciseQuestionAnswer(List<QuestionResourceDto> questions, long exerciseId, int isOpen = 0)
        {
            throw new NotSupportedException();
        }

        public LibraryPackageDto GetQuestions(string localPath)
        {
            throw new NotSupportedException();
        }

        public LibraryPackageDto GetQuestions(long id, QuestionView[] questionView)
        {
            throw new NotSupportedException();
        }

        public LibraryPackageDto GetCloudQuestions(long ReportId)
        {
            throw new NotSupportedException();
        }

        public ExerciserResourceDto GetLibraryPackageByCloudID(long cloudID)
        {
            throw new NotSupportedException();
        }

        public void PostHistoryUnPostExercise()
        {
            // Uploads each package whose CloudId is still 0, one at a time, blocking on each post.
            // The new cloud id is committed per package, so earlier successes stay saved if a
            // later one fails.
            foreach (var package in _packageRepository.AsQueryable().Where(p => p.CloudId == 0).ToList())
            {
                try
                {
                    package.CloudId = CloudPostNewExercise(GetQuestions(package.Id) ?? ToPackage(package)).GetAwaiter().GetResult();
                    _unitOfWork.Commit();
                }
                catch (Exception ex)
                {
                    // A failed package is logged and skipped. Its CloudId stays 0, so the next
                    // call tries it again.
                    _logService.WriteErrorLog(typeof(QuestionService), ex);
                }
            }
        }

        public async Task<int> CloudPostNewExercise(LibraryPackageDto model)
        {
            // Sends the package keys and, per group, its title with each question's number, type,
            // options, score, answer and content. Local ids are not sent.
            var body = new
            {
                model.Title,
                model.GradeId,
                model.SemesterId,
                model.SourceId,
                model.LibraryId,
                Groups = model.QuestionGroupList.Select(g => new { g.Title, Questions = g.QuestionList.Select(q => new { q.Number, q.Type, q.Options, q.Score, q.Answer, q.Content }) })
            };
            // ConfigureAwait(false) lets the continuation run off the caller's context, which
            // matters because PostHistoryUnPostExercise blocks on this task with GetResult.
            var posted = await CloudClient.SendAsync<CloudExerciseModel>(HttpMethod.Post, "api/exercises", body).ConfigureAwait(false);
            return posted.CloudId;
        }
    }
}
