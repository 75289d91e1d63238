/*
 * Keeps the chosen background music in one static slot and raises SendChanged with the new value
 * on every assignment, even when the same model or null is assigned again.
 */
using System;
using 文字转语音.Models;

namespace 文字转语音.Common
{
    /// <summary>
    /// 传递所选的背景音乐。
    /// </summary>
    public static class Delegate_BackgroundMusic
    {
        private static BackgroundMusicModel send;

        /// <summary>
        /// 背景音乐改变时触发。
        /// </summary>
        public static event Action<BackgroundMusicModel> SendChanged;

        /// <summary>
        /// 所选的背景音乐，赋值即通知监听者。
        /// </summary>
        public static BackgroundMusicModel Send
        {
            get { return send; }
            set
            {
                send = value;
                SendChanged?.Invoke(value);
            }
        }
    }
}
