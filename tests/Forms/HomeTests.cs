/*
 * Drives the home window and the menu through the UI test base class. The tests check what the
 * home screen shows, which navigation requests it publishes on the message hub, and what it stores
 * or sends. Most tests call ChoosePhysics first so the physics class is the latest selection. They
 * then call ShowHome, which pumps messages until the header text is filled. Requests are collected
 * with Record, and where recording starts decides whether startup requests are counted. The
 * log-report test runs a small SMTP receiver, Serve, on a background thread, and Serve collects
 * each message body into a list shared with the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Easy.MessageHub;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.AppService.QuestionWork.Dto;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Forms;
using K12SmartLessonIClicker.Forms.FrmPages;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Strings;
using Xunit;

namespace K12SmartLessonIClicker.Tests.Forms
{
    public class HomeTests : UiTest
    {
        private static readonly ILogService Log = K12Logger.Instance();

        /// <summary>
        /// 让「张老师」的七年级物理成为最近选择的班级
        /// </summary>
        private static void ChoosePhysics()
        {
            // The teacher name is set before any service call because the cloud request and the
            // class list below are made for this teacher.
            UserDataCache.TeacherName = "张老师";
            using (var unitOfWork = new UnitOfWork())
            {
                var service = new ClassHomeService(unitOfWork, Log);
                var refresh = service.RequestCloudTeacherInformation();
                // The cloud request runs asynchronously, so messages are pumped until it completes
                // and only then is the class list read.
                PumpUntil(() => refresh.IsCompleted);
                // Single throws unless exactly one class has this course name, so the fixture data
                // must hold one physics class. Updating its select time makes it the class the
                // home window opens with.
                service.UpdateSelectTime(service.GetClassListByFkId().Single(c => c.CourseName == "物理"));
            }
        }

        private static FrmHome ShowHome()
        {
            var home = Program.CreateHome();
            home.Show();
            // The wait ends once the header holds non-whitespace text, and the tests then read it
            // directly.
            PumpUntil(() => !string.IsNullOrEmpty(home.BaseTeacherInfo.Trim()));
            return home;
        }

        [Fact]
        public void Start_opens_home_with_the_platforms_classes_and_the_chosen_one_in_the_header()
        {
            ChoosePhysics();
            // Recording starts before the window is shown, so requests published during startup,
            // including the update request, are captured.
            var requests = Record<FrmManagerEventDatas>();
            var home = ShowHome();
            Assert.Equal("张老师  七年级物理", home.BaseTeacherInfo);
            Assert.Equal(2, ClassLoginDataCache.CourseId);
            Assert.False(ClassLoginDataCache.IsOfflineLogin);
            Assert.Contains(requests, r => r.FrmType == FrmTypes.FrmUpdate);

            // A separate unit of work fetches the grade 7 math class, and Single requires that
            // class to be unique.
            var math = new ClassHomeService(new UnitOfWork(), Log).GetClassListByFkId().Single(c => c.CourseName == "数学" && c.GradeId == 7);
            // The assertions follow without pumping, so the home must update its header and the
            // cached course id while handling this publish.
            MessageHub.Instance.Publish(new ChangeClassEventData { PersonChangeType = PersonChangeTypes.Course, TeacherClassData = math });
            Assert.Equal("张老师  七年级数学", home.BaseTeacherInfo);
            Assert.Equal(1, ClassLoginDataCache.CourseId);
        }

        [Fact]
        public void A_teacher_with_no_class_gets_the_no_class_dialog()
        {
            // This teacher has no classes, so ChoosePhysics is skipped and the home is built
            // directly with its four services instead of through Program.CreateHome.
            UserDataCache.TeacherName = "没有班级的老师";
            var unitOfWork = new UnitOfWork();
            var home = new FrmHome(new ClassHomeService(unitOfWork, Log), new LessonResourcesService(unitOfWork, Log), new ClassRecordService(unitOfWork, Log), new UpdateService(Log));
            home.Show();
            // The base class timer records the dialog text while the dialog is open, so the test
            // waits on the recorded texts rather than on an open form.
            PumpUntil(() => DialogTexts().Contains("当前无任何授课班级"));
        }

        [Fact]
        public void Home_buttons_publish_their_request_or_show_the_no_class_dialog()
        {
            ChoosePhysics();
            var home = ShowHome();
            // Recording starts after ShowHome, so only the three button requests are counted and
            // the startup requests are left out.
            var requests = Record<FrmManagerEventDatas>();
            foreach (var name in new[] { "dskbtn_SendQuestion", "dskbtn_DownLoad", "dskbtn_Analyze" })
            {
                ((Button)home.Controls.Find(name, true).Single()).PerformClick();
            }
            // The expected types follow the click order, and each click publishes one request.
            Assert.Equal(new[] { FrmTypes.FrmChooseClass, FrmTypes.FrmDownLoadResources, FrmTypes.FrmClassRecord }, requests.Select(r => r.FrmType).ToArray());
            Assert.All(requests, r => Assert.Equal(FrmChangeTypes.FrmOpen, r.FrmChangeType));
            PumpUntil(() => OpenForms<FrmSendResources>().Any());

            // A course id of -1 makes the analyze button show the no-class dialog instead of
            // publishing a request.
            ClassLoginDataCache.CourseId = -1;
            // BeginInvoke queues the click so it runs during PumpUntil's message pumping. The base
            // class timer then records and answers the dialog it opens while this thread keeps
            // pumping.
            home.BeginInvoke(new Action(() => ((Button)home.Controls.Find("dskbtn_Analyze", true).Single()).PerformClick()));
            PumpUntil(() => DialogTexts().Contains("当前无任何授课班级"));
            // The count is still three because the refused click published nothing.
            Assert.Equal(3, requests.Count);
        }

        [Fact]
        public void Closing_home_uploads_the_class_records_not_uploaded_yet()
        {
            ChoosePhysics();
            var home = ShowHome();
            long recordId;
            using (var unitOfWork = new UnitOfWork())
            {
                // Commit gives the package its Id, which SaveQuestionWorkData needs below.
                var package = unitOfWork.Repository<Tb_LibraryPackage>().Add(new Tb_LibraryPackage { Title = "练习" });
                unitOfWork.Commit();
                // The work has one question with answer A, and one student who committed and
                // answered A correctly.
                var work = new QuestionWorkView { WorkName = "物理 001", QuestionCount = 1, Questions = { new QuestionView { QuestionId = 1, Answer = "A" } } };
                work.Students.Add(new StudentView { StudentId = 1, IsCommit = 1, Results = { new StudentResultView { QuestionId = 1, Result = "A", IsCorrect = 1 } } });
                // The returned id identifies the class record that is checked after closing.
                recordId = new QuestionWorkService(unitOfWork, Log).SaveQuestionWorkData(work, package.Id, "练习");
            }
            // The upload happens while the home closes, so the test waits for disposal before
            // reading the record.
            Click(All(home).OfType<Button>().Single(b => b.Text == "×"));
            PumpUntil(() => home.IsDisposed);
            using (var unitOfWork = new UnitOfWork())
            {
                // A fresh unit of work reads the stored record, and an IsUpload value of 1 marks
                // it as uploaded.
                Assert.Equal(1, unitOfWork.Repository<Tb_ClassRecord>().First(r => r.Id == recordId).IsUpload);
            }
        }

        [Fact]
        public void Log_report_reaches_the_mail_server_and_a_fourth_send_of_the_day_is_refused()
        {
            // Deleting the record file resets the per-day send count to zero, so the fourth click
            // is the one refused.
            File.Delete(EmailManager.RecordFile);
            var mails = new List<string>();
            var listener = new TcpListener(IPAddress.Loopback, 2526);
            listener.Start();
            // The server thread is a background thread, so it cannot keep the test process alive.
            // It ends when Stop makes AcceptTcpClient throw.
            new Thread(() => Serve(listener, mails)) { IsBackground = true }.Start();
            try
            {
                // Every dialog that opens during the report clicks is answered with OK.
                AnswerDialogs(DialogResult.OK);
                var menu = new FrmMenu();
                menu.Show();
                var report = All(menu).Single(c => c.Text == "日志上报");
                for (var i = 0; i < 4; i++)
                {
                    Click(report);
                }
                // Three of the four clicks reach the server, and the record file reads back 3
                // sends.
                Assert.Equal(3, mails.Count);
                Assert.Contains("support@127.0.0.1", mails[0]);
                Assert.Equal(3, EmailManager.Instance.ReadRecord());
            }
            finally
            {
                // Stopping in finally frees the port even if an assertion fails, and it also ends
                // the Serve thread.
                listener.Stop();
            }
        }

        [Fact]
        public void Exit_publishes_the_exit_before_the_login_request()
        {
            // Recording type object receives every message published on the hub, so the two
            // messages can be checked in order.
            var messages = Record<object>();
            AnswerDialogs(DialogResult.OK);
            var menu = new FrmMenu();
            menu.Show();
            Click(All(menu).Single(c => c.Text == "退出账号"));
            // The exit change must come first and the login request second.
            Assert.Equal(PersonChangeTypes.Exit, Assert.IsType<ChangeClassEventData>(messages[0]).PersonChangeType);
            Assert.Equal(FrmTypes.FrmLogin, Assert.IsType<FrmManagerEventDatas>(messages[1]).FrmType);
        }

        /// <summary>
        /// 最小的 SMTP 接收方：每封信的 DATA 记入 mails
        /// </summary>
        private static void Serve(TcpListener listener, List<string> mails)
        {
            // The loop runs until the listener is stopped. At that point AcceptTcpClient throws a
            // SocketException, which is caught so the thread ends quietly.
            try
            {
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var reader = new StreamReader(stream))
                    using (var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        // The SMTP greeting must be sent before the client sends any command.
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // After the 354 reply, the body is read up to a line holding only a
                            // dot, or to the end of the stream. The lines are joined with
                            // newlines, leaving out the terminator.
                            if (line.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                var data = new List<string>();
                                while ((line = reader.ReadLine()) != "." && line != null) data.Add(line);
                                // The lock is needed because the test thread reads the same list.
                                lock (mails) mails.Add(string.Join("\n", data));
                                writer.WriteLine("250 kept");
                            }
                            else if (line.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                // Break leaves the command loop, the using blocks close this
                                // connection, and the outer loop waits for the next connection.
                                break;
                            }
                            else
                            {
                                // Every other command, such as HELO or MAIL FROM, gets a 250 reply
                                // so the client goes on.
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
        }
    }
}
