/*
 * Holds two public, mutable static tag lists and, in AI_URL, an address fetched once from
 * GetConfigHelper on first use.
 */
using System.Collections.Generic;

namespace CommonTools
{
    //类
     public class AI_HotType
    {
         public static List<string> ValidType = new List<string>() { "ns", "nt", "nr", "nz", "nah", "nfydz", "najlx", "nfy", "njcy", "nay" };
         public static List<string> InValidType = new List<string>() { "w", "null" };
    }

     public class AI_URL
     {
        /// <summary>
        /// Read once when AI_URL is first touched; later config changes are not picked up.
        /// </summary>
        public static string URL = GetConfigHelper.GetWordSelfLearnServerIp();
         public static string PARAM = "text";
     }
}
