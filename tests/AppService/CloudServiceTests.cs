/*
 * Exercises the app services end to end against a live cloud platform. Each test calls a service,
 * then checks both the local database through a UnitOfWork and the platform's own data through
 * Send, which calls the platform's REST paths directly. WithPlatformStopped points the shared
 * CloudClient at another address, where every call is expected to fail, so failure paths can be
 * tested while the platform keeps running. The tests rely on the data the platform serves, such as
 * classes 701 and 802 and 25 exercises for grade 7. They also rely on static state every test
 * shares: UserDataCache.TeacherName, ForeignKeyIdCache.CurrentClassRoomId and CloudClient.Address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.Common.Base;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace K12SmartLessonIClicker.Tests.AppService
{
    /// <summary>
    /// 经由运行中的云端平台替身（test.sh 在 127.0.0.1:5081 启动）
    /// </summary>
    public class CloudServiceTests
    {
        private static readonly ILogService Log = K12Logger.Instance();

        /// <summary>
        /// Goes to the platform without any service in between, so a test can change cloud data
        /// (PUT, DELETE) or read what the platform kept; body stays null for GET and DELETE.
        /// </summary>
        private static Task<T> Send<T>(HttpMethod method, string path, object body = null) => CloudClient.SendAsync<T>(method, path, body);

        private static async Task WithPlatformStopped(Func<Task> action)
        {
            // The old address is put back in finally, so a failing assertion inside action still
            // leaves later tests pointed at the platform.
            var address = CloudClient.Address;
            CloudClient.Address = "http://127.0.0.1:9/";
            try { await action(); } finally { CloudClient.Address = address; }
        }

        [Fact]
        public async Task Classes_come_down_and_a_refresh_keeps_the_chosen_time()
        {
            // The class list is filtered by this teacher name, and the platform returns three rows
            // for it.
            UserDataCache.TeacherName = "张老师";
            using (var unitOfWork = new UnitOfWork())
            {
                var service = new ClassHomeService(unitOfWork, Log);
                await service.RequestCloudTeacherInformation();
                var classes = service.GetClassListByFkId();
                // ClassId 701 appears twice, so the list is not collapsed by ClassId.
                Assert.Equal(new long[] { 701, 701, 802 }, classes.Select(c => c.ClassId).OrderBy(i => i));
                var chosen = classes.Single(c => c.ClassId == 802);
                // Stamps class 802 as chosen now; the second refresh below must keep that stamp
                // instead of overwriting it from cloud data.
                service.UpdateSelectTime(chosen);

                await service.RequestCloudTeacherInformation();
                var again = service.GetClassListByFkId();
                Assert.Equal(3, again.Count);
                // Compared in the sortable "s" format, which keeps whole seconds only, so
                // fractions of a second do not count.
                Assert.Equal(chosen.SelectedTime.ToString("s"), again.Single(c => c.Id == chosen.Id).SelectedTime.ToString("s"));
                // 802 is the 八年级 class, so after the refresh the newest SelectedTime still belongs
                // to it.
                Assert.Equal("八年级", again.OrderByDescending(c => c.SelectedTime).First().GradeName);
            }
        }

        [Fact]
        public async Task A_bank_pass_stores_every_exercise_and_flags_a_changed_one()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var service = new LessonResourcesService(unitOfWork, Log);
                var lastIds = new List<int>();
                var lastId = 0;
                // Pages through the bank from lastId 0 until the service hands back -1. With 25
                // exercises and 20 per page, the first page yields a positive LastId and the
                // second yields -1, hence two entries in lastIds.
                while (lastId != -1)
                {
                    // The stored rows checked below have grade 7, semester 1 and library 2, the
                    // values passed here; the last argument is the page size.
                    var page = await service.GetCloudExerciseBasicData(7, 1, 3, 2, lastId, 20);
                    lastIds.Add(lastId = page.LastId);
                }
                Assert.Equal(2, lastIds.Count);
                Assert.Equal(-1, lastIds.Last());
                var stored = unitOfWork.Repository<Tb_LibraryPackage>().AsQueryable().Where(p => p.GradeId == 7 && p.SemesterId == 1 && p.LibraryId == 2 && p.CloudId > 0).ToList();
                Assert.Equal(25, stored.Count);
                // Each stored exercise must also have its file written at LocationPath.
                Assert.All(stored, p => Assert.True(File.Exists(p.LocationPath)));

                var changed = stored.First();
                // Changes the title on the platform only, so the local copy is now out of date.
                await Send<JObject>(HttpMethod.Put, "api/exercises/" + changed.CloudId, new { Title = "改过的练习" });
                // A fresh pass from lastId 0 sees the change. The asserts read objects loaded
                // before this pass, so they pass only if the pass updates those same instances the
                // unit of work holds.
                await service.GetCloudExerciseBasicData(7, 1, 3, 2, 0, 20);
                Assert.Equal(1, changed.CloudModify);
                Assert.Contains("改过的练习", File.ReadAllText(changed.LocationPath));
                // Only the edited exercise gets CloudModify 1; the other 24 stay unflagged.
                Assert.Equal(1, stored.Count(p => p.CloudModify == 1));
            }
        }

        [Fact]
        public async Task A_withdrawn_exercise_loses_its_local_copy()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                var service = new LessonResourcesService(unitOfWork, Log);
                // Grade 8 keeps these exercises apart from the grade 7 pass in the other test.
                var page = await service.GetCloudExerciseBasicData(8, 1, 3, 2, 0, 20);
                var withdrawn = page.ExerciseList.First();
                var package = unitOfWork.Repository<Tb_LibraryPackage>().First(p => p.Id == withdrawn.Id);
                // Withdraws the first exercise on the platform; the second is left in place and
                // must survive.
                await Send<JObject>(HttpMethod.Delete, "api/exercises/" + package.CloudId);

                // Takes no arguments, so it must find the withdrawn exercise by itself and remove
                // both its row and its file.
                service.DeleteByCloudResource();
                // This repository's First gives null when no row matches, so null means the row is
                // gone.
                Assert.Null(unitOfWork.Repository<Tb_LibraryPackage>().First(p => p.Id == withdrawn.Id));
                Assert.False(File.Exists(withdrawn.LocationPath));
                var kept = page.ExerciseList[1].Id;
                Assert.NotNull(unitOfWork.Repository<Tb_LibraryPackage>().First(p => p.Id == kept));
            }
        }

        [Fact]
        public async Task An_unposted_exercise_is_posted_and_keeps_its_cloud_id()
        {
            using (var unitOfWork = new UnitOfWork())
            {
                // CloudId is left at its default, so the exercise counts as unposted; it is
                // committed so the service can find it.
                var package = unitOfWork.Repository<Tb_LibraryPackage>().Add(new Tb_LibraryPackage { Title = "自建练习", GradeId = 9, SemesterId = 1, SourceId = 3, LibraryId = 2, CreatedTime = DateTime.Now });
                unitOfWork.Commit();
                new QuestionService(unitOfWork, Log).PostHistoryUnPostExercise();
                // The service writes the platform's id onto this same object.
                Assert.True(package.CloudId > 0);
                // The query uses the package's own grade 9, semester 1, source 3 and library 2.
                var bank = await Send<JObject>(HttpMethod.Get, "api/exercises?grade=9&semester=1&source=3&library=2&lastId=0&count=20");
                Assert.Equal("自建练习", (string)bank["ExerciseList"].Single(e => (int)e["CloudId"] == package.CloudId)["Title"]);
            }
        }

        [Fact]
        public async Task An_upload_is_kept_by_the_platform_and_fails_with_a_message_when_it_is_stopped()
        {
            // A random class room, so the un-uploaded list below holds only this test's record.
            ForeignKeyIdCache.CurrentClassRoomId = new Random().Next(1, int.MaxValue);
            using (var unitOfWork = new UnitOfWork())
            {
                var package = unitOfWork.Repository<Tb_LibraryPackage>().Add(new Tb_LibraryPackage { Title = "练习" });
                unitOfWork.Commit();
                // One question, answered "A" by one student who submitted and got it right; saving
                // returns the record id.
                var work = new QuestionWorkView { WorkName = "数学 009", QuestionCount = 1, Questions = { new QuestionView { QuestionId = 1, Answer = "A" } } };
                work.Students.Add(new StudentView { StudentId = 1, IsCommit = 1, Results = { new StudentResultView { QuestionId = 1, Result = "A", IsCorrect = 1 } } });
                var recordId = new QuestionWorkService(unitOfWork, Log).SaveQuestionWorkData(work, package.Id, "练习");
                var service = new ClassRecordService(unitOfWork, Log);
                var classRoom = (int)ForeignKeyIdCache.CurrentClassRoomId;

                // While the platform is unreachable, the upload returns a non-empty message and
                // the record stays in the un-uploaded list.
                await WithPlatformStopped(async () => Assert.NotEmpty(await service.UploadClassWork(recordId)));
                Assert.Single(service.GetUnUploadClassRecordList(classRoom));

                // An empty string means success, after which the record leaves the list.
                Assert.Equal("", await service.UploadClassWork(recordId));
                Assert.Empty(service.GetUnUploadClassRecordList(classRoom));
                // The platform keeps the upload under the record's Hash, which is how it is found
                // in the full list.
                var hash = unitOfWork.Repository<Tb_ClassRecord>().First(r => r.Id == recordId).Hash;
                var kept = (await Send<JArray>(HttpMethod.Get, "api/classrecords")).Single(r => (string)r["Hash"] == hash);
                Assert.Equal("A", (string)kept["Questions"][0]["Results"][0]["Result"]);
            }
        }

        [Fact]
        public async Task Update_check_and_connection_state_follow_the_platform()
        {
            var service = new UpdateService(Log);
            // 0.9 is older than the platform's version, so an update is offered. Passing the
            // platform's own version gives false, so an equal version is not an update.
            Assert.True(service.CheckUpdate("0.9"));
            Assert.False(service.CheckUpdate(service.GetUpdateInfo().data.version));
            Assert.True(GetConnectedStateApiHelper.IsInternetConnected());
            // IsInternetConnected is synchronous, so it is wrapped in Task.Run to fit the
            // Func<Task> that WithPlatformStopped takes.
            await WithPlatformStopped(() => Task.Run(() => Assert.False(GetConnectedStateApiHelper.IsInternetConnected())));
        }
    }
}
