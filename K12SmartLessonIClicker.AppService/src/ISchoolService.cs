/*
 * Declares how the current school is chosen: fetching the cloud school list asynchronously,
 * reading locally cached schools, logging in to the cloud, or selecting by name or id offline.
 */
using K12SmartLessonIClicker.Web;
using K12SmartLessonIClicker.CloudAppService;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;

namespace K12SmartLessonIClicker.AppService
{
    public interface ISchoolService
    {
        Task<List<CloudSchoolDto>> GetCloudSchoolData();
        /// <summary>
        /// 离线模式下根据学校名称选择当前学校
        /// </summary>
        /// <param name="schoolName"></param>
        /// <returns></returns>
        int SelectSchoolByName(string schoolName);
        /// <summary>
        /// 开启连接云端方式
        /// </summary>
        Task<bool> IdentityLogin();

        /// <summary>
        /// 获取本地缓存学校
        /// </summary>
        /// <returns></returns>
        List<CloudSchoolDto> GetCurrentSchools();

        /// <summary>
        /// Offline selection by numeric id; unlike SelectSchoolByName, it returns no value.
        /// </summary>
        void SelectSchoolByOffline(long id);
    }
}
