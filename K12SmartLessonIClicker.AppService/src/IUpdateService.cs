using K12SmartLessonIClicker.Web.CloudModels;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// CheckUpdate gives only a yes or no for the version string passed in; the details come from
    /// GetUpdateInfo.
    /// </summary>
    public interface IUpdateService
    {
        /// <summary>
        /// 新版本启动安装升级程序
        /// </summary>
        /// <param name="ApplicationStartupPath"></param>
        void StartToInstall(string ApplicationStartupPath);

        /// <summary>
        /// 版本更新
        /// </summary>
        bool CheckUpdate(string currentVersion);

        /// <summary>
        /// 获取更新信息
        /// </summary>
        /// <returns></returns>
        CloudUpdateModel GetUpdateInfo();
    }
}
