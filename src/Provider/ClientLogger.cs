/*
 * Holds process-wide static settings that describe which client produced the current log.
 * MediaUploader reads the combined code and sends it to the server.
 */
namespace CommonTools.Provider
{
    public class ClientLogger
    {
        /// <summary>
        /// word服务
        /// </summary>
        public const string clientTypeWord = "1";
        /// <summary>
        /// 精灵服务
        /// </summary>
        public const string clientTypeSpirit = "2";
        /// <summary>
        /// 字幕助手服务
        /// </summary>
        public const string clientTypeSubtitle = "3";
        /// <summary>
        /// 手机服务
        /// </summary>
        public const string clientTypePhone = "4";
        public static string loguuid = "";

        /// <summary>
        /// 当前服务生成流水的父主类型，例如word=1
        /// </summary>
        public static string CurrentLogFatherType = clientTypeWord;
        /// <summary>
        /// 当前服务生成流水的子类型，即是否启用了远程服务
        /// </summary>
        public static string CurrentLogSonType = "0";
        /// <summary>
        /// 返回两位的编码
        /// </summary>
        public static string CurrentLogType
        {
            // A son type of "0" returns the father code alone; any other son type is appended to
            // it. So father "1" with son "0" gives "1", and with son "1" gives "11".
            get {
                if (CurrentLogSonType == "0")
                {
                    return CurrentLogFatherType;
                }
                return (CurrentLogFatherType+CurrentLogSonType);
            }
        }


    }
}
