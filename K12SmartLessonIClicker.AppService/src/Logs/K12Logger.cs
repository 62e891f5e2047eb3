/*
 * Appends one text line per entry: timestamp, level, the full name of the given type, and the
 * message or the full exception text. The shared instance serializes writes with a lock and
 * creates the folder when needed.
 */
using System;
using System.IO;

namespace K12SmartLessonIClicker.Strings
{
    public interface ILogService
    {
        void WriteInformationLog(Type type, string message);
        void WriteErrorLog(Type type, Exception ex);
    }

    /// <summary>
    /// 日志写入程序目录下 Logs 文件夹，每天一个文件；日志上报发送该文件夹中的文件
    /// </summary>
    public class K12Logger : ILogService
    {
        private static readonly K12Logger _instance = new K12Logger();
        /// <summary>
        /// The lock only orders writes made through this instance, across threads.
        /// </summary>
        private readonly object _lock = new object();

        public static string LogFolder { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");

        public static K12Logger Instance()
        {
            return _instance;
        }

        public void WriteInformationLog(Type type, string message)
        {
            Write("INFO", type, message);
        }

        public void WriteErrorLog(Type type, Exception ex)
        {
            // ToString includes the stack trace and inner exceptions. ex must not be null.
            Write("ERROR", type, ex.ToString());
        }

        private void Write(string level, Type type, string message)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(LogFolder);
                // The file name comes from the local date at the moment of writing, so entries
                // after midnight go to a new file. I/O errors propagate to the caller.
                File.AppendAllText(Path.Combine(LogFolder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}{4}", DateTime.Now, level, type.FullName, message, Environment.NewLine));
            }
        }
    }
}
