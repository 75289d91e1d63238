/*
 * Plays one audio source at a time per player instance. Play disposes the previous reader and
 * output before opening the new one, and DisPose stops and releases both. NAudioBgmPlayerUtil is a
 * second instance with its own fields, so background music can play alongside the main player.
 */
using NAudio.Wave;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 音频播放器（本地路径或http地址），同时只播放一个。
    /// </summary>
    public class NAudioPlayerUtil
    {
        /// <summary>
        /// This shared instance is used by both the works list and the cut-audio preview, so
        /// starting one replaces the other.
        /// </summary>
        public static NAudioPlayerUtil Instance { get; } = new NAudioPlayerUtil();

        private WaveOutEvent waveOut;

        private MediaFoundationReader reader;

        /// <summary>
        /// Protected, so instances come only from the static Instance properties here and in the
        /// subclass.
        /// </summary>
        protected NAudioPlayerUtil()
        {
        }

        /// <summary>
        /// 停止之前的播放，播放url，loop为true时循环播放。
        /// </summary>
        public void Play(string url, bool loop)
        {
            DisPose();
            // MediaFoundationReader accepts either a local path or an http address.
            MediaFoundationReader audio = new MediaFoundationReader(url);
            WaveOutEvent player = new WaveOutEvent();
            player.Init(audio);
            player.PlaybackStopped += (s, e) =>
            {
                // 自然播完且仍是当前播放时才从头再播，DisPose停止的不再播
                if (loop && waveOut == player)
                {
                    audio.Position = 0;
                    player.Play();
                }
            };
            // The fields are set before playback starts, so the PlaybackStopped handler sees this
            // player as the current one.
            reader = audio;
            waveOut = player;
            player.Play();
        }

        /// <summary>
        /// 停止播放并释放。
        /// </summary>
        public void DisPose()
        {
            // waveOut is cleared before Stop, because Stop raises PlaybackStopped, and the loop
            // handler must already see that this player is no longer current or it would restart
            // it.
            WaveOutEvent player = waveOut;
            waveOut = null;
            player?.Stop();
            player?.Dispose();
            reader?.Dispose();
            reader = null;
        }
    }

    /// <summary>
    /// 背景音乐播放器。
    /// </summary>
    public class NAudioBgmPlayerUtil : NAudioPlayerUtil
    {
        /// <summary>
        /// The new modifier hides the base Instance, so the two Instance properties return two
        /// separate players.
        /// </summary>
        public static new NAudioBgmPlayerUtil Instance { get; } = new NAudioBgmPlayerUtil();
    }
}
