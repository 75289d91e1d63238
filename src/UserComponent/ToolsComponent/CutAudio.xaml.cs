/*
 * Lets the user pick an mp3 or wav file and toggle a preview of it through the shared audio
 * player. isPlaying tracks only the playback this control started itself.
 */
using System.Windows;
using System.Windows.Controls;
using 文字转语音.Utils;

namespace 文字转语音.UserComponent.ToolsComponent
{
    /// <summary>
    /// CutAudio.xaml 的交互逻辑
    /// </summary>
    public partial class CutAudio : UserControl
    {
        /// <summary>
        /// Stays empty until a file is chosen, and Playing will not start a preview while it is
        /// empty.
        /// </summary>
        private string audioPath = "";

        private bool isPlaying = false;

        public CutAudio()
        {
            InitializeComponent();
        }

        private void SelectAudio(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "文字转语音-选择音频";
            openFileDialog.Filter = "音频文件|*.mp3;*.wav";
            if ((bool)openFileDialog.ShowDialog())
            {
                // A null sender means this call can only stop a running preview, never start one,
                // before the new path is stored.
                Playing(null, null);
                audioPath = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// 正在试听时停止试听；点击按钮时试听所选音频。
        /// </summary>
        public void Playing(object sender, RoutedEventArgs e)
        {
            if (isPlaying)
            {
                NAudioPlayerUtil.Instance.DisPose();
                isPlaying = false;
            }
            else if (sender != null && "" != audioPath)
            {
                NAudioPlayerUtil.Instance.Play(audioPath, false);
                isPlaying = true;
            }
        }
    }
}
