using System;
using System.Configuration;
using System.Windows.Forms;
using K12SmartLessonIClicker.AppService;
using K12SmartLessonIClicker.Common.Base;
using K12SmartLessonIClicker.Data.Platform;
using K12SmartLessonIClicker.Forms.FrmPages;
using K12SmartLessonIClicker.Forms.Manager;
using K12SmartLessonIClicker.Strings;

namespace K12SmartLessonIClicker.Forms
{
    public static class Program
    {
        private static FrmManager _frmManager;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateHome());
        }

        /// <summary>
        /// 登录配置中的教师（云端不可达时为离线登录），创建服务、窗体管理器和主页
        /// </summary>
        public static FrmHome CreateHome()
        {
            UserDataCache.TeacherName = ConfigurationManager.AppSettings["TeacherName"];
            ClassLoginDataCache.IsOfflineLogin = !GetConnectedStateApiHelper.IsInternetConnected();
            var unitOfWork = new UnitOfWork();
            ILogService logService = K12Logger.Instance();
            var lessonResourcesService = new LessonResourcesService(unitOfWork, logService);
            var questionService = new QuestionService(unitOfWork, logService);
            var classRecordService = new ClassRecordService(unitOfWork, logService);
            _frmManager = _frmManager ?? new FrmManager(lessonResourcesService, questionService, classRecordService, logService);
            return new FrmHome(new ClassHomeService(unitOfWork, logService), lessonResourcesService, classRecordService, new UpdateService(logService));
        }
    }
}
