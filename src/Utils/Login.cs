/*
 * Runs the WeChat sign-in steps and account lookups. GetOpenid trades a callback code for an
 * access token and openid. getUserName needs both of those to fetch the WeChat profile and build
 * the message that ThirdLogin posts to the server. GetUserInfo queries the account by the sid held
 * in settings.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using 文字转语音.Api;
using 文字转语音.HttpSerivce;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 登录相关：微信授权、登录与用户信息。
    /// </summary>
    public static class Login
    {
        /// <summary>
        /// 设置WebBrowser的COM属性Silent，hide为true时不弹脚本错误。
        /// </summary>
        public static void SuppressScriptErrors(WebBrowser webBrowser, bool hide)
        {
            // WPF's WebBrowser keeps its COM browser in a private field, read here by reflection;
            // if that field or its value is null, both null-conditional steps do nothing.
            FieldInfo field = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            object axIWebBrowser2 = field?.GetValue(webBrowser);
            axIWebBrowser2?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, axIWebBrowser2, new object[] { hide });
        }

        /// <summary>
        /// 用微信回调的code换取access_token和openid，code无效时两者都没有。
        /// </summary>
        public static Task<JObject> GetOpenid(string code)
        {
            // Only the code is escaped; the three settings values go into the query as they are
            // stored.
            return HttpService.GetAsync(UserInfo.GetSettingString("WechatApiUrl") + "sns/oauth2/access_token?appid=" + UserInfo.GetSettingString("WechatAppId")
                + "&secret=" + UserInfo.GetSettingString("WechatAppSecret") + "&code=" + Uri.EscapeDataString(code) + "&grant_type=authorization_code");
        }

        /// <summary>
        /// 取微信用户信息，生成登录消息。
        /// </summary>
        public static async Task<JObject> getUserName(string openid, string accessToken)
        {
            JObject userInfo = await HttpService.GetAsync(UserInfo.GetSettingString("WechatApiUrl") + "sns/userinfo?access_token=" + Uri.EscapeDataString(accessToken)
                + "&openid=" + Uri.EscapeDataString(openid));
            // The unionid, not the openid, identifies the account: the login name and the password
            // are both the unionid with the same fixed text appended, so one WeChat user maps to
            // one account on every login.
            string unionid = userInfo["unionid"].ToString();
            JObject messag = new JObject();
            messag.Add("name", userInfo["nickname"].ToString());
            messag.Add("authname", unionid + "YOUR_REGISTER_SUFFIX");
            // sex is copied as the raw JSON token and keeps its number type, unlike the string
            // fields around it.
            messag.Add("sex", userInfo["sex"]);
            messag.Add("authtype", "WECHAT");
            // A WeChat login sends an empty phone number.
            messag.Add("telephone", "");
            messag.Add("authpassword", unionid + "YOUR_REGISTER_SUFFIX");
            messag.Add("authunionid", unionid);
            return messag;
        }

        /// <summary>
        /// 第三方登录。
        /// </summary>
        public static Task<JObject> ThirdLogin(JObject message)
        {
            return RequestApi.thirdPartyLogin(message);
        }

        /// <summary>
        /// 用本地保存的sid取用户信息。
        /// </summary>
        public static Task<JObject> GetUserInfo()
        {
            // The sid is whatever the settings hold; a missing key is sent as a JSON null value.
            return RequestApi.GetUserInfo(new JObject() {
                {"sid", UserInfo.GetSettingString("sid")}
            });
        }
    }
}
