// Stand-in for the base-station device library (the device can't be had here): it says whether a base
// station is plugged in, appends each round it is sent to basestation.log beside the program, and reports
// the outcome of a question round on the hub from another thread, as the device library does.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Easy.MessageHub;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models.EventModel;

namespace K12AdapterLibrary
{
    public static class DataCache
    {
        /// <summary>
        /// Plugged in unless the setting BaseStationConnected is "false".
        /// </summary>
        public static DeviceInfo DeviceInfo { get; } = new DeviceInfo { IsConnect = ConfigurationManager.AppSettings["BaseStationConnected"] != "false" };
    }

    public class DeviceInfo
    {
        public bool IsConnect { get; set; }
    }
}

namespace K12AdapterLibrary.AnswerAdapter
{
    public static class QuestionAdapterConstant
    {
        /// <summary>
        /// Title of the round last sent.
        /// </summary>
        public static string Title { get; set; }
    }
}

namespace K12AdapterLibrary.Models.EventModel
{
    public class DistrubteQuestionResultEventData
    {
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }
}

namespace K12AdapterLibrary.Models
{
    /// <summary>
    /// One command to the base station: cmd 2 sends a round in answer mode, 3 in marking mode, 6 stops the round.
    /// </summary>
    public class SendQuestion
    {
        public int cmd { get; set; }
        public string WorkName { get; set; }
        public string Title { get; set; }
        public Question[] Questions { get; set; }
    }

    /// <summary>
    /// A question of a round: bnum is its group (0 when there is one group), snum its number.
    /// </summary>
    public class Question
    {
        public int bnum { get; set; }
        public int snum { get; set; }
    }

    public class AdapterDeviceSender
    {
        private static readonly object _lock = new object();

        public static string LogFile { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "basestation.log");

        /// <summary>
        /// Starts the command; the outcome of a round (cmd 2 or 3) arrives later as DistrubteQuestionResultEventData.
        /// </summary>
        public void Send(SendQuestion question)
        {
            var questions = question.Questions ?? new Question[0];
            lock (_lock)
            {
                File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} cmd={1} work={2} title={3} questions={4}{5}", DateTime.Now, question.cmd, question.WorkName, question.Title,
                    string.Join(",", questions.Select(q => q.bnum > 0 ? q.bnum + "." + q.snum : q.snum.ToString())), Environment.NewLine));
            }
            if (question.cmd != 2 && question.cmd != 3)
            {
                return;
            }
            QuestionAdapterConstant.Title = question.Title;
            Task.Run(() => MessageHub.Instance.Publish(questions.Length > 0
                ? new DistrubteQuestionResultEventData { IsSuccess = true }
                : new DistrubteQuestionResultEventData { IsSuccess = false, Msg = "本轮没有题目" }));
        }
    }
}
