/*
 * Code-behind for the video tools page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace 文字转语音.Views
{
    /// <summary>
    /// VideoTools.xaml 的交互逻辑
    /// </summary>
    public partial class VideoTools : Page
    {
        public VideoTools()
        {
            InitializeComponent();
        }
    }
}
