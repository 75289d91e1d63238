/*
 * Shows the anchor list from a JSON array cached in the AnchorDatas setting, and fetches it from
 * the server only when that cache is missing or empty. The load starts in the constructor and
 * finishes later, because it is async void.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using 文字转语音.Api;
using 文字转语音.Utils;

namespace 文字转语音.Views
{
    /// <summary>
    /// DubbingAnchor.xaml 的交互逻辑
    /// </summary>
    public partial class DubbingAnchor : UserControl
    {
        public DubbingAnchor()
        {
            InitializeComponent();
            LoadAnchors();
        }

        /// <summary>
        /// 主播列表先读本地缓存AnchorDatas，为空时从服务器取并缓存。
        /// </summary>
        private async void LoadAnchors()
        {
            string anchorDatas = UserInfo.GetSettingString("AnchorDatas");
            // Once the list is cached, it is not fetched again here; clearing AnchorDatas forces a
            // new download.
            if (anchorDatas == null || "" == anchorDatas)
            {
                JObject result = await RequestApi.GetAnchors(null);
                if (!result["status"].ToString().Equals("0"))
                {
                    // Nothing is cached on failure, so the list stays empty and the next load asks
                    // the server again.
                    return;
                }
                // The data array is stored as compact JSON text and parsed below, so fresh and
                // cached data go through the same path.
                anchorDatas = result["data"].ToString(Formatting.None);
                UserInfo.UpdateSettingString("AnchorDatas", anchorDatas);
            }
            anchorList.ItemsSource = JArray.Parse(anchorDatas);
        }

        private void CloseDubbingAnchor(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.CloseDubbingAnchor();
        }
    }
}
