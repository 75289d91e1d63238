/*
 * Code-behind for a loading indicator; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
