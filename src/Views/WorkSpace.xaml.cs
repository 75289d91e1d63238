/*
 * Code-behind for the editing page. It shows the chosen background music's name whenever
 * Delegate_BackgroundMusic changes, sets the text box's length limit from saved settings, and
 * opens the music and anchor dialogs through the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using 文字转语音.Common;
using 文字转语音.Utils;

namespace 文字转语音.Views
{
    /// <summary>
    /// WorkSpace.xaml 的交互逻辑
    /// </summary>
    public partial class WorkSpace : Page
    {
        /// <summary>
        /// 没有保存字数上限（未登录）时的基本字数。
        /// </summary>
        private const int BasicTextLength = 5000;

        public WorkSpace()
        {
            InitializeComponent();
            // 显示所选背景音乐的名称，清除后为"添加背景音乐"
            Delegate_BackgroundMusic.SendChanged += model => backgroundMusic.Content = model.name;
        }

        /// <summary>
        /// svip为"1"时用viptextsize，否则用freetextsize作为字数上限。
        /// </summary>
        public void ChangeTextMaxLength(string svip)
        {
            // For example, svip "1" reads viptextsize, while any other value, including null,
            // reads freetextsize. A missing or empty setting gives the basic limit, and
            // non-numeric text makes Convert.ToInt32 throw.
            string size = UserInfo.GetSettingString("1" == svip ? "viptextsize" : "freetextsize");
            text.MaxLength = size == null || "" == size ? BasicTextLength : Convert.ToInt32(size);
        }

        private void ShowBackgroundMusic(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.ShowBackgroundMusic();
        }

        private void ShowDubbingAnchor(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.ShowDubbingAnchor();
        }
    }
}
