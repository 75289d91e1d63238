/*
 * Lists the mp3 files in the works folder and plays one when it is selected, through the shared
 * player that GoBack stops.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using 文字转语音.Utils;

namespace 文字转语音.Views
{
    /// <summary>
    /// Works.xaml 的交互逻辑
    /// </summary>
    public partial class Works : Page
    {
        public Works()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新读取作品目录WorksPath中的音频。
        /// </summary>
        public void SelecteWorks()
        {
            // CreateDirectory returns the existing folder or creates it, so on a first run the
            // list is empty instead of failing. Only the top folder is searched.
            worksList.ItemsSource = Directory.CreateDirectory(UserInfo.GetSettingString("WorksPath")).GetFiles("*.mp3");
        }

        private void PlayWork(object sender, SelectionChangedEventArgs e)
        {
            // The selection also changes to null, as in GoBack, and the type test skips that case.
            if (worksList.SelectedItem is FileInfo work)
            {
                NAudioPlayerUtil.Instance.Play(work.FullName, false);
            }
        }

        /// <summary>
        /// 停止播放并取消选择。
        /// </summary>
        public void GoBack(object sender, RoutedEventArgs e)
        {
            NAudioPlayerUtil.Instance.DisPose();
            worksList.SelectedItem = null;
        }
    }
}
