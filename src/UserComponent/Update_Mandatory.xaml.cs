/*
 * Runs the mandatory update: one button click swaps the running executable for a downloaded build
 * and restarts it.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using 文字转语音.Utils;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// Update_Mandatory.xaml 的交互逻辑
    /// </summary>
    public partial class Update_Mandatory : UserControl
    {
        public Update_Mandatory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 下载newversioncode中"|"后的新版本，旧程序改名为"文字转语音.old"（下次启动时删除），启动新版本并关闭窗口。
        /// </summary>
        private async void Update(object sender, RoutedEventArgs e)
        {
            // Disabled first so that a second click cannot begin another download and file move.
            updateButton.IsEnabled = false;
            // The setting holds a version and an address joined by "|". For example, "2.0|U"
            // yields U.
            string url = UserInfo.GetSettingString("newversioncode").Split('|')[1];
            byte[] data = await new WebClient().DownloadDataTaskAsync(url);
            string exePath = Assembly.GetExecutingAssembly().Location;
            // Windows allows a running executable to be renamed but not overwritten, so it is
            // moved aside before the new bytes take its path.
            File.Move(exePath, Path.Combine(Directory.GetCurrentDirectory(), "文字转语音.old"));
            File.WriteAllBytes(exePath, data);
            Process.Start(exePath);
            MainWindow.Instance.CloseWindow();
        }
    }
}
