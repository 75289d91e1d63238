/*
 * Runs the program's non-UI code against an in-process stub server and checks what the program
 * relies on: SMS sign-in, error replies, music upload and listing, settings, query-string parsing
 * and commands. The static constructor starts the stub on a free loopback port and writes its URL
 * into the settings before any test runs, so every request goes to the stub. All tests share one
 * settings store.
 */
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;
using 文字转语音.Api;
using 文字转语音.Common;
using 文字转语音.Utils;

namespace 文字转语音.Tests
{
    /// <summary>
    /// 程序的非界面代码，连接进程内的TtsServer（设置经UserInfo指向它）。
    /// 设置文件只有一个，所以测试都在这一个类中依次运行。
    /// </summary>
    public class ProgramTests
    {
        static ProgramTests()
        {
            // Port 0 makes the OS choose a free port; it is read from LocalEndpoint and the
            // listener is stopped so the stub can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            new TtsServer.StubServer(url, "1", "1.1.5").Start();
            // Both the API and the OSS upload go to the same stub URL, so one process serves
            // sign-in, uploads and the music list.
            UserInfo.UpdateSettingString("ApiUrl", url);
            UserInfo.UpdateSettingString("OssUrl", url);
            UserInfo.UpdateSettingString("OssAccessKeyId", "YOUR_OSS_ACCESS_KEY_ID");
            UserInfo.UpdateSettingString("OssAccessKeySecret", "YOUR_OSS_ACCESS_KEY_SECRET");
        }

        [Fact]
        public async Task SmsSignInAsLoginViewRunsIt()
        {
            string phone = "13800138000";
            // The stub's reply carries the code itself, which must be exactly four digits.
            JObject code = await RequestApi.sendAuthCode(new JObject() { { "telephone", phone } });
            Assert.Matches("^[0-9]{4}$", code["authcode"].ToString());

            // LoginView.clickMobileLogin 的登录消息
            JObject messag = new JObject();
            messag.Add("name", phone);
            messag.Add("authname", phone + "YOUR_REGISTER_SUFFIX");
            messag.Add("sex", 0);
            messag.Add("authtype", "SMS");
            messag.Add("telephone", phone);
            messag.Add("authpassword", phone + "YOUR_REGISTER_SUFFIX");
            messag.Add("authunionid", phone);
            // The first login with this message must create a user: status "0", isFirstLogin true
            // and a non-empty userid.
            JObject first = await RequestApi.thirdPartyLogin(messag);
            Assert.Equal("0", first["status"].ToString());
            Assert.Equal("true", first["isFirstLogin"].ToString());
            Assert.NotEqual("", first["userid"].ToString());
            // Sending the identical message again must report an existing user with the same
            // userid, not a second account.
            JObject second = await RequestApi.thirdPartyLogin(messag);
            Assert.Equal("false", second["isFirstLogin"].ToString());
            Assert.Equal(first["userid"].ToString(), second["userid"].ToString());

            // The sid comes from the second login, so a session from a repeat login must also be
            // accepted.
            JObject info = await RequestApi.GetUserInfo(new JObject() { { "sid", second["sid"].ToString() } });
            Assert.Equal("0", info["status"].ToString());
            Assert.Equal(first["userid"].ToString(), info["userid"].ToString());
            Assert.Equal("0", info["vipStatus"].ToString());
            Assert.Equal("0", info["isinsvip"].ToString());
        }

        [Fact]
        public async Task SignInErrorsGiveStatusAndReason()
        {
            // A seven-digit phone and an unknown sid must both fail with a non-"0" status and a
            // non-empty descinfo explaining why.
            JObject badPhone = await RequestApi.sendAuthCode(new JObject() { { "telephone", "1380000" } });
            JObject badSid = await RequestApi.GetUserInfo(new JObject() { { "sid", "no-such-sid" } });
            foreach (JObject answer in new[] { badPhone, badSid })
            {
                Assert.NotEqual("0", answer["status"].ToString());
                Assert.NotEqual("", answer["descinfo"].ToString());
            }
        }

        [Fact]
        public async Task UploadedMusicIsServedAndListed()
        {
            string path = Path.GetTempFileName();
            // A fresh GUID gives 16 new bytes each run, so the download check cannot pass on
            // content left by an earlier run.
            byte[] data = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(path, data);
            Uri uri = AliyunOssUtil.upload("music/雨声.mp3", path);

            Assert.Equal(data, await new HttpClient().GetByteArrayAsync(uri));
            JObject list = await RequestApi.GetBackgroundMusic(null);
            // For the key "music/雨声.mp3" the listed name is "雨声", without folder or extension, and
            // its url must equal the upload URI.
            Assert.Contains(list["data"], music => music["name"].ToString() == "雨声" && music["url"].ToString() == uri.ToString());
        }

        [Fact]
        public void SettingsAreSavedAndKeysIgnoreCase()
        {
            // 登录写"userId"，退出登录写"userid"，登录状态读"userId"：是同一个键
            UserInfo.UpdateSettingString("userId", "42");
            Assert.Equal("42", UserInfo.GetSettingString("userid"));
            UserInfo.UpdateSettingString("userid", "");
            // Writing "" clears the value, and reading under the other casing returns "".
            Assert.Equal("", UserInfo.GetSettingString("userId"));
        }

        [Fact]
        public void GetQueryStringReadsWechatRedirect()
        {
            Assert.Equal("0a1B2c", PyeTools.GetQueryString("code", "http://www.tts-login.example/?code=0a1B2c&state=123456"));
            // LoginView 打开的二维码页没有code（只有response_type=code），不能当作已登录
            string qrconnect = "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APP_ID&redirect_uri=http%3a%2f%2fwww.tts-login.example&response_type=code&scope=snsapi_login&state=123456#wechat_redirect";
            // "code" appears here only as the value of response_type, so no code parameter is
            // found and the result is string.Empty.
            Assert.Equal(string.Empty, PyeTools.GetQueryString("code", qrconnect));
        }

        [Fact]
        public void CommandWithoutConditionCanRun()
        {
            // 只设了DoExcute的命令，绑定的控件不能一直是禁用的
            object executed = null;
            RelayCommandBase command = new RelayCommandBase() { DoExcute = p => executed = p };
            // With no DoCanExcute set, CanExecute returns true.
            Assert.True(command.CanExecute(null));
            command.Execute("1");
            Assert.Equal("1", executed);
            // A condition assigned after construction takes effect on the next CanExecute call.
            command.DoCanExcute = p => false;
            Assert.False(command.CanExecute(null));
        }
    }
}
