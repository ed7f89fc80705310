/*
 * Holds four fixed hot-word lists and merges them into one cached list on the first call of
 * GetHotWordTable. Every later call returns that cached list.
 */
using System.Collections.Generic;

namespace CourHotword
{
    public partial class CourHotword
    {
        // 第一类别
        static readonly List<string> HotWordTableFirst = new List<string>
        {
            "6611人体","损害动", "5427企业", "2991履行", "2779毒品", 
            "2651中国", "2635抢劫", "2044交通事故", "1740加工承揽合同","1615使用权", 
            "1593回购","1347社会", "1181封建迷信","1077董事","1057安乐死",
        };

        // 第二类别
        static readonly List<string> HotWordTableSecond = new List<string>
        {
            "2988中级人民法院","552994号", "3872月", "3454人","2362尸体", 
            "2289第","1965人数","1844出口退税","1534国际贸易","1454气侮辱", 
            "1429注射器","1368人享有","1321事实婚姻","1067澳门特别行政区回归祖国",
        };

        // 第三类别
        static readonly List<string> HotWordTableThird = new List<string>
        {
            "罪犯","维修", "股票", "禁毒", "毒品",
            "离婚", "著作权", "同居", "遗嘱", "再审",
            "卖淫女","他物权","自物权","卖淫嫖娼", "所有权",
            "国有资产", "注射毒品", "社会治安", "强制隔离戒毒", "侵害名称权",
            "侵害债权", "侵犯他人著作权","临时占用河道管理范围内土地","企业战略管理的基本理论","企业战略控制论",
            "侵犯著作权","侵犯著作权罪","卖淫、嫖娼人员","卖淫、嫖娼活动","卖淫等丑恶现象",
            "嫖娼人员","宣传淫秽用品","实质性审查原则","广告经营者","广告发布者",
            "广告客户","广告活动","广告侵权","广告审查原则","广告折扣",
            "广条费","权利主体","权利能力","权利客体","权利人",
            "权力滥用","权责利统一原则","权益","权益保护原则","权周使用者",
        };

        // 地址
        static readonly List<string> HotWordTableAddress = new List<string>
        {
            "锡林郭勒盟", "海北藏族自治州", "和田地区", "海北","阿克苏",
            "可可托海", "甘孜藏族自治州", "伊犁哈萨克自治州", "德宏傣族景颇族自治州", "图木舒克",
        };

        // 是否已经设置过全部热词了
        private static List<string> allHotWordTable;

        // 获取全部热词，可以用来将自定义词设置到搜索器中
        public static List<string> GetHotWordTable () {
            // 合并词表
            if (allHotWordTable == null) {
                // The cache is built only while it is null, so the four AddRange calls run once
                // and later calls skip them.
                allHotWordTable = new List<string>();
                // The merged order follows these calls: first, second, third, then address
                // entries. AddRange keeps duplicates, so a word in two tables would appear twice.
                allHotWordTable.AddRange(HotWordTableFirst);
                allHotWordTable.AddRange(HotWordTableSecond);
                allHotWordTable.AddRange(HotWordTableThird);
                allHotWordTable.AddRange(HotWordTableAddress);
            }

            // Every call returns this same list object, so any change a caller makes to it is seen
            // by all later callers.
            return allHotWordTable;
        }
    }

}
