/*
 * Reads and writes the appSettings section of the program's configuration file, which other files
 * use both for settings and as a local cache.
 */
using System.Configuration;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 读写App.config中appSettings的本地设置。
    /// </summary>
    public static class UserInfo
    {
        /// <summary>
        /// 读取设置，没有该键时返回null。
        /// </summary>
        public static string GetSettingString(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// 修改或新增设置，保存后刷新，下次读取即为新值。
        /// </summary>
        public static void UpdateSettingString(string key, string value)
        {
            // Writes go to the executable's configuration file. AppSettings reads are cached, so
            // RefreshSection is needed before GetSettingString sees the new value.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // A missing key is added and an existing key is overwritten, so the first write and
            // later writes both work.
            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
