/*
 * Code-behind for the dialogue dubbing page; it only loads the page's XAML.
 */
using System.Windows.Controls;

namespace 文字转语音.Views
{
    /// <summary>
    /// DialogueDubbing.xaml 的交互逻辑
    /// </summary>
    public partial class DialogueDubbing : Page
    {
        public DialogueDubbing()
        {
            InitializeComponent();
        }
    }
}
