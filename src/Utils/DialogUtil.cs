/*
 * Lets code outside the main window open the login or VIP popup, or close the background-music
 * dialog, on the single main window instance, passing null as the event sender and arguments.
 */
namespace 文字转语音.Utils
{
    /// <summary>
    /// 通过主窗口打开、关闭弹窗。
    /// </summary>
    public static class DialogUtil
    {
        public static void ShowLoginDialog()
        {
            MainWindow.Instance.ShowLoginPopup(null, null);
        }

        public static void ShowVipDialog()
        {
            MainWindow.Instance.ShowVipPopup(null, null);
        }

        public static void CloseBackgroundMusicDialog()
        {
            MainWindow.Instance.CloseBackgroundMusic();
        }
    }
}
