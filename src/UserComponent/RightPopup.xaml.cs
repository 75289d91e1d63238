/*
 * Shows and hides five contact and download popups in response to mouse events. Each popup has a
 * matching pair of handlers: one opens it, and the other sets IsOpen to false. The open handlers
 * first set IsOpen to false and then to true, so a popup that is already marked open is closed and
 * opened again instead of being left as it is.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 文字转语音.HttpSerivce;
using 文字转语音.Utils;

namespace 文字转语音.UserComponent
{
    /// <summary>
    /// RightPopup.xaml 的交互逻辑
    /// </summary>
    public partial class RightPopup : UserControl
    {
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public RightPopup()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Resetting IsOpen to false before setting it to true forces a fresh open even when the
        /// popup is already marked open.
        /// </summary>
        private void ShowWechatPublicAccountPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showWechatPublicAccountPopup.IsOpen = false;
            showWechatPublicAccountPopup.IsOpen = true;
        }
        /// <summary>
        /// Closes the popup unconditionally; setting IsOpen to false has no visible effect if the
        /// popup is already closed.
        /// </summary>
        private void CloseShowWechatPublicAccountPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showWechatPublicAccountPopup.IsOpen = false;
        }


        
        private void ShowServePhoneNumberPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServePhoneNumberPopup.IsOpen = false;
            showServePhoneNumberPopup.IsOpen = true;
        }
        private void CloseShowServePhoneNumberPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServePhoneNumberPopup.IsOpen = false;
        }

        /// <summary>
        /// Follows the same reset-then-open pattern as the other show handlers.
        /// </summary>
        private void ShowServeWechatPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServeWechatPopup.IsOpen = false;
            showServeWechatPopup.IsOpen = true;
        }
        private void CloseShowServeWechatPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServeWechatPopup.IsOpen = false;
        }




        private void ShowServeMobileAppPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServeMobileAppPopup.IsOpen = false;
            showServeMobileAppPopup.IsOpen = true;
        }
        private void CloseShowServeMobileAppPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showServeMobileAppPopup.IsOpen = false;
        }


        private void ShowAppletPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showAppletPopup.IsOpen = false;
            showAppletPopup.IsOpen = true;
        }
        private void CloseShowAppletPopup(object sender, System.Windows.Input.MouseEventArgs e)
        {
            showAppletPopup.IsOpen = false;
        }
    }
}
