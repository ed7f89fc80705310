using System.Management.Instrumentation;

namespace CommonTools
{
    /// <summary>
    /// 客户端种类
    /// </summary>
    public class ClientType
    {
        /// <summary>
        /// 插件版本
        /// </summary>
        public static string AddIn = "AddIn";
        /// <summary>
        /// 精神速记
        /// </summary>
        public static string Spirit = "Spirit";
        /// <summary>
        /// 字幕版本
        /// </summary>
        public static string Subtitle = "Subtitle";
        /// <summary>
        /// 远程转写审委会
        /// </summary>
        public static string CommitteeAsr = "CommitteeAsr";
    }


    /// <summary>
    /// Numeric codes kept in step with ClientType, entry for entry, e.g. Subtitle maps to "3".
    /// </summary>
    public class ClientTypeCode
    {
        /// <summary>
        /// 插件版本
        /// </summary>
        public static string AddIn = "1";
        /// <summary>
        /// 精神速记
        /// </summary>
        public static string Spirit = "2";
        /// <summary>
        /// 字幕版本
        /// </summary>
        public static string Subtitle = "3";
        /// <summary>
        /// 远程转写审委会
        /// </summary>
        public static string CommitteeAsr = "4";

    }
}
