/*
 * Code-behind for the login loading indicator; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoadingLogin.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingLogin : UserControl
    {
        public LoadingLogin()
        {
            InitializeComponent();
        }
    }
}
