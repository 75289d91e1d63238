/*
 * Code-behind for another loading indicator control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoadingMP4.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingMP4 : UserControl
    {
        public LoadingMP4()
        {
            InitializeComponent();
        }
    }
}
