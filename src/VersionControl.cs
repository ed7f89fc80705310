namespace CommonTools
{
    /// <summary>
    /// 版本信息
    /// </summary>
    public static class VersionControl
    {
        /// <summary>
        /// 当前版本号，即本程序集的版本
        /// </summary>
        public static string currentVersion = typeof(VersionControl).Assembly.GetName().Version.ToString();
    }
}
