/*
 * A page whose close handler asks the main window to shut its cut-video player. The main window is
 * found among the application's open windows when the page is created.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace 文字转语音.Views
{
    public partial class AudioTools : Page
    {
        private int TotalTimes = 0;
        private MainWindow mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
        public AudioTools()
        {
            InitializeComponent();
        }
        private void CloseCutVideo(object sender, RoutedEventArgs e)
        {
            mainWindow.CloseCutVideoPlayer();
        }
    }
}
