/*
 * Shows the account in three tabs: personal, membership and contact. Each tab handler checks its
 * radio button and shows only its panel, and the first two also refill the text fields. ShowInfo
 * reads every field through a lookup function, so the same code renders either the locally saved
 * settings or the fresh server answer from FlushUserInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using 文字转语音.Utils;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// UserInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 个人信息：手机号、用户ID。
        /// </summary>
        public void RadioButton1_Checked(object sender, RoutedEventArgs e)
        {
            ShowTab(radioButton1, personalPanel);
            // This reads the locally saved settings, not the server, so call FlushUserInfo to get
            // current values.
            ShowInfo(UserInfo.GetSettingString);
        }

        /// <summary>
        /// 会员信息：会员状态、到期时间、字数。
        /// </summary>
        public void RadioButton2_Checked(object sender, RoutedEventArgs e)
        {
            ShowTab(radioButton2, membershipPanel);
            ShowInfo(UserInfo.GetSettingString);
        }

        /// <summary>
        /// 联系客服。
        /// </summary>
        public void RadioButton4_Checked(object sender, RoutedEventArgs e)
        {
            // This only switches the panel, and the text fields keep whatever was last shown.
            ShowTab(radioButton4, contactPanel);
        }

        /// <summary>
        /// 从服务器刷新用户信息并显示。
        /// </summary>
        public async void FlushUserInfo()
        {
            JObject infoObj = await Login.GetUserInfo();
            // With a status other than "0", the fields keep their previous text.
            if (infoObj["status"].ToString().Equals("0"))
            {
                // A key missing from the answer gives null, which concatenates as empty text and
                // counts as not opened in the status checks.
                ShowInfo(key => infoObj[key]?.ToString());
            }
        }

        private void ShowTab(RadioButton radioButton, UIElement panel)
        {
            // Checking a button that is already checked raises no new Checked event, so calling
            // this from that button's own handler does not recurse.
            radioButton.IsChecked = true;
            // All three panels are hidden first, so exactly one is visible afterwards.
            personalPanel.Visibility = Visibility.Collapsed;
            membershipPanel.Visibility = Visibility.Collapsed;
            contactPanel.Visibility = Visibility.Collapsed;
            panel.Visibility = Visibility.Visible;
        }

        private void ShowInfo(Func<string, string> value)
        {
            // The phone number comes from the local settings whichever lookup was passed.
            telephone.Text = "手机号：" + UserInfo.GetSettingString("telephone");
            userId.Text = "用户ID：" + value("userid");
            // Only the exact string "1" counts as active. A vipStatus of "1" shows the expiry from
            // vipendtime, while "0", empty or null shows not opened.
            vipStatus.Text = "VIP：" + ("1" == value("vipStatus") ? "到期时间 " + value("vipendtime") : "未开通");
            svipStatus.Text = "SVIP：" + ("1" == value("isinsvip") ? "到期时间 " + value("svipendtime") : "未开通");
            textNum.Text = "剩余字数：VIP " + value("viptextnum") + "，免费 " + value("freetextnum");
            textSize.Text = "单次字数上限：VIP " + value("viptextsize") + "，免费 " + value("freetextsize");
        }

        private void CloseUserInfo(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.CloseUserInfo();
        }
    }
}
