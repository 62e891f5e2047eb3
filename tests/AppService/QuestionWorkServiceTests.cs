/*
 * Checks how SaveQuestionWorkData turns a finished round into rows. It writes one class record for
 * the package and current class room, one usage row per question with its correct rate and time,
 * and one answer row per question for each student who submitted. Saves go through a UnitOfWork
 * and reads through a separate K12DbContext, so the asserts see only what was committed. Each test
 * sets a random ForeignKeyIdCache.CurrentClassRoomId and uses a fresh package, because the service
 * takes the room from that cache.
 */
using System;
using System.IO;
using System.Linq;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using Xunit;

namespace K12SmartLessonIClicker.Tests.AppService
{
    public class QuestionWorkServiceTests
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// IsScore 1, so records saved for this package are in score mode.
        /// </summary>
        private static long NewPackage()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var package = unitOfWork.Repository<Tb_LibraryPackage>().Add(new Tb_LibraryPackage { IsScore = 1 });
                unitOfWork.Commit();
                return package.Id;
            }
        }

        /// <summary>
        /// Question ids run 101, 102 and so on in result order; a correct result is "A" and a wrong
        /// one "B".
        /// </summary>
        private static StudentView Student(long id, int isCommit, params (int isCorrect, float score)[] results) => new StudentView
        {
            StudentId = id,
            IsCommit = isCommit,
            Results = results.Select((r, i) => new StudentResultView { QuestionId = 101 + i, Result = r.isCorrect == 1 ? "A" : "B", IsCorrect = r.isCorrect, Score = r.score }).ToList()
        };

        /// <summary>
        /// Question 101 carries no score and 102 is worth 5, so the first rate counts right answers
        /// and the second counts points.
        /// </summary>
        private static QuestionWorkView Work(params StudentView[] students) => new QuestionWorkView
        {
            WorkName = "数学 001", CorrectRate = 50, AvgScore = 3.5, WorkTime = 90, QuestionCount = 2,
            Questions = { new QuestionView { QuestionId = 101, Answer = "A" }, new QuestionView { QuestionId = 102, Answer = "A", Score = 5 } },
            Students = students.ToList()
        };

        [Fact]
        public void First_save_writes_record_question_rates_and_answers_once()
        {
            ForeignKeyIdCache.CurrentClassRoomId = Random.Next(1, int.MaxValue);
            var packageId = NewPackage();
            // Student 1 gets both right with 5 points on 102, and student 2 gets both wrong with 2
            // points on 102. Student 3 did not submit and counts in neither rate.
            var work = Work(Student(1, 1, (1, 0), (1, 5)), Student(2, 1, (0, 0), (0, 2)), Student(3, 0, (0, 0), (0, 0)));
            long recordId;
            using (var unitOfWork = new UnitOfWork())
            {
                recordId = new QuestionWorkService(unitOfWork, K12Logger.Instance()).SaveQuestionWorkData(work, packageId, "练习一");
            }
            using (var unitOfWork = new UnitOfWork())
            {
                // Saving the same work again for the same package and name returns 0 and adds
                // nothing; the Single below proves there is one record.
                Assert.Equal(0, new QuestionWorkService(unitOfWork, K12Logger.Instance()).SaveQuestionWorkData(work, packageId, "练习一"));
            }

            using (var context = new K12DbContext())
            {
                var record = context.ClassRecords.Single(r => r.PakcageId == packageId);
                Assert.Equal(record.Id, recordId);
                Assert.Equal(1, record.ScoreMode);
                Assert.Equal(ForeignKeyIdCache.CurrentClassRoomId, record.FKClassRoomId);
                // Ordered by QuestionId, so the rows are 101 then 102.
                var questions = context.UseQuestions.Where(q => q.FKClassRecordId == recordId).OrderBy(q => q.QuestionId).ToList();
                // 不计分：2 人中 1 人答对；计分：得 5 + 2 分，满分 2 × 5
                Assert.Equal(new[] { 50, 70 }, questions.Select(q => q.CorrectRate));
                // TakeTime comes from the work's WorkTime of 90.
                Assert.Equal(90, questions[0].TakeTime);
                var answers = context.QuestionResults.Where(r => r.FKClassRecordId == recordId).ToList();
                // Two submitting students times two questions; the student who did not submit gets
                // no answer rows.
                Assert.Equal(4, answers.Count);
                Assert.Equal(new long[] { 1, 2 }, answers.Where(a => a.FKUseQuestionId == questions[1].Id).Select(a => a.StudentId).OrderBy(i => i));
            }
        }

        [Fact]
        public void Work_nobody_submitted_is_not_saved()
        {
            ForeignKeyIdCache.CurrentClassRoomId = Random.Next(1, int.MaxValue);
            var packageId = NewPackage();
            using (var unitOfWork = new UnitOfWork())
            {
                // The only student did not submit, so the service returns 0 and writes no record.
                Assert.Equal(0, new QuestionWorkService(unitOfWork, K12Logger.Instance()).SaveQuestionWorkData(Work(Student(1, 0, (0, 0), (0, 0))), packageId, "练习一"));
            }
            using (var context = new K12DbContext())
            {
                Assert.False(context.ClassRecords.Any(r => r.PakcageId == packageId));
            }
        }

        [Fact]
        public void Failing_save_is_logged_and_gives_zero()
        {
            ForeignKeyIdCache.CurrentClassRoomId = Random.Next(1, int.MaxValue);
            // The log file is named by the day, inside K12Logger.LogFolder.
            var log = Path.Combine(K12Logger.LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // Records the file's length now, so only text this test adds is searched.
            var before = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            using (var unitOfWork = new UnitOfWork())
            {
                // Package id -1 makes the save fail; the service logs the error and returns 0
                // instead of throwing.
                Assert.Equal(0, new QuestionWorkService(unitOfWork, K12Logger.Instance()).SaveQuestionWorkData(Work(Student(1, 1, (1, 0), (1, 5))), -1, "练习一"));
            }
            Assert.Contains("ERROR K12SmartLessonIClicker.AppService.QuestionWorkService", File.ReadAllText(log).Substring(before));
        }
    }
}
