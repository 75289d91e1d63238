/*
 * Sends requests over one shared HttpClient and parses each reply body as a JSON object.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace 文字转语音.HttpSerivce
{
    /// <summary>
    /// 全程序共用一个HttpClient，应答按JSON解析。
    /// </summary>
    public static class HttpService
    {
        /// <summary>
        /// One static client is reused for all requests instead of one per call.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// POST JSON消息。
        /// </summary>
        public static async Task<JObject> PostAsync(string url, JObject message)
        {
            // The status code is not checked here, so a JSON error body is returned like any
            // answer, and a body that is not a JSON object makes Parse throw.
            HttpResponseMessage response = await client.PostAsync(url, new StringContent(message.ToString(), Encoding.UTF8, "application/json"));
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// GET请求。
        /// </summary>
        public static async Task<JObject> GetAsync(string url)
        {
            // Unlike PostAsync above, GetStringAsync throws on a non-success status code.
            return JObject.Parse(await client.GetStringAsync(url));
        }
    }
}
