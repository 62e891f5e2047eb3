/*
 * Compares the version reported by the cloud platform with the running version. Any failure,
 * including a reply that does not parse as a version, is logged and reported as no update.
 */
using System;
using K12SmartLessonIClicker.Strings;
using K12SmartLessonIClicker.Web;
using K12SmartLessonIClicker.Web.CloudModels;

namespace K12SmartLessonIClicker.AppService
{
    /// <summary>
    /// 版本检查：最新版本取自云端平台
    /// </summary>
    public class UpdateService : IUpdateService
    {
        private readonly ILogService _logService;

        public UpdateService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// 云端不可达时为 false
        /// </summary>
        public bool CheckUpdate(string currentVersion)
        {
            try
            {
                // System.Version compares each part numerically, so 1.10.0 counts as newer than
                // 1.9.0. A null or malformed string throws and lands in the catch.
                return new Version(GetUpdateInfo().data.version) > new Version(currentVersion);
            }
            catch (Exception ex)
            {
                _logService.WriteErrorLog(typeof(UpdateService), ex);
                return false;
            }
        }

        public CloudUpdateModel GetUpdateInfo()
        {
            return CloudClient.Get<CloudUpdateModel>("api/version");
        }

        public void StartToInstall(string ApplicationStartupPath)
        {
            throw new NotSupportedException();
        }
    }
}
