/*
 * Treats the cloud as reachable when a blocking GET of api/version succeeds. Any exception counts
 * as offline, including a timeout or an invalid Address.
 */
using System;
using K12SmartLessonIClicker.Web;

namespace K12SmartLessonIClicker.Common.Base
{
    public static class GetConnectedStateApiHelper
    {
        /// <summary>
        /// 云端平台能应答时为 true
        /// </summary>
        public static bool IsInternetConnected()
        {
            try
            {
                CloudClient.Get<object>("api/version");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
