namespace 文字转语音.Common
{
    /// <summary>
    /// 程序运行期间共用的数据。
    /// </summary>
    public static class APP
    {
        /// <summary>
        /// 当前登录用户的ID。
        /// </summary>
        public static string UserId { get; set; }
    }
}
