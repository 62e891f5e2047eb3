/*
 * Drives the lesson forms as a user would. An exercise is stored for a random grade, the send list
 * is opened through a FrmManagerEventDatas message on MessageHub, and the test clicks through to
 * the question stem list and the start of a round. What the base station was sent is read back
 * from AdapterDeviceSender.LogFile, one line per command, and requests to open other forms are
 * collected through Record. DataCache.DeviceInfo.IsConnect, ClassLoginDataCache and
 * QuestionManager are static, so the state each test sets is seen by the forms it opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Easy.MessageHub;
using K12AdapterLibrary;
using K12AdapterLibrary.Models;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.Common;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.EntityFramework.Entities;
using K12SmartLessonIClicker.Forms;
using K12SmartLessonIClicker.Forms.ExtendMethod;
using K12SmartLessonIClicker.Forms.FrmPages;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Forms.Manager.EventDatas;
using K12SmartLessonIClicker.Forms.UControl;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Strings.Base.DataCloud;
using K12SmartLessonIClicker.Tests.AppService;
using Xunit;

namespace K12SmartLessonIClicker.Tests.Forms
{
    public class ExerciseScreenTests : UiTest
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// 经由程序的启动连接（窗体管理器）打开一个只有本地练习文件的新年级的下发答题列表
        /// </summary>
        private static (FrmSendResources list, long exerciseId) OpenSendListWithOneExercise()
        {
            // The home form is built and disposed at once; the test works with the form that the
            // event below opens.
            Program.CreateHome().Dispose();
            // A random grade, so the send list holds only the exercise stored here.
            ClassLoginDataCache.GradeId = Random.Next(1000, int.MaxValue);
            // The course name starts the work name, as in "数学 009".
            ClassLoginDataCache.CourseName = "数学";
            long exerciseId;
            using (var unitOfWork = new UnitOfWork())
            {
                // Three questions in two groups; the package title is "练习", while the file's title
                // is "第二单元".
                exerciseId = LocalServiceTests.StoredExercise(unitOfWork, ClassLoginDataCache.GradeId, DateTime.Now, LocalServiceTests.ExerciseFile("第二单元", ("一、选择题", 2), ("二、判断题", 1))).Id;
            }
            MessageHub.Instance.Publish(new FrmManagerEventDatas { FrmType = FrmTypes.FrmChooseClass, FrmChangeType = FrmChangeTypes.FrmOpen });
            var list = OpenForms<FrmSendResources>().Single();
            // The tiles are filled after the form shows, so the test waits for the first one.
            PumpUntil(() => Tile(list) != null);
            return (list, exerciseId);
        }

        /// <summary>
        /// Null when the list has no tile, which is how the delete is checked.
        /// </summary>
        private static CtrlPersentResource Tile(Control list) => All(list).OfType<CtrlPersentResource>().FirstOrDefault();

        /// <summary>
        /// OnDoubleClick is protected, so it is raised through reflection, as a user's double-click
        /// would raise it.
        /// </summary>
        private static void DoubleClick(Control control) => typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        [Fact]
        public void Send_list_shows_a_stored_exercise_under_its_date_and_delete_removes_it()
        {
            var (list, exerciseId) = OpenSendListWithOneExercise();
            var texts = All(list).Select(c => c.Text).ToList();
            // Today's exercise sits under a header made of "今天", two spaces and the weekday name.
            Assert.Contains("今天  " + DateTimeHelper.GetWeekNameOfDay(DateTime.Now), texts);
            // Before its file is imported, the tile shows the package title, not the file's title.
            Assert.Equal("练习", All(Tile(list)).First().Text);

            ((Button)All(Tile(list)).Single(c => c.Text == "删除")).PerformClick();
            Assert.Null(Tile(list));
            using (var unitOfWork = new UnitOfWork())
            {
                Assert.Null(new QuestionService(unitOfWork, K12Logger.Instance()).GetLibraryPackageByID(exerciseId));
            }
        }

        [Fact]
        public void Start_answering_imports_the_file_sends_a_numbered_round_and_requests_the_student_list()
        {
            var (list, exerciseId) = OpenSendListWithOneExercise();
            // Opening the exercise imports its file, so its three questions are now stored.
            DoubleClick(Tile(list));
            var stemList = OpenForms<FrmDistriQuestionStemList>().Single();
            // Group titles appear as headings in file order, numbering runs on across groups, and
            // the Type 2 answer "1" is shown as √.
            Assert.Equal(new[] { "一、选择题", "1.  单选题    答案：B    未作答过", "2.  判断题    答案：√    未作答过", "二、判断题", "3.  单选题    答案：B    未作答过" },
                All(stemList).OfType<K12SmartLessonIClicker.Forms.UserControls.CtrlDistributeQuestionList>().Single().Controls[0].Controls.Cast<Control>().Select(c => c.Text));
            using (var unitOfWork = new UnitOfWork())
            {
                Assert.Equal(3, unitOfWork.Repository<Tb_Question>().AsQueryable().Count(q => q.PackageId == exerciseId));
            }

            var requests = Record<FrmManagerEventDatas>();
            var start = (Button)All(stemList).Single(c => c.Text == "开始答题");
            // With the base station unplugged, clicking start only shows 未连接基站; comparing the
            // log's line count before and after proves nothing was sent.
            DataCache.DeviceInfo.IsConnect = false;
            AnswerDialogs(DialogResult.OK);
            var sent = File.Exists(AdapterDeviceSender.LogFile) ? File.ReadAllLines(AdapterDeviceSender.LogFile).Length : 0;
            start.PerformClick();
            Assert.Contains("未连接基站", DialogTexts());
            Assert.Equal(sent, File.Exists(AdapterDeviceSender.LogFile) ? File.ReadAllLines(AdapterDeviceSender.LogFile).Length : 0);

            DataCache.DeviceInfo.IsConnect = true;
            start.PerformClick();
            // The round's outcome is published from another thread, so the test pumps until the
            // student list is requested.
            PumpUntil(() => requests.Any(r => r.FrmType == FrmTypes.FrmStudentListAnswer));
            var round = File.ReadAllLines(AdapterDeviceSender.LogFile).Last();
            // The work number is the value kept in sequence.data, padded to three digits, so "9"
            // becomes "009".
            var workNumber = File.ReadAllText(Path.Combine(Application.StartupPath, "sequence.data")).PadLeft(3, '0');
            // cmd 2 is answer mode, and each question is written as group.number, so group one
            // gives 1.1 and 1.2 and group two gives 2.3.
            Assert.Contains("cmd=2 work=" + workNumber + " title=第二单元 questions=1.1,1.2,2.3", round);
            Assert.Equal("数学 " + workNumber, QuestionManager.WorkName);
            Assert.Equal(exerciseId, QuestionManager.CurrentPackage.Id);
            // The stem list is hidden once the round is sent.
            Assert.False(stemList.Visible);
        }

        [Fact]
        public void Answer_grid_shows_a_tick_for_a_judgement_answer_of_1()
        {
            // Both questions sit under a 判断题 title, but ExerciseFile sets types by number:
            // question 1 is Type 0 with "B", and question 2 is Type 2 with "1".
            var package = JsonHelper.JsonToEntity<CloudExerciseQuestionJson>(File.ReadAllText(LocalServiceTests.ExerciseFile("第三单元", ("一、判断题", 2))))
                .ToLibraryPackage(new K12SmartLessonIClicker.AppService.LessonResources.Dto.ExerciserResourceDto());
            var form = new FrmAnswerList(null);
            form.Show();
            Assert.True(form.SetQuestionList(package));
            // The title may not show the moment SetQuestionList returns, so the test pumps until
            // it reads the file's title.
            PumpUntil(() => form.BaseTitle == "第三单元");
            // Answers are the green controls; the judgement answer "1" must read √.
            var answers = All(form).Where(c => c.ForeColor == System.Drawing.Color.Green).Select(c => c.Text).ToList();
            Assert.Equal(new[] { "B", "√" }, answers);
        }

        [Fact]
        public void Tip_form_labels_its_buttons_and_hands_on_to_the_student_list()
        {
            var requests = Record<FrmManagerEventDatas>();
            var tip = new FrmTipMsgForm { WindowState = FormWindowState.Maximized };
            tip.Show();
            // A question with bnum 0 is labelled by its number alone and one with a group as
            // group.number, which gives 1 and 2.3.
            tip.SetTipMsg(0, new[] { new Question { snum = 1 }, new Question { bnum = 2, snum = 3 } }, "A");
            // Only buttons whose text contains a digit are question buttons here.
            Assert.Equal(new[] { "1", "2.3" }, All(tip).OfType<Button>().Select(b => b.Text).Where(t => t.Any(char.IsDigit)));

            // The tip form closes itself, and the test waits up to 10000 for it to be disposed.
            tip.SetAutoClose();
            PumpUntil(() => tip.IsDisposed, 10000);
            // On closing, the tip form asks once for the student list.
            Assert.Equal(FrmTypes.FrmStudentListAnswer, requests.Single().FrmType);
        }
    }
}
