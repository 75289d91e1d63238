/*
 * Code-behind for the synthesis loading indicator; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// LoadingSynth.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingSynth : UserControl
    {
        public LoadingSynth()
        {
            InitializeComponent();
        }
    }
}
