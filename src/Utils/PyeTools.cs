/*
 * Holds one helper that reads a query parameter from a URL.
 */
using System;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 常用工具方法。
    /// </summary>
    public static class PyeTools
    {
        /// <summary>
        /// 取url中的参数值（#之前），没有该参数时返回string.Empty。
        /// </summary>
        public static string GetQueryString(string name, string url)
        {
            // For example, name "code" and url "a?x=1&code=AB%20C#f" drops "#f", matches
            // "code=AB%20C" and returns "AB C". A pair without "=" is skipped, and the first match
            // wins.
            string query = url.Split('#')[0];
            int index = query.IndexOf('?');
            if (index < 0)
            {
                return string.Empty;
            }
            foreach (string pair in query.Substring(index + 1).Split('&'))
            {
                string[] keyValue = pair.Split(new[] { '=' }, 2);
                if (keyValue[0] == name && keyValue.Length == 2)
                {
                    return Uri.UnescapeDataString(keyValue[1]);
                }
            }
            return string.Empty;
        }
    }
}
