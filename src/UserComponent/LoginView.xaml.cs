/*
 * Provides a login control with two sign-in paths: a WeChat QR page in an embedded browser, and a
 * phone number with an SMS code. On the browser path, each finished page load is checked for a
 * "code" query parameter. When one is found, the code is exchanged for a token, the user profile
 * is fetched and passed to a third-party login, and then account details are loaded. On the phone
 * path, clickGetCode requests an SMS code and stores it in the shared field, which
 * clickMobileLogin then compares with the typed captcha, so a code must be requested before
 * logging in. Both paths save the session id and user id, may send a marketing event, copy account
 * fields into settings and have the main window refresh its login status.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using 文字转语音.Api;
using 文字转语音.Common;
using 文字转语音.Utils;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {
        /// <summary>
        /// Written by the SMS request thread and read on the UI thread, so it is volatile to make
        /// the latest write visible. The captcha check also requires exactly four characters, so
        /// this initial empty value can never match.
        /// </summary>
        private volatile string code = "";
        /// <summary>
        /// Resolved once, when the control is created, so a MainWindow must already be open at that
        /// point or every handler that uses it will fail.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public LoginView()
        {
            InitializeComponent();

            String url = "https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APP_ID&redirect_uri=http%3a%2f%2fwww.tts-login.example&response_type=code&scope=snsapi_login&state=123456#wechat_redirect";
            
            // The QR page redirects after a scan, and the resulting address carries the code that
            // WebBrowser_LoadCompleted looks for.
            webBrowser.Navigate(url);
            //显示登录界面
            webBrowser.Navigated += new System.Windows.Navigation.NavigatedEventHandler(delegate (object s, System.Windows.Navigation.NavigationEventArgs e)
            {
                Login.SuppressScriptErrors(webBrowser, true);// 去掉脚本错误

            });
            // Fires after every page load, including the QR page itself and the redirect page that
            // follows a scan.
            webBrowser.LoadCompleted += WebBrowser_LoadCompleted;
        }

        /// <summary>
        /// 监听WebBrowser是否加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private async void WebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs args)
        {
            string url = webBrowser.Source.ToString();

            // This local is separate from the SMS code field. An empty result means the page is
            // not the redirect, so the whole handler does nothing.
            string code = PyeTools.GetQueryString("code", url);
            if (code != string.Empty)
            {
                // The login panel is hidden and the loading indicator shown before any network
                // call, and every exit path below closes the indicator again.
                _mainWindow.CloseLogin();
                _mainWindow.ShowLoadingLogin();
                JObject openid = await Login.GetOpenid(code);
                // A response without access_token means the exchange failed, so the flow stops
                // before the profile and login calls.
                if (openid["access_token"] == null) {

                    MessageBox.Show("登录失败，请联系客服或稍后重试", "");
                    _mainWindow.CloseLoadingLogin();
                    return;
                }
                // The openid and token from the exchange select the profile, and that profile
                // object is sent as the login payload.
                JObject messag = await Login.getUserName(openid["openid"].ToString(), openid["access_token"].ToString());
                JObject result = await Login.ThirdLogin(messag);
                //营销--登录
                try
                {
                    // Any exception in this block, such as a missing or non-numeric Market setting
                    // or a failed request, is swallowed so that login continues. Example: Market
                    // "7" with isFirstLogin "true" sends the event with ExternalIp as click_id,
                    // while Market "5" sends nothing.
                    int market = Convert.ToInt32(UserInfo.GetSettingString("Market"));
                    if (market > 5)
                    {
                        if (result["isFirstLogin"].ToString() == "true")
                        {
                            string externalIp = UserInfo.GetSettingString("ExternalIp").ToString();
                            await RequestApi.Advertisement(new JObject() {
                            {"click_id", externalIp},
                            {"eventType", "25"}
                        });
                        }
                    }
                }
                catch { }
            
                // A non-zero status shows the server's descinfo text and stops before anything is
                // saved.
                if (result["status"].ToString() != "0")
                {
                    _mainWindow.CloseLoadingLogin();
                    MessageBox.Show(result["descinfo"].ToString());
                    return;
                }
                APP.UserId = result["userid"].ToString();
                string isSuccess = result["status"].ToString();
                UserInfo.UpdateSettingString("sid", result["sid"].ToString());
                UserInfo.UpdateSettingString("userId", result["userid"].ToString());

               
                if ("0" != isSuccess) { return; }
                // Runs only after sid and userId have been stored above.
                JObject infoObj = await Login.GetUserInfo();

                // On a non-zero status the settings and the login display stay unchanged, but the
                // loading indicator is still closed.
                if (infoObj["status"].ToString().Equals("0"))
                {
                    UserInfo.UpdateSettingString("userid", infoObj["userid"].ToString());
                    UserInfo.UpdateSettingString("vipendtime", infoObj["vipendtime"].ToString());
                    UserInfo.UpdateSettingString("vipStatus", infoObj["vipStatus"].ToString());
                    UserInfo.UpdateSettingString("svipendtime", infoObj["svipendtime"].ToString());
                    UserInfo.UpdateSettingString("isinsvip", infoObj["isinsvip"].ToString());
                    UserInfo.UpdateSettingString("upsvipmonths", infoObj["upsvipmonths"].ToString());
                    UserInfo.UpdateSettingString("viptextnum", infoObj["viptextnum"].ToString());
                    UserInfo.UpdateSettingString("freetextnum", infoObj["freetextnum"].ToString());
                    UserInfo.UpdateSettingString("viptextsize", infoObj["viptextsize"].ToString());
                    UserInfo.UpdateSettingString("freetextsize", infoObj["freetextsize"].ToString());
                    _mainWindow.ChangeLoginStatus();
                }
                _mainWindow.CloseLoadingLogin();
            }
        }

        /// <summary>
        /// 点击获取验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void clickGetCode(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the trimmed length is checked, so any 11 characters pass, digits or not.
            if (phoneNumber.Text.Trim().Length == 11)
            {
                string phone = phoneNumber.Text.Trim();
                
                // The request runs on a new thread whose async lambda returns at its first await.
                // On success it overwrites the shared code, and on failure the code keeps its
                // previous value.
                Thread thread = new Thread(async () =>
                {
                    try
                    {
                        JObject result = await RequestApi.sendAuthCode(new JObject(){
                            {"telephone",phone }
                        });
                        code = result["authcode"].ToString();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("获取验证码失败，请稍后重试", "");
                    }
                });
                thread.Start();
                // The countdown starts whether or not the request succeeds.
                int countdownSeconds = 60; // 倒计时秒数
                // The handler expects its sender to be a TextBlock and uses it for the countdown
                // label.
                TextBlock textBlock = sender as TextBlock;
                string originalText = textBlock.Text.ToString();
                // Disabling the label stops further clicks until the countdown ends.
                textBlock.IsEnabled = false;

                // Counts from 59 down to 0, one second per step, so the label is blocked for about
                // 60 seconds.
                for (int i = countdownSeconds - 1; i >= 0; i--)
                {
                    textBlock.Text = "重新获取(" + i.ToString() + "s)";
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
                textBlock.IsEnabled = true;
                textBlock.Text = originalText;
            }
            else
            { 
                MessageBox.Show("请输入正确的手机号", "");
            }
        }
        /// <summary>
        /// 手机登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void clickMobileLogin(object sender, RoutedEventArgs e)
        {
            if (phoneNumber.Text.Trim().Length != 11)
            {
                MessageBox.Show("请输入正确的手机号");
                return;
            }
            // Both conditions must hold: four characters after trimming, and equal to the most
            // recently received SMS code.
            if (captcha.Text.Trim().Length != 4 || captcha.Text.Trim() != code)
            {
                MessageBox.Show("请输入正确的验证码");
                return;
            }
            _mainWindow.CloseLogin();
            _mainWindow.ShowLoadingLogin();

            // Builds the login payload from the phone number: name, telephone and authunionid are
            // the number itself, authname and authpassword are the number plus a suffix, sex is 0
            // and authtype is SMS.
            JObject messag = new JObject();
            string phoneNumber_ = phoneNumber.Text.Trim();
            messag.Add("name", phoneNumber_);
            messag.Add("authname", phoneNumber_ + "YOUR_REGISTER_SUFFIX");
            messag.Add("sex", 0);
            messag.Add("authtype", "SMS");
            messag.Add("telephone", phoneNumber_);
            messag.Add("authpassword", phoneNumber_ + "YOUR_REGISTER_SUFFIX");
            messag.Add("authunionid", phoneNumber_);
            JObject resultDatas = await RequestApi.thirdPartyLogin(messag);
            // A non-zero status shows the server's descinfo text and stops before anything is
            // saved.
            if (resultDatas["status"].ToString() != "0")
            {
                _mainWindow.CloseLoadingLogin();
                MessageBox.Show(resultDatas["descinfo"].ToString());
                return;
            }
            APP.UserId = resultDatas["userid"].ToString();
            UserInfo.UpdateSettingString("sid", resultDatas["sid"].ToString());
            UserInfo.UpdateSettingString("telephone", resultDatas["telephone"].ToString());
            // Phone logins always get this fixed avatar image address.
            UserInfo.UpdateSettingString("userImage", "https://cdn.tts-app.example/dyapp/image/touxiang2.png");
            UserInfo.UpdateSettingString("userId", resultDatas["userid"].ToString());
            //营销--登录
            try
            {
                // Works the same way as the marketing block in WebBrowser_LoadCompleted: any
                // failure is ignored, and the event is sent only for Market above 5 on a first
                // login.
                int market = Convert.ToInt32(UserInfo.GetSettingString("Market"));
                if (market > 5)
                {
                    if (resultDatas["isFirstLogin"].ToString() == "true")
                    {
                        string externalIp = UserInfo.GetSettingString("ExternalIp").ToString();
                        await RequestApi.Advertisement(new JObject() {
                            {"click_id", externalIp},
                            {"eventType", "25"}
                        });
                    }
                }
            }
            catch (Exception) { }
            

            if (resultDatas["status"].ToString().Equals("0"))
            {
                // Replaces the telephone returned by the server with the number the user typed.
                UserInfo.UpdateSettingString("telephone", phoneNumber_);
                JObject infoObj = await Login.GetUserInfo();
                

                // On a non-zero status the settings and the login display stay unchanged, but the
                // loading indicator is still closed.
                if (infoObj["status"].ToString().Equals("0"))
                {
                    UserInfo.UpdateSettingString("userid", infoObj["userid"].ToString());
                    UserInfo.UpdateSettingString("vipendtime", infoObj["vipendtime"].ToString());
                    UserInfo.UpdateSettingString("vipStatus", infoObj["vipStatus"].ToString());
                    UserInfo.UpdateSettingString("svipendtime", infoObj["svipendtime"].ToString());
                    UserInfo.UpdateSettingString("isinsvip", infoObj["isinsvip"].ToString());
                    UserInfo.UpdateSettingString("upsvipmonths", infoObj["upsvipmonths"].ToString());
                    UserInfo.UpdateSettingString("viptextnum", infoObj["viptextnum"].ToString());
                    UserInfo.UpdateSettingString("freetextnum", infoObj["freetextnum"].ToString());
                    UserInfo.UpdateSettingString("viptextsize", infoObj["viptextsize"].ToString());
                    UserInfo.UpdateSettingString("freetextsize", infoObj["freetextsize"].ToString());


                    _mainWindow.ChangeLoginStatus();
                }
                _mainWindow.CloseLoadingLogin();
            }
            else {
                _mainWindow.CloseLoadingLogin();
                MessageBox.Show("登录失败，请联系客服或稍后重试", "");
            }
        }

        /// <summary>
        /// 关闭登录框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseLogin(object sender, RoutedEventArgs e)
        {
            // Only hides the login panel; no settings are changed.
            _mainWindow.CloseLogin();
        }
    }
}
