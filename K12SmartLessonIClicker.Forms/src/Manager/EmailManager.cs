using System;
using System.Configuration;
using System.IO;
using System.Net.Mail;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.Forms.Manager
{
    /// <summary>
    /// 日志上报：日志文件夹中的文件经配置的 SMTP 服务器发到配置的地址；当天的发送次数记在程序目录的文件中
    /// </summary>
    public class EmailManager
    {
        public static EmailManager Instance { get; } = new EmailManager();

        public static string RecordFile { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailrecord.data");

        /// <summary>
        /// 今天已记录的发送次数
        /// </summary>
        public int ReadRecord()
        {
            var record = File.Exists(RecordFile) ? File.ReadAllText(RecordFile).Split(' ') : new string[0];
            int count;
            return record.Length == 2 && record[0] == DateTime.Today.ToString("yyyy-MM-dd") && int.TryParse(record[1], out count) ? count : 0;
        }

        public bool SendErrorLog()
        {
            try
            {
                var settings = ConfigurationManager.AppSettings;
                Directory.CreateDirectory(K12Logger.LogFolder);
                using (var message = new MailMessage(settings["MailFrom"], settings["MailTo"], "日志上报 " + UserDataCache.TeacherName, "教师端日志，见附件。"))
                using (var client = new SmtpClient(settings["MailServer"], int.Parse(settings["MailPort"])))
                {
                    foreach (var file in Directory.GetFiles(K12Logger.LogFolder))
                    {
                        message.Attachments.Add(new Attachment(new MemoryStream(File.ReadAllBytes(file)), Path.GetFileName(file)));
                    }
                    client.Send(message);
                }
                File.WriteAllText(RecordFile, DateTime.Today.ToString("yyyy-MM-dd") + " " + (ReadRecord() + 1));
                return true;
            }
            catch (Exception ex)
            {
                K12Logger.Instance().WriteErrorLog(typeof(EmailManager), ex);
                return false;
            }
        }
    }
}
