using System.Windows.Forms;

namespace CommonTools
{
    public static class ConfigSetting
    {
        public static string StartAsrExeName = "AsrRemoteServer";
        public static string AsrTpye = "1";
        public static string AsrTpye_SWH = "2";
        public static string StartBy = "AddIn";
        public static int AliEngine = 4;
        public static string ServerPort = ":8198";
        public static string ServerProtocol = "ws://";
        /// <summary>
        /// Built from ServerPort once at type load; assigning ServerPort later does not change this
        /// value.
        /// </summary>
        public static string IpAndPort = "127.0.0.1" + ServerPort;
        public static string ServerIp = "127.0.0.1";
        public static string StartMessage = "开始识别";
        public static string StopMessage = "结束识别";

        public static string HotWrodCommand = "command#hotword#";

        public static string JsonText = "text";
        public static string JsonStatus = "status_code";

        public static string OpenAsrString = "开始识别成功";
        public static string CloseAsrString = "结束识别成功";
        public static string hotwordPostString = "热词传递成功";
        /// <summary>
        /// Sent as the marker that closes a recognition session.
        /// </summary>
        public static string CloseAsrSign = "ffffffff";
    }
}
