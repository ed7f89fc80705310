namespace CommonTools
{
    public  class macPhone
    {
        /// <summary>
        /// .tspx文件
        /// 所有的识别文件
        /// </summary>
        public string soundKinds ="";
        /// <summary>
        /// .tsp文件
        /// 单个文件
        /// </summary>
        public  string singleTrackName ="";

    }
}
