/*
 * Sends JSON requests to the cloud platform through one shared HttpClient and deserializes the
 * response body with Newtonsoft.Json. Each path is resolved against Address. A non-success status
 * becomes an HttpRequestException that carries the status code, the path and the body text. Get
 * blocks on the same async path.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace K12SmartLessonIClicker.Web
{
    /// <summary>
    /// 云端平台的 HTTP 客户端，地址取自配置 CloudAddress
    /// </summary>
    public static class CloudClient
    {
        /// <summary>
        /// One client is shared by every call. When the ten-second timeout expires, HttpClient
        /// throws a TaskCanceledException rather than an HttpRequestException.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static string Address { get; set; } = ConfigurationManager.AppSettings["CloudAddress"];

        public static Task<T> GetAsync<T>(string path)
        {
            return SendAsync<T>(HttpMethod.Get, path, null);
        }

        /// <summary>
        /// 同步调用（不回到界面线程，可在界面线程上等待）
        /// </summary>
        public static T Get<T>(string path)
        {
            return GetAsync<T>(path).GetAwaiter().GetResult();
        }

        public static async Task<T> SendAsync<T>(HttpMethod method, string path, object body)
        {
            var request = new HttpRequestMessage(method, new Uri(new Uri(Address), path));
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            using (var response = await _http.SendAsync(request).ConfigureAwait(false))
            {
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body is read before the status check so that the error message can include
                // it.
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(string.Format("{0} {1}: {2}", (int)response.StatusCode, path, text));
                }
                return JsonConvert.DeserializeObject<T>(text);
            }
        }
    }
}
