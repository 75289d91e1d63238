/*
 * Fills the background-music list for its dialog as soon as the view model is built. It asks the
 * server once and appends one model per entry of the answer's data array.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using 文字转语音.Api;
using 文字转语音.Models;

namespace 文字转语音.Common
{
    /// <summary>
    /// 背景音乐弹窗的ViewModel。
    /// </summary>
    public class BackgroundMusicViewModel : ViewModelBase
    {
        /// <summary>
        /// 服务器提供的背景音乐列表。
        /// </summary>
        public ObservableCollection<BackgroundMusicModel> BackgroundMusics { get; } = new ObservableCollection<BackgroundMusicModel>();

        public BackgroundMusicViewModel()
        {
            LoadBackgroundMusics();
        }

        /// <summary>
        /// Being async void, this returns to the constructor before the answer arrives, so the
        /// collection starts empty and fills later; a status other than "0" leaves it empty.
        /// </summary>
        private async void LoadBackgroundMusics()
        {
            JObject result = await RequestApi.GetBackgroundMusic(null);
            if (result["status"].ToString().Equals("0"))
            {
                foreach (JToken item in result["data"])
                {
                    BackgroundMusics.Add(new BackgroundMusicModel(item["id"].ToString(), item["name"].ToString(), item["url"].ToString()));
                }
            }
        }
    }
}
