/*
 * Plain data classes for a license response: a code and message, a tenant list, a name and a
 * company name, a client type, and a list of name/type pairs.
 */
using System.Collections.Generic;

namespace CommonTools
{
    public class LocationLicenseModel
    {
        public string code { get; set; }
        public string msg { get; set; }

        //租户
        public List<string> corplist { get; set; }

        public string name { get; set; }
        public string corpname { get; set; }

        //客户端类型 
        public string clientype { get; set; }
        //公司版特有的 版本类型列表
        public List<TypeModel> versionType { get; set; }
    }
    public class TypeModel
    {
        public string name { get; set; }
        public string type { get; set; }
    }
}
