namespace CommonTools.Model
{
    /// <summary>
    /// 授权验证的返回结果模型
    /// </summary>
    public class CorpModel
    {
        /// <summary>
        /// 获取授权结果的成功
        /// </summary>
        public const string successCode = "success";
        /// <summary>
        /// 获取授权结果的失败
        /// </summary>
        public const string errorCode = "error";
        /// <summary>
        /// code
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// type 和获取elevens的授权识别地址code是一样的
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="code">code</param>
        /// <param name="type">type</param>
        /// <param name="msg">描述</param>
        public CorpModel(string code, int type, string msg, string url)
        {
            // The parameter order is code, type, msg, url; swapping the two strings still
            // compiles.
            this.code = code;
            this.type = type;
            this.msg = msg;
            this.url = url;
        }
        /// <summary>
        /// 拥有该授权的地址
        /// </summary>
        public string url { get; set; }

    }

}
