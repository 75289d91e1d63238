/*
 * Code-behind for the upload loading indicator; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoadingUpload.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingUpload : UserControl
    {
        public LoadingUpload()
        {
            InitializeComponent();
        }
    }
}
