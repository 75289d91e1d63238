/*
 * A background-music picker dialog that sizes its root panel from the control's own size and
 * reports each choice by assigning a BackgroundMusicModel to Delegate_BackgroundMusic.Send.
 * Clearing sends an empty model and using an item sends that item's bound model. Uploading first
 * checks the login and VIP settings, then sends the new file's URL after it is uploaded. Every
 * handler except audition closes the dialog before sending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 文字转语音.Common;
using 文字转语音.Models;
using 文字转语音.Utils;

namespace 文字转语音.Views
{
    public partial class BackgroundMusic : UserControl
    {
        MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public BackgroundMusic()
        {
            InitializeComponent();
            this.SizeChanged += BackgroundMusic_SizeChanged;
            this.DataContext = new BackgroundMusicViewModel();
        }
        private void BackgroundMusic_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = this.ActualWidth;
            double height = this.ActualHeight;
            // Root panel takes 75% of the width and 61% of the height, e.g. an 800x600 control
            // gives 600x366.
            backgroundMusicRoot.Width = width * 0.75;
            backgroundMusicRoot.Height = height * .61;
        }
        private void Close(object sender, RoutedEventArgs e)
        {
            DialogUtil.CloseBackgroundMusicDialog();
        }
        private void BackgroundMusic_Clear(object sender, RoutedEventArgs e)
        {
            // The close call ignores both arguments, so nulls are passed; the dialog closes before
            // the placeholder selection is sent.
            Close(null, null);
            Delegate_BackgroundMusic.Send = new BackgroundMusicModel("", "添加背景音乐", "");
        }
        private async void BackgroundMusic_Upload(object sender, RoutedEventArgs e)
        {
            // A missing or empty userid means no one is logged in, so the login dialog replaces
            // this one.
            if (UserInfo.GetSettingString("userid") == null || UserInfo.GetSettingString("userid") == "")
            {
                Close(null, null);

                DialogUtil.ShowLoginDialog();
                return;
            }
            // Uploading is allowed when either vipStatus or isinsvip equals "1".
            if (UserInfo.GetSettingString("vipStatus") != "1"&& UserInfo.GetSettingString("isinsvip") != "1")
            {
                Close(null, null);
                DialogUtil.ShowVipDialog();
                return;
            }
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "文字转语音-选择音乐";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "mp3文件|*.mp3";
            // ShowDialog returns a nullable bool; cancelling returns false and leaves this dialog
            // open.
            if (!(bool)openFileDialog.ShowDialog())
            {
                return;
            }
            Close(null, null);
            // FileName holds the first selected file, so only one file is uploaded.
            string path = openFileDialog.FileName;
            // Takes the text after the last backslash, then drops the extension, e.g.
            // C:\m\song.mp3 gives song.
            string name = path.Substring(path.LastIndexOf("\\") + 1);
            string name_noSuffix = System.IO.Path.GetFileNameWithoutExtension(name);
            DateTime dt = DateTime.Now;
            Uri uri = null;
            // The upload runs off the UI thread, and uri is read after the await returns.
            await Task.Run(() =>
            {
                // Month and day are not zero-padded, and the suffix is the Unix time in milliseconds.
                string newpath = "web2/music/" + dt.Year + "/" + dt.Month + "/" + dt.Day + "/" + Common.APP.UserId +
                Convert.ToString(DateTimeOffset.Now.ToUnixTimeMilliseconds()) + ".mp3";
                uri = AliyunOssUtil.upload(newpath, path);
            });
            Delegate_BackgroundMusic.Send = new BackgroundMusicModel("", name_noSuffix, uri.ToString());
        }
        private void BackgroundMusic_Audition(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is its list item's model.
            var item = (sender as FrameworkElement).DataContext as BackgroundMusicModel;
            // Audition plays the item's url without closing the dialog.
            NAudioPlayerUtil.Instance.Play(item.url,false);
        }
        private void BackgroundMusic_Use(object sender, MouseButtonEventArgs e)
        {
            Close(null, null);
            Delegate_BackgroundMusic.Send = (sender as FrameworkElement).DataContext as BackgroundMusicModel;
        }
    }
}
