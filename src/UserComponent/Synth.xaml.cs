/*
 * Code-behind for the synthesis panel, which holds no state and leaves closing itself to the main
 * window's single instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// Synth.xaml 的交互逻辑
    /// </summary>
    public partial class Synth : UserControl
    {
        public Synth()
        {
            InitializeComponent();
        }

        private void CloseSynth(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.CloseSynth();
        }
    }
}
