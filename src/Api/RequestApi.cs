/*
 * Turns each server call into a static method that posts a JSON message to the ApiUrl setting
 * followed by the calling method's name. Every public method here only forwards its message to
 * Post and hands back the parsed answer task unchanged.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using 文字转语音.HttpSerivce;
using 文字转语音.Utils;

namespace 文字转语音.Api
{
    /// <summary>
    /// 服务器接口，每个方法把消息POST到 ApiUrl + 方法名。
    /// 应答中status为"0"表示成功，否则descinfo为原因。
    /// </summary>
    public static class RequestApi
    {
        /// <summary>
        /// CallerMemberName makes the compiler pass the caller's name as method, so renaming a
        /// public method such as sendAuthCode changes the URL path it posts to. For example,
        /// GetAnchors posts to the ApiUrl value with "GetAnchors" appended.
        /// </summary>
        private static Task<JObject> Post(JObject message, [CallerMemberName] string method = "")
        {
            // A null message is sent as an empty JSON object, which is why
            // BackgroundMusicViewModel and DubbingAnchor can pass null.
            return HttpService.PostAsync(UserInfo.GetSettingString("ApiUrl") + method, message ?? new JObject());
        }

        /// <summary>
        /// 版本控制：主播数据版本与最新版本号。
        /// </summary>
        public static Task<JObject> GrayControl(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 营销事件上报。
        /// </summary>
        public static Task<JObject> Advertisement(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 发送短信验证码。
        /// </summary>
        public static Task<JObject> sendAuthCode(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 登录（短信、微信）。
        /// </summary>
        public static Task<JObject> thirdPartyLogin(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 用户信息与会员信息。
        /// </summary>
        public static Task<JObject> GetUserInfo(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 背景音乐列表。
        /// </summary>
        public static Task<JObject> GetBackgroundMusic(JObject message)
        {
            return Post(message);
        }

        /// <summary>
        /// 配音主播列表。
        /// </summary>
        public static Task<JObject> GetAnchors(JObject message)
        {
            return Post(message);
        }
    }
}
