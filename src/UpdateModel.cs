/*
 * Holds an update result made up of a status code, a numeric type, a message and a URL.
 */
namespace CommonTools
{
    public class UpdateModel
    {
        public const string successCode = "success";
        public const string errorCode = "error";
        public const string failCode = "fail";
        public string code { get; set; }
        public int type { get; set; }
        public string msg { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Stores code exactly as given, without checking it against the three constants above.
        /// </summary>
        public UpdateModel(string code, int type, string msg, string url)
        {
            this.code = code;
            this.type = type;
            this.msg = msg;
            this.url = url;
        }
    }
}
