/*
 * Code-behind for the sample template page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace 文字转语音.Views
{
    /// <summary>
    /// SampleTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class SampleTemplate : Page
    {
        public SampleTemplate()
        {
            InitializeComponent();
        }
    }
}
