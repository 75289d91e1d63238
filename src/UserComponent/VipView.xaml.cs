/*
 * Code-behind for the membership view. Two handlers select the SVIP or character-pack item, and
 * the close handler hands closing back to the main window.
 */
using System.Windows;
using System.Windows.Controls;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// VipView.xaml 的交互逻辑
    /// </summary>
    public partial class VipView : UserControl
    {
        public VipView()
        {
            InitializeComponent();
        }

        public void ShowSvip(object sender, RoutedEventArgs e)
        {
            svip.IsSelected = true;
        }

        public void ShowCharacterPack(object sender, RoutedEventArgs e)
        {
            characterPack.IsSelected = true;
        }

        private void CloseVip(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.CloseVip();
        }
    }
}
