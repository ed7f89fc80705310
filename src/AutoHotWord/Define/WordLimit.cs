/*
 * Holds mutable static thresholds, MinLength 2, MinCount 3 and NrLength 2, shared process-wide.
 */
namespace CommonTools.AutoHotWord.Define
{
    /****
     * 热词设置的最大长度和最小次数的限定范围
     * *************/
    public class WordLimit
    {
        public static int MinLength = 2;
        public static int MinCount = 3;
        /// <summary>
        /// 识别到人名的最小长度
        /// </summary>
        public static int NrLength = 2;
    }
}
