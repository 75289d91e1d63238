/*
 * Code-behind for the saving indicator control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoadingSave.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingSave : UserControl
    {
        public LoadingSave()
        {
            InitializeComponent();
        }
    }
}
