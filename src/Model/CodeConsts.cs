/*
 * Holds string codes for yes and no ("1", "2") and textual booleans.
 */
using System.Web;

namespace CommonTools.Model
{
    public  class CodeConsts
    {
        public static string YES = "1";
        public static string NO = "2";
        public static string TRUE = "true";
        public static string FALSE = "false";
    }
}
