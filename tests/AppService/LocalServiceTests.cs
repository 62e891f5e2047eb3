/*
 * Tests the services that work on the local database alone, with no platform involved.
 * ExerciseFile writes an exercise as JSON to a temp file, and StoredExercise adds a committed
 * package row that may point at such a file; both are internal so the form tests reuse them. The
 * usual flow is to store a package, parse its file into CloudExerciseQuestionJson, map it onto the
 * resource with ToLibraryPackage, then hand the result to a service. Random grade and class ids
 * and a unique teacher name keep each test's rows apart from rows left by other tests.
 */
using System;
using System.IO;
using System.Linq;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.ClassHome.Dto;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Forms.ExtendMethod;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Strings.Base.DataCloud;
using Xunit;

namespace K12SmartLessonIClicker.Tests.AppService
{
    public class LocalServiceTests
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// Numbers questions 1, 2, 3 and so on across all groups. Odd numbers get Type 0 with
        /// answer "B", even ones Type 2 with answer "1", and each is worth 2. For groups of 3 and
        /// 1, the first group holds 1 to 3, the second holds 4, and the total score is 8.
        /// </summary>
        internal static string ExerciseFile(string title, params (string group, int count)[] groups)
        {
            var number = 0;
            // ++number runs before the Type and Answer parts of the same string are built, so they
            // test the new number. The outer Select is lazy, so numbering happens, in group order,
            // only when string.Join enumerates it at the write.
            var groupJson = groups.Select(g => "{\"Title\":\"" + g.group + "\",\"Questions\":[" + string.Join(",", Enumerable.Range(0, g.count).Select(i =>
                "{\"Number\":" + ++number + ",\"Type\":" + (number % 2 == 0 ? 2 : 0) + ",\"Options\":4,\"Score\":2,\"Answer\":\"" + (number % 2 == 0 ? "1" : "B") + "\",\"Content\":\" \"}")) + "]}");
            // A new GUID per file, so no two calls share a path.
            var path = Path.Combine(Path.GetTempPath(), "k12-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, "{\"Title\":\"" + title + "\",\"Groups\":[" + string.Join(",", groupJson) + "]}");
            return path;
        }

        /// <summary>
        /// Committed at once so the returned package has its Id; LocationPath stays null unless a
        /// file is given.
        /// </summary>
        internal static Tb_LibraryPackage StoredExercise(IUnitOfWork unitOfWork, int gradeId, DateTime createdTime, string path = null)
        {
            var package = unitOfWork.Repository<Tb_LibraryPackage>().Add(new Tb_LibraryPackage { Title = "练习", GradeId = gradeId, CreatedTime = createdTime, LocationPath = path });
            unitOfWork.Commit();
            return package;
        }

        [Fact]
        public void Imported_exercise_reads_back_in_order_and_resync_replaces_it()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var service = new QuestionService(unitOfWork, K12Logger.Instance());
                var path = ExerciseFile("第一单元", ("一、选择题", 3), ("二、判断题", 1));
                var resource = service.GetLibraryPackageByID(StoredExercise(unitOfWork, 1, DateTime.Now, path).Id);
                // The package exists but no questions are stored for it yet, so GetQuestions gives
                // null.
                Assert.Null(service.GetQuestions(resource.Id));

                var json = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(path));
                // AddQuestions stores the groups and questions and returns the package as stored,
                // with its title taken from the file.
                var stored = service.AddQuestions(json.ToLibraryPackage(resource), path);
                Assert.Equal(new[] { "一、选择题", "二、判断题" }, stored.QuestionGroupList.Select(g => g.Title));
                Assert.Equal(new[] { 1, 2, 3 }, stored.QuestionGroupList[0].QuestionList.Select(q => q.Number));
                // Question 2 is the even, Type 2 one, so its answer is "1".
                Assert.Equal("1", stored.QuestionGroupList[0].QuestionList[1].Answer);
                Assert.Equal("第一单元", service.GetLibraryPackageByID(resource.Id).Title);
                // Four questions at 2 points each.
                Assert.Equal(8, stored.Score);

                // Flags the exercise as changed on the cloud, the state a bank pass leaves for an
                // edited exercise.
                unitOfWork.Repository<Tb_LibraryPackage>().First(p => p.Id == resource.Id).CloudModify = 1;
                unitOfWork.Commit();
                var changed = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(ExerciseFile("第一单元（改）", ("一、选择题", 2))));
                // Given a new file with two questions in one group, AsyncQuestions replaces the
                // stored questions and clears the flag.
                var synced = service.AsyncQuestions(changed.ToLibraryPackage(resource), path);
                Assert.Equal(0, synced.CloudModify);
                Assert.Single(synced.QuestionGroupList);
                Assert.Equal(2, service.GetQuestions(resource.Id).QuestionGroupList.Sum(g => g.QuestionList.Count));
                // Also checked in the table: the four earlier questions are gone, not kept beside
                // the new two.
                Assert.Equal(2, unitOfWork.Repository<Tb_Question>().AsQueryable().Count(q => q.PackageId == resource.Id));
            }
        }

        [Fact]
        public void Paging_gives_the_current_grade_newest_first_and_an_empty_page_past_the_end()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                // A random grade id of 1000 or more, so the pages are unlikely to hold rows from
                // other tests.
                var gradeId = Random.Next(1000, int.MaxValue);
                // The paging call takes no grade; it reads this cache.
                ClassLoginDataCache.GradeId = gradeId;
                // Created today, yesterday and the day before, so newest first is the order of
                // ids.
                var ids = Enumerable.Range(0, 3).Select(i => StoredExercise(unitOfWork, gradeId, DateTime.Today.AddDays(-i)).Id).ToList();
                // Newer than all three but in another grade, so it must not appear.
                StoredExercise(unitOfWork, gradeId + 1, DateTime.Today.AddDays(1));
                var service = new LessonResourcesService(unitOfWork, K12Logger.Instance());
                // Pages start at 1. With a page size of 2, page 1 gives ids[0] and ids[1], page 2
                // gives ids[2], and page 3 is empty rather than an error.
                Assert.Equal(ids.Take(2), service.GetExercisesDatasPagingByFKid(1, 2).Select(r => r.Id));
                Assert.Equal(ids.Skip(2), service.GetExercisesDatasPagingByFKid(2, 2).Select(r => r.Id));
                Assert.Empty(service.GetExercisesDatasPagingByFKid(3, 2));
            }
        }

        [Fact]
        public void Delete_removes_the_exercise_and_its_questions()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var path = ExerciseFile("练习", ("一、选择题", 2));
                var questions = new QuestionService(unitOfWork, K12Logger.Instance());
                var resource = questions.GetLibraryPackageByID(StoredExercise(unitOfWork, 1, DateTime.Now, path).Id);
                questions.AddQuestions(JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(path)).ToLibraryPackage(resource), path);

                // Deleting the package must also remove its question groups and questions.
                new LessonResourcesService(unitOfWork, K12Logger.Instance()).DeleteExercisesData(resource);
                Assert.Null(questions.GetLibraryPackageByID(resource.Id));
                Assert.False(unitOfWork.Repository<Tb_Question>().AsQueryable().Any(q => q.PackageId == resource.Id));
                Assert.False(unitOfWork.Repository<Tb_QuestionGroup>().AsQueryable().Any(q => q.PackageId == resource.Id));
            }
        }

        [Fact]
        public void Chosen_class_comes_first_and_becomes_the_current_class()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                // A unique teacher name, since the list is filtered by it; the third row belongs
                // to another teacher and is left out.
                UserDataCache.TeacherName = "教师" + Guid.NewGuid().ToString("N");
                var classes = unitOfWork.Repository<Tb_TeacherClass>();
                classes.Add(new Tb_TeacherClass { TeacherName = UserDataCache.TeacherName, ClassId = 71, GradeId = 7, GradeName = "七年级", CourseId = 1, CourseName = "数学", SelectedTime = DateTime.Now.AddDays(-1) });
                classes.Add(new Tb_TeacherClass { TeacherName = UserDataCache.TeacherName, ClassId = 81, GradeId = 8, GradeName = "八年级", CourseId = 2, CourseName = "物理", SelectedTime = DateTime.Now.AddDays(-2) });
                classes.Add(new Tb_TeacherClass { TeacherName = "别的教师", ClassId = 91, GradeId = 9, CourseId = 1, SelectedTime = DateTime.Now });
                unitOfWork.Commit();
                var service = new ClassHomeService(unitOfWork, K12Logger.Instance());
                var list = service.GetClassListByFkId();
                // Yesterday's class 71 comes before class 81 from two days ago.
                Assert.Equal(new long[] { 71, 81 }, list.OrderByDescending(c => c.SelectedTime).Select(c => c.ClassId));

                // Choosing 81 stamps it with the current time, which makes it the newest. It also
                // loads its class, course and grade into the login caches, with its row Id as the
                // current class room.
                service.UpdateSelectTime(list.Single(c => c.ClassId == 81));
                var first = service.GetClassListByFkId().OrderByDescending(c => c.SelectedTime).First();
                Assert.Equal(81, first.ClassId);
                Assert.Equal((81L, 2, 8, "物理", first.Id), (ClassLoginDataCache.ClassId, ClassLoginDataCache.CourseId, ClassLoginDataCache.GradeId, ClassLoginDataCache.CourseName, ForeignKeyIdCache.CurrentClassRoomId));
            }
        }

        [Fact]
        public void Usage_rows_come_only_for_the_given_package_and_class()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                // A random class id; both rooms share it and grade 7, and differ only in course.
                var classId = Random.Next(1000, int.MaxValue);
                var room = unitOfWork.Repository<Tb_TeacherClass>().Add(new Tb_TeacherClass { TeacherName = "教师", ClassId = classId, GradeId = 7, CourseId = 1 });
                var otherRoom = unitOfWork.Repository<Tb_TeacherClass>().Add(new Tb_TeacherClass { TeacherName = "教师", ClassId = classId, GradeId = 7, CourseId = 2 });
                unitOfWork.Commit();
                // The record is committed first, so its Id exists before the usage row points to
                // it.
                void Record(long roomId, long packageId, int rate)
                {
                    var record = unitOfWork.Repository<Tb_ClassRecord>().Add(new Tb_ClassRecord { FKClassRoomId = roomId, PakcageId = packageId });
                    unitOfWork.Commit();
                    unitOfWork.Repository<Tb_UseQuestion>().Add(new Tb_UseQuestion { FKClassRecordId = record.Id, QuestionId = 5, CorrectRate = rate });
                    unitOfWork.Commit();
                }
                // Only the first two calls match package 500, course 1 and the class; the 501 row
                // and the course 2 room are left out.
                Record(room.Id, 500, 40);
                Record(room.Id, 500, 60);
                Record(room.Id, 501, 70);
                Record(otherRoom.Id, 500, 80);

                // 500, classId, 1 and 7 match the package, class, course and grade of the first
                // room.
                var rows = new ClassRecordService(unitOfWork, K12Logger.Instance()).GetUseQuestionByLibraryId(500, classId, 1, 7);
                // The later record's 60 comes before the earlier 40.
                Assert.Equal(new[] { 60, 40 }, rows.Select(r => r.CorrectRate));
            }
        }
    }
}
