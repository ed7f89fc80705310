/*
 * Collects URL fragments for the platform and NLP endpoints, builds the local hot-word file paths,
 * and forms the client API base URL from the licensed platform address.
 */
using System;
using System.Security.Policy;

namespace CommonTools
{
    /// <summary>
    /// 静态URL说明：
    /// 1.一台服务器一个地址。
    /// 2.一个方法一个地址。
    /// 3.远程转写大厅功能一个地址。
    /// 因此：需要修改服务器的示例包含配置文件，客户端本地配置文件
    /// </summary>
    public class ConstStrings
    {
        public const string UrlHead = "http://";
        public const string UrlClientDirectory = "/asrServer/client/";
        public const string UrlLicenseDirectory = "/proxy/license/";
        public const string nlpParam = "/api/ner";
        public const string nlpPort = ":8080";
        public const string httpRoute = "getAllConfig";
        public const string JsonKey = "cName";
        /// <summary>
        /// Static initializers run in declaration order, so this folder is set before the two paths
        /// built from it; "ASR" is appended without a separator.
        /// </summary>
        public static string HotWordFodlerPath = PathProvider.Instance.getConfigDirectory() + "ASR";
        public static string LocalHotWordTextPath = HotWordFodlerPath + "\\hotword.txt";
        public static string TotalHotWordTextPath = HotWordFodlerPath + "\\totalHotword.txt";
        public const string HotWordUrl = "/asrServer/client/getAllHotword";

        public static string getClientUrl() 
        {
            if (String.IsNullOrEmpty(LicenseControl.PlatformIpAndPort))
            {
                MyLog.Log4.Log.Error("平台地址为空，这是一个无License的安装包，不能升级，不用激活");
            }
            return UrlHead + LicenseControl.PlatformIpAndPort + UrlClientDirectory ;
        }
    }
}
