/*
 * Maps map point-of-interest category codes to Chinese names, in-group labels, parent group names,
 * a header-or-member flag and day or night icon resource paths, and maps names back to codes. Each
 * code-taking method reads its argument as a decimal integer, rewrites it as lowercase hex and
 * switches on that text. GetPOICodeByName goes the other way and returns decimal text that the
 * other methods accept. The methods share no state except the constant URI prefix used by the two
 * icon lookups, so they can be called in any order. Every method except GetPOIClass catches parse
 * failures and returns "" or a fallback icon path instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// Static lookups for map categories. Callers pass each code as the decimal form of a hex
    /// value. Names, labels and icon paths are keyed on the lowercase hex form of that value.
    /// </summary>
    public static class POICodeToNameConverter
    {
        #region Private Fields

        /// <summary>
        /// Prefix of a Silverlight component URI, so icon paths resolve to resources built into
        /// that assembly. For example, it yields
        /// "/Rendarix.View.ValdeVex;component/Images/POI/Day/0x1000.png".
        /// </summary>
        private const string AssemblyName = "/Rendarix.View.ValdeVex;component";

        #endregion

        #region Public Static Methods

        //POICodetoName
        public static string GetPOITypeName(string POITypeCode)
        {
            // Returns the Chinese name of a category code, or "" when the code is unknown or
            // cannot be parsed. A null code is read as 0 and so gives "". An empty or non-numeric
            // string throws FormatException, and an out-of-range one throws OverflowException;
            // both are caught and also give "".
            try
            {
                // Codes arrive as decimal strings but are matched in hexadecimal. Convert.ToInt32
                // parses base ten, and Convert.ToString(value, 16) writes lowercase hex with no
                // prefix and no leading zeros, so "41344" becomes "a180". Every case key in this
                // file must follow that form, because an uppercase or zero-padded key would never
                // match. A negative value comes out in two's complement (-1 gives "ffffffff"), so
                // it is treated as unknown.
                string sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16);
                // Top-level groups sit on multiples of 0x1000 (0x1000 餐饮, 0x2000 娱乐, and so on),
                // and their sub-categories lie above them in the same block. 0xbf80 is a second
                // header inside the 0xb000 block, with 0xbf81–0xbf90 as its members. "其他" is the
                // name of both 0x2f80 and 0xc000.
                switch (sTemp)
                {
                    // Example: "4096" parses to 4096, which is 0x1000 and prints as "1000", so the
                    // result is 餐饮. Each key appears once, because duplicate case labels do not
                    // compile. A name may repeat across keys, as 其他 does, but a key cannot carry
                    // two names. The order of the cases has no effect on which one matches, so
                    // grouping them by block only helps reading.
                    case "1000": return "餐饮";
                    case "1080": return "餐厅";
                    case "1100": return "快餐";
                    case "1180": return "茶楼咖啡";
                    case "1200": return "酒吧";
                    case "2000": return "娱乐";
                    case "2080": return "广场";
                    case "2100": return "公园";
                    case "2180": return "游乐园";
                    case "2200": return "动植物园";
                    case "2280": return "水族馆";
                    case "2380": return "影剧院";
                    case "2400": return "娱乐城";
                    case "2480": return "游艺厅";
                    // The key is "2f80" with a lowercase f because that is how Convert writes
                    // 12160. An uppercase "2F80" label would never match, even though the icon
                    // file for this code is named 0x2F80.png.
                    case "2f80": return "其他";
                    case "3000": return "汽车";
                    case "3080": return "加油站";
                    // 0x3090 (12432) is one of the keys that is not a multiple of 0x80, along with
                    // 0x5081–0x508f, 0xa302 and 0xbf81–0xbf90. Keys are matched as whole strings,
                    // so a code between two keys, such as 12433 ("3091"), matches nothing and
                    // gives "".
                    case "3090": return "加电站";
                    case "3100": return "停车场";
                    case "3180": return "汽车服务";
                    case "4000": return "交通";
                    case "4080": return "机场";
                    case "4180": return "火车站";
                    case "4200": return "城铁站";
                    case "4280": return "汽车站";
                    case "4300": return "公交车站";
                    case "4500": return "码头";
                    case "4680": return "服务区";
                    case "4700": return "收费站";
                    case "4780": return "售票处";
                    case "4800": return "高速出入口";
                    case "4880": return "公路服务站";
                    case "4900": return "地铁出入口";
                    case "5000": return "旅游住宿";
                    // 0x5081–0x5084 and 0x508f sit just above 0x5080, the way 0xbf81–0xbf90 sit
                    // above 0xbf80. Even so, only 0xbf80 is listed as a header in GetPOIClass, and
                    // 0x5080 gets class 1 there. Example: "20609" is 0x5081 and gives 五星级酒店.
                    case "5080": return "宾馆酒店";
                    case "5081": return "五星级酒店";
                    case "5082": return "四星级酒店";
                    case "5083": return "三星级酒店";
                    case "5084": return "连锁酒店";
                    case "508f": return "其他酒店";
                    case "5180": return "度假村";
                    case "5200": return "景点";
                    case "5280": return "旅行社";
                    case "6000": return "购物";
                    case "6080": return "综合商场";
                    case "6100": return "专营店";
                    case "6180": return "超市";
                    case "6200": return "便利店";
                    case "7000": return "生活服务";
                    case "7080": return "银行";
                    // ATM is the only Latin name in the table. GetPOICodeByName matches names
                    // exactly, so only the uppercase text returned here maps back to 0x7100.
                    // Lowercase "atm" does not.
                    case "7100": return "ATM";
                    case "7180": return "电信";
                    case "7200": return "邮局";
                    case "7280": return "证券";
                    case "7300": return "保险";
                    case "7800": return "美容美发";
                    case "7880": return "洗浴";
                    case "7900": return "影楼彩扩";
                    case "7980": return "物流快递";
                    case "7a00": return "投资公司";
                    case "7a80": return "中介";
                    case "7b00": return "家政搬家";
                    case "7b80": return "装潢广告";
                    case "7f80": return "其他服务";
                    case "8000": return "运动";
                    case "8080": return "运动场馆";
                    case "8100": return "健身中心";
                    case "8180": return "高尔夫";
                    case "9000": return "医疗";
                    case "9080": return "医院";
                    case "9100": return "诊所";
                    case "9180": return "药店";
                    case "9200": return "宠物医院";
                    case "9280": return "防疫站";
                    case "9380": return "血液中心";
                    case "a000": return "科教文化";
                    case "a080": return "科研机构";
                    case "a100": return "大学";
                    case "a180": return "中学";
                    case "a200": return "小学";
                    case "a280": return "幼儿园";
                    // 0xa302 (41730) breaks the 0x80 spacing used by its neighbours 0xa280 and
                    // 0xa380. A lookup of 0xa300 (41728) finds no key and gives "".
                    case "a302": return "职业学校";
                    case "a380": return "特殊学校";
                    case "a500": return "博物馆";
                    case "a580": return "图书馆";
                    case "a600": return "文化广场";
                    case "a780": return "宗教";
                    case "a800": return "出版社";
                    case "a880": return "电视台";
                    case "b000": return "公共";
                    case "b080": return "政府机关";
                    case "b100": return "公安机关";
                    case "b180": return "司法机关";
                    case "b200": return "涉外机构";
                    case "b280": return "驻地机构";
                    case "b300": return "社会团体";
                    case "b780": return "福利院";
                    case "b800": return "事务所";
                    case "b880": return "公共厕所";
                    case "b900": return "殡仪馆";
                    // 0xbf80 (49024) has the full name 行政中心 here. GetPOIChildTypeName labels it
                    // "全部", and GetBigTypeName returns this same 行政中心 for every code whose hex
                    // form starts with bf.
                    case "bf80": return "行政中心";
                    case "bf81": return "敏感岛屿";
                    case "bf82": return "首都";
                    case "bf83": return "省直辖市";
                    case "bf84": return "省会";
                    case "bf85": return "市";
                    case "bf86": return "区县";
                    case "bf87": return "乡镇";
                    case "bf88": return "村";
                    case "bf89": return "特别行政区";
                    case "bf90": return "国家";
                    case "c000": return "其他";
                    case "c180": return "公司";
                    case "c200": return "企业";
                    case "c280": return "小区";
                    case "c300": return "大厦";
                    case "c400": return "地标";
                    case "c480": return "立交桥";
                    case "c500": return "山脉";
                    // 0xc600–0xc780 have names here and reverse entries in GetPOICodeByName, and
                    // GetBigTypeName puts them under 其他 by their leading c. Example: "50688" is
                    // 0xc600 and gives 路线编号.
                    case "c600": return "路线编号";
                    case "c680": return "国道编号";
                    case "c700": return "省道编号";
                    case "c780": return "县道编号";
                    default: break;
                }
            }
            catch
            {
            }
            // Reached for unknown codes and after any parse failure, so callers get "" rather than
            // an exception.
            return "";
        }


        /// <summary>
        /// Reverse of GetPOITypeName. The argument is a Chinese name, whatever the parameter is
        /// called, and the result is the code as a decimal string, e.g. "餐厅" gives 0x1080, which is
        /// returned as "4224".
        /// </summary>
        public static string GetPOICodeByName(string POITypeCode)
        {
            // Every branch of the switch below assigns sCode, the default included, so this null
            // is always replaced and Int32.Parse is never called with null.
            string sCode = null;
            // A null name matches no case and goes to default, like any name missing from this
            // table.
            switch (POITypeCode)
            {
                // A C# string switch compares the whole text exactly and case-sensitively, so a
                // name with surrounding spaces or in any other form matches no case. Example: "餐饮"
                // sets "1000", which the parse below turns into "4096".
                case "餐饮": sCode = "1000"; break;
                case "餐厅": sCode = "1080"; break;
                case "快餐": sCode = "1100"; break;
                case "茶楼咖啡": sCode = "1180"; break;
                case "酒吧": sCode = "1200"; break;
                case "娱乐": sCode = "2000"; break;
                case "广场": sCode = "2080"; break;
                case "公园": sCode = "2100"; break;
                case "游乐园": sCode = "2180"; break;
                case "动植物园": sCode = "2200"; break;
                case "水族馆": sCode = "2280"; break;
                case "影剧院": sCode = "2380"; break;
                case "娱乐城": sCode = "2400"; break;
                case "游艺厅": sCode = "2480"; break;
                // "其他" resolves only to 0x2f80 (12160). 0xc000 has the same name in GetPOITypeName
                // but no entry here, so turning 49152 into a name and back gives 12160.
                case "其他": sCode = "2f80"; break;
                case "汽车": sCode = "3000"; break;
                case "加油站": sCode = "3080"; break;
                case "加电站": sCode = "3090"; break;
                case "停车场": sCode = "3100"; break;
                case "汽车服务": sCode = "3180"; break;
                case "交通": sCode = "4000"; break;
                case "机场": sCode = "4080"; break;
                case "火车站": sCode = "4180"; break;
                case "城铁站": sCode = "4200"; break;
                case "汽车站": sCode = "4280"; break;
                case "公交车站": sCode = "4300"; break;
                case "码头": sCode = "4500"; break;
                case "服务区": sCode = "4680"; break;
                case "收费站": sCode = "4700"; break;
                case "售票处": sCode = "4780"; break;
                case "高速出入口": sCode = "4800"; break;
                case "公路服务站": sCode = "4880"; break;
                case "地铁出入口": sCode = "4900"; break;
                case "旅游住宿": sCode = "5000"; break;
                case "宾馆酒店": sCode = "5080"; break;
                // Example: "五星级酒店" sets "5081". 0x5081 is 20480 + 128 + 1, so the result is
                // "20609", which GetPOITypeName turns back into 五星级酒店.
                case "五星级酒店": sCode = "5081"; break;
                case "四星级酒店": sCode = "5082"; break;
                case "三星级酒店": sCode = "5083"; break;
                case "连锁酒店": sCode = "5084"; break;
                case "其他酒店": sCode = "508f"; break;
                case "度假村": sCode = "5180"; break;
                case "景点": sCode = "5200"; break;
                case "旅行社": sCode = "5280"; break;
                case "购物": sCode = "6000"; break;
                case "综合商场": sCode = "6080"; break;
                case "专营店": sCode = "6100"; break;
                case "超市": sCode = "6180"; break;
                case "便利店": sCode = "6200"; break;
                case "生活服务": sCode = "7000"; break;
                case "银行": sCode = "7080"; break;
                // Only the exact uppercase text "ATM" matches. The result is "28928", the decimal
                // form of 0x7100.
                case "ATM": sCode = "7100"; break;
                case "电信": sCode = "7180"; break;
                case "邮局": sCode = "7200"; break;
                case "证券": sCode = "7280"; break;
                case "保险": sCode = "7300"; break;
                case "美容美发": sCode = "7800"; break;
                case "洗浴": sCode = "7880"; break;
                case "影楼彩扩": sCode = "7900"; break;
                case "物流快递": sCode = "7980"; break;
                case "投资公司": sCode = "7a00"; break;
                case "中介": sCode = "7a80"; break;
                case "家政搬家": sCode = "7b00"; break;
                case "装潢广告": sCode = "7b80"; break;
                case "其他服务": sCode = "7f80"; break;
                case "运动": sCode = "8000"; break;
                case "运动场馆": sCode = "8080"; break;
                case "健身中心": sCode = "8100"; break;
                case "高尔夫": sCode = "8180"; break;
                case "医疗": sCode = "9000"; break;
                case "医院": sCode = "9080"; break;
                case "诊所": sCode = "9100"; break;
                case "药店": sCode = "9180"; break;
                case "宠物医院": sCode = "9200"; break;
                case "防疫站": sCode = "9280"; break;
                case "血液中心": sCode = "9380"; break;
                case "科教文化": sCode = "a000"; break;
                case "科研机构": sCode = "a080"; break;
                case "大学": sCode = "a100"; break;
                case "中学": sCode = "a180"; break;
                case "小学": sCode = "a200"; break;
                case "幼儿园": sCode = "a280"; break;
                case "职业学校": sCode = "a302"; break;
                case "特殊学校": sCode = "a380"; break;
                case "博物馆": sCode = "a500"; break;
                case "图书馆": sCode = "a580"; break;
                case "文化广场": sCode = "a600"; break;
                case "宗教": sCode = "a780"; break;
                case "出版社": sCode = "a800"; break;
                case "电视台": sCode = "a880"; break;
                case "公共": sCode = "b000"; break;
                case "政府机关": sCode = "b080"; break;
                case "公安机关": sCode = "b100"; break;
                case "司法机关": sCode = "b180"; break;
                case "涉外机构": sCode = "b200"; break;
                case "驻地机构": sCode = "b280"; break;
                case "社会团体": sCode = "b300"; break;
                case "福利院": sCode = "b780"; break;
                case "事务所": sCode = "b800"; break;
                case "公共厕所": sCode = "b880"; break;
                case "殡仪馆": sCode = "b900"; break;
                // 行政中心 gives 0xbf80, returned as "49024". It is the only name in the b block whose
                // code GetPOIClass treats as a header.
                case "行政中心": sCode = "bf80"; break;
                case "敏感岛屿": sCode = "bf81"; break;
                case "首都": sCode = "bf82"; break;
                case "省直辖市": sCode = "bf83"; break;
                case "省会": sCode = "bf84"; break;
                case "市": sCode = "bf85"; break;
                case "区县": sCode = "bf86"; break;
                case "乡镇": sCode = "bf87"; break;
                case "村": sCode = "bf88"; break;
                case "特别行政区": sCode = "bf89"; break;
                case "国家": sCode = "bf90"; break;
                case "公司": sCode = "c180"; break;
                case "企业": sCode = "c200"; break;
                case "小区": sCode = "c280"; break;
                case "大厦": sCode = "c300"; break;
                case "地标": sCode = "c400"; break;
                case "立交桥": sCode = "c480"; break;
                case "山脉": sCode = "c500"; break;
                case "路线编号": sCode = "c600"; break;
                case "国道编号": sCode = "c680"; break;
                case "省道编号": sCode = "c700"; break;
                case "县道编号": sCode = "c780"; break;
                // Names the table lacks land here. They include the "全部" label that
                // GetPOIChildTypeName returns for every group header, so that label cannot be
                // turned back into a code. The header's full name from GetPOITypeName is needed
                // instead, and for 0xc000 even that name resolves to 0x2f80.
                default:
                    sCode = "";
                    break;
            }
            // This is set on both the success path and the failure path, so the method returns
            // either decimal text or "", never null.
            string sResult;
            try
            {
                // Reparses the hex code and writes it back in decimal, so the result has the same
                // form the other lookups take as input, e.g. "a302" becomes "41730". An empty
                // sCode makes Int32.Parse throw FormatException, and the catch turns that into "".
                sResult = Int32.Parse(sCode, System.Globalization.NumberStyles.HexNumber).ToString();
            }
            catch
            {
                sResult = "";
            }
            // Callers can spot an unknown name by the empty result. No table code is 0, and every
            // known name yields a non-empty decimal string.
            return sResult;
        }


        /// <summary>
        /// Returns a code's label as shown within its group. Group headers, including 0xbf80, give
        /// "全部" (all), and sub-categories give their own name. Parsing and failure rules are the
        /// same as in GetPOITypeName: unknown, null or unparsable codes give "".
        /// </summary>
        public static string GetPOIChildTypeName(string POITypeCode)
        {
            // The try covers both the parse and the switch, and the empty catch falls through to
            // the shared "" return, the same as in GetPOITypeName.
            try
            {
                // Same decimal-to-hex conversion as GetPOITypeName, e.g. "20480" becomes "5000",
                // which gives "全部".
                string sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16);
                // Keys here follow GetPOITypeName. Only the header keys change, to "全部", and each
                // member key listed keeps the same text it has there.
                switch (sTemp)
                {
                    // Exactly thirteen keys give "全部": the twelve multiples of 0x1000 from 0x1000
                    // to 0xc000, plus 0xbf80. GetPOIClass returns 0 for exactly the same set, so a
                    // key added to one list needs the matching change in the other.
                    case "1000": return "全部";
                    case "1080": return "餐厅";
                    case "1100": return "快餐";
                    case "1180": return "茶楼咖啡";
                    case "1200": return "酒吧";
                    case "2000": return "全部";
                    case "2080": return "广场";
                    case "2100": return "公园";
                    case "2180": return "游乐园";
                    case "2200": return "动植物园";
                    case "2280": return "水族馆";
                    case "2380": return "影剧院";
                    case "2400": return "娱乐城";
                    case "2480": return "游艺厅";
                    // Here 其他 belongs only to 0x2f80, because 0xc000 gives "全部" instead. In
                    // GetPOITypeName both keys share 其他.
                    case "2f80": return "其他";
                    case "3000": return "全部";
                    case "3080": return "加油站";
                    case "3090": return "加电站";
                    case "3100": return "停车场";
                    case "3180": return "汽车服务";
                    case "4000": return "全部";
                    case "4080": return "机场";
                    case "4180": return "火车站";
                    case "4200": return "城铁站";
                    case "4280": return "汽车站";
                    case "4300": return "公交车站";
                    case "4500": return "码头";
                    case "4680": return "服务区";
                    case "4700": return "收费站";
                    case "4780": return "售票处";
                    case "4800": return "高速出入口";
                    case "4880": return "公路服务站";
                    case "4900": return "地铁出入口";
                    case "5000": return "全部";
                    case "5081": return "五星级酒店";
                    case "5082": return "四星级酒店";
                    case "5083": return "三星级酒店";
                    case "5084": return "连锁酒店";
                    case "508f": return "其他酒店";
                    case "5180": return "度假村";
                    case "5200": return "景点";
                    case "5280": return "旅行社";
                    case "6000": return "全部";
                    case "6080": return "综合商场";
                    case "6100": return "专营店";
                    case "6180": return "超市";
                    case "6200": return "便利店";
                    case "7000": return "全部";
                    case "7080": return "银行";
                    case "7100": return "ATM";
                    case "7180": return "电信";
                    case "7200": return "邮局";
                    case "7280": return "证券";
                    case "7300": return "保险";
                    case "7800": return "美容美发";
                    case "7880": return "洗浴";
                    case "7900": return "影楼彩扩";
                    case "7980": return "物流快递";
                    case "7a00": return "投资公司";
                    case "7a80": return "中介";
                    case "7b00": return "家政搬家";
                    case "7b80": return "装潢广告";
                    case "7f80": return "其他服务";
                    case "8000": return "全部";
                    case "8080": return "运动场馆";
                    case "8100": return "健身中心";
                    case "8180": return "高尔夫";
                    case "9000": return "全部";
                    case "9080": return "医院";
                    case "9100": return "诊所";
                    case "9180": return "药店";
                    case "9200": return "宠物医院";
                    case "9280": return "防疫站";
                    case "9380": return "血液中心";
                    case "a000": return "全部";
                    case "a080": return "科研机构";
                    case "a100": return "大学";
                    case "a180": return "中学";
                    case "a200": return "小学";
                    case "a280": return "幼儿园";
                    case "a302": return "职业学校";
                    case "a380": return "特殊学校";
                    case "a500": return "博物馆";
                    case "a580": return "图书馆";
                    case "a600": return "文化广场";
                    case "a780": return "宗教";
                    case "a800": return "出版社";
                    case "a880": return "电视台";
                    case "b000": return "全部";
                    case "b080": return "政府机关";
                    case "b100": return "公安机关";
                    case "b180": return "司法机关";
                    case "b200": return "涉外机构";
                    case "b280": return "驻地机构";
                    case "b300": return "社会团体";
                    case "b780": return "福利院";
                    case "b800": return "事务所";
                    case "b880": return "公共厕所";
                    case "b900": return "殡仪馆";
                    case "bf80": return "全部";
                    case "bf81": return "敏感岛屿";
                    case "bf82": return "首都";
                    case "bf83": return "省直辖市";
                    case "bf84": return "省会";
                    case "bf85": return "市";
                    case "bf86": return "区县";
                    case "bf87": return "乡镇";
                    case "bf88": return "村";
                    case "bf89": return "特别行政区";
                    case "bf90": return "国家";
                    case "c000": return "全部";
                    case "c180": return "公司";
                    case "c200": return "企业";
                    case "c280": return "小区";
                    case "c300": return "大厦";
                    case "c400": return "地标";
                    case "c480": return "立交桥";
                    case "c500": return "山脉";
                    case "c600": return "路线编号";
                    case "c680": return "国道编号";
                    case "c700": return "省道编号";
                    case "c780": return "县道编号";
                    default: break;
                }
            }
            catch
            {
            }
            // Unknown keys, negative values (printed as eight hex digits) and caught parse
            // failures all end here.
            return "";
        }

        /// <summary>
        /// Returns the parent group name using only the first hex digit, so every sub-category maps
        /// to its group, e.g. 0x9180 gives "医疗". The length is not checked: 16 (hex "10") also
        /// gives "餐饮", and 65536 (hex "10000") does too. A leading digit of 0 or d–f, a null code
        /// and unparsable input all give "".
        /// </summary>
        public static string GetBigTypeName(string POITypeCode)
        {
            try
            {
                // Only the hex characters are needed here, e.g. "49029" becomes ['b','f','8','5'].
                char[] sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16).ToCharArray();
                // Convert.ToString never returns an empty string for an int, since zero prints as
                // "0", so index 0 always exists. Only the b case reads a second character.
                // Example: "36736" is 0x8f80, and its first digit 8 gives 运动, although 0x8f80
                // itself has no name in GetPOITypeName.
                switch (sTemp[0])
                {
                    // Example: "4224" is 0x1080, whose first digit 1 gives 餐饮. Every value whose
                    // hex form starts with 1 lands here, named or not.
                    case '1': return "餐饮";
                    case '2': return "娱乐";
                    case '3': return "汽车";
                    case '4': return "交通";
                    case '5': return "旅游住宿";
                    case '6': return "购物";
                    case '7': return "生活服务";
                    case '8': return "运动";
                    case '9': return "医疗";
                    // Digits a to c are matched in lowercase because Convert.ToString with base 16
                    // writes lowercase. An uppercase label would never be hit.
                    case 'a': return "科教文化";
                    case 'b':
                        // In the b block the second hex digit splits 0xbf80–0xbf90 (行政中心) from the
                        // rest (公共), e.g. 0xbf85 gives 行政中心 and 0xb880 gives 公共. A value whose hex
                        // form is just "b" (11) has no second character. The
                        // IndexOutOfRangeException is caught below, and "" is returned.
                        if (sTemp[1] == 'f')
                            return "行政中心";
                        else
                            return "公共";
                    // Example: "12160" is 0x2f80, which GetPOITypeName calls 其他, but its first
                    // digit 2 puts it under 娱乐 here. In this method only values starting with c
                    // return 其他, among them 0xc000 and the route-number entries.
                    case 'c': return "其他";
                    default: break;
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Returns 0 for group headers and 1 for everything else, including unknown codes and a
        /// null code, which Convert.ToInt32 reads as 0. There is no try block here, unlike the
        /// other lookups. An empty, non-numeric or out-of-range string throws FormatException or
        /// OverflowException to the caller.
        /// </summary>
        public static int GetPOIClass(string POITypeCode)
        {
            // Example: "4096" prints "1000" and returns 0, while "4224" prints "1080" and returns
            // 1.
            string sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16);
            // The switch itself cannot throw, so the parse on the line above is the only point of
            // failure.
            switch (sTemp)
            {
                // These stacked labels share the single return 0 below, because a C# case section
                // may list several labels.
                case "1000":
                case "2000":
                case "3000":
                case "4000":
                case "5000":
                case "6000":
                case "7000":
                case "8000":
                case "9000":
                case "a000":
                case "b000":
                // 0xbf80 counts as a header although it lies inside the 0xb000 block. This matches
                // the second-digit split in GetBigTypeName and the "全部" label it gets in
                // GetPOIChildTypeName.
                case "bf80":
                case "c000": return 0;
                // Any other value returns 1. That includes 0x5080, which sits below 0x5081–0x508f,
                // codes with no name such as 0xd000 (53248), and negative numbers. A 1 therefore
                // does not mean the code is known.
                default: return 1;
            }
        }

        #region 图标

        /// <summary>
        /// Returns the night-mode icon URI for a code and never returns an empty string. Unknown
        /// codes and codes with no icon fall through to the 0xC000 icon. A null code, read as 0,
        /// gets the same icon, and so does unparsable input such as an empty or non-numeric string.
        /// </summary>
        public static string GetPOINightImageUrl(string POITypeCode)
        {
            // Unlike the name lookups, a failure here returns a usable path rather than "", so
            // callers always get a string to load.
            try
            {
                // Example: "4096" prints "1000" and returns
                // "/Rendarix.View.ValdeVex;component/Images/POI/Night/0x1000.png". Each path is
                // the prefix constant joined to a literal, so the file part is not built from the
                // key.
                string sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16);
                // Most group headers reuse a member's icon: 0x2000 uses 0x2380, 0x3000 uses
                // 0x3080, 0x5000 uses 0x5200, 0x7000 uses 0x7200, 0xa000 uses 0xa580 and 0xc000
                // uses 0xc180. Only 0x1000 and 0x6000 have their own. Keep these substitutions
                // identical in GetPOIDayImageUrl so the icon does not change between modes.
                switch (sTemp)
                {
                    case "1000": { return AssemblyName + "/Images/POI/Night/0x1000.png"; }
                    case "1080": { return AssemblyName + "/Images/POI/Night/0x1080.png"; }
                    case "1100": { return AssemblyName + "/Images/POI/Night/0x1100.png"; }
                    case "1180": { return AssemblyName + "/Images/POI/Night/0x1180.png"; }
                    case "1200": { return AssemblyName + "/Images/POI/Night/0x1200.png"; }
                    case "2000": { return AssemblyName + "/Images/POI/Night/0x2380.png"; }
                    case "2080": { return AssemblyName + "/Images/POI/Night/0x2080.png"; }
                    case "2100": { return AssemblyName + "/Images/POI/Night/0x2100.png"; }
                    case "2180": { return AssemblyName + "/Images/POI/Night/0x2180.png"; }
                    case "2200": { return AssemblyName + "/Images/POI/Night/0x2200.png"; }
                    case "2280": { return AssemblyName + "/Images/POI/Night/0x2280.png"; }
                    case "2380": { return AssemblyName + "/Images/POI/Night/0x2380.png"; }
                    case "2400": { return AssemblyName + "/Images/POI/Night/0x2400.png"; }
                    case "2480": { return AssemblyName + "/Images/POI/Night/0x2480.png"; }
                    // File names are literals and do not follow the case of the key. Key 2f80
                    // gives 0x2F80.png here, while 508f, 7b80 and a302 keep lowercase. The
                    // literal, not the key, decides the exact file name that is returned.
                    case "2f80": { return AssemblyName + "/Images/POI/Night/0x2F80.png"; }
                    case "3000": { return AssemblyName + "/Images/POI/Night/0x3080.png"; }
                    case "3080": { return AssemblyName + "/Images/POI/Night/0x3080.png"; }
                    case "3090": { return AssemblyName + "/Images/POI/Night/0x3090.png"; }
                    case "3100": { return AssemblyName + "/Images/POI/Night/0x3100.png"; }
                    case "3180": { return AssemblyName + "/Images/POI/Night/0x3180.png"; }
                    // 0x4000 also borrows a member's icon, 0x4080, so the 交通 header and the 机场
                    // entry draw the same image.
                    case "4000": { return AssemblyName + "/Images/POI/Night/0x4080.png"; }
                    case "4080": { return AssemblyName + "/Images/POI/Night/0x4080.png"; }
                    case "4180": { return AssemblyName + "/Images/POI/Night/0x4180.png"; }
                    // Some transit entries (0x4200, 0x4300, 0x4700, 0x4800, 0x4900) point into the
                    // Common folder, so one image serves both day and night. The day table must
                    // use the same Common paths.
                    case "4200": { return AssemblyName + "/Images/POI/Common/0x4200.png"; }
                    case "4280": { return AssemblyName + "/Images/POI/Night/0x4280.png"; }
                    case "4300": { return AssemblyName + "/Images/POI/Common/0x4300.png"; }
                    case "4500": { return AssemblyName + "/Images/POI/Night/0x4500.png"; }
                    case "4680": { return AssemblyName + "/Images/POI/Night/0x4680.png"; }
                    case "4700": { return AssemblyName + "/Images/POI/Common/0x4700.png"; }
                    case "4780": { return AssemblyName + "/Images/POI/Night/0x4780.png"; }
                    case "4800": { return AssemblyName + "/Images/POI/Common/0x4800.png"; }
                    case "4880": { return AssemblyName + "/Images/POI/Night/0x4880.png"; }
                    case "4900": { return AssemblyName + "/Images/POI/Common/0x4900.png"; }
                    case "5000": { return AssemblyName + "/Images/POI/Night/0x5200.png"; }
                    case "5080": { return AssemblyName + "/Images/POI/Night/0x5080.png"; }
                    case "5081": { return AssemblyName + "/Images/POI/Night/0x5081.png"; }
                    case "5082": { return AssemblyName + "/Images/POI/Night/0x5082.png"; }
                    case "5083": { return AssemblyName + "/Images/POI/Night/0x5083.png"; }
                    case "5084": { return AssemblyName + "/Images/POI/Night/0x5084.png"; }
                    case "508f": { return AssemblyName + "/Images/POI/Night/0x508f.png"; }
                    case "5180": { return AssemblyName + "/Images/POI/Night/0x5180.png"; }
                    case "5200": { return AssemblyName + "/Images/POI/Night/0x5200.png"; }
                    case "5280": { return AssemblyName + "/Images/POI/Night/0x5280.png"; }
                    case "6000": { return AssemblyName + "/Images/POI/Night/0x6000.png"; }
                    case "6080": { return AssemblyName + "/Images/POI/Night/0x6080.png"; }
                    case "6100": { return AssemblyName + "/Images/POI/Night/0x6100.png"; }
                    case "6180": { return AssemblyName + "/Images/POI/Night/0x6180.png"; }
                    case "6200": { return AssemblyName + "/Images/POI/Night/0x6200.png"; }
                    case "7000": { return AssemblyName + "/Images/POI/Night/0x7200.png"; }
                    case "7080": { return AssemblyName + "/Images/POI/Night/0x7080.png"; }
                    case "7100": { return AssemblyName + "/Images/POI/Night/0x7100.png"; }
                    case "7180": { return AssemblyName + "/Images/POI/Night/0x7180.png"; }
                    case "7200": { return AssemblyName + "/Images/POI/Night/0x7200.png"; }
                    case "7280": { return AssemblyName + "/Images/POI/Night/0x7280.png"; }
                    case "7300": { return AssemblyName + "/Images/POI/Night/0x7300.png"; }
                    case "7800": { return AssemblyName + "/Images/POI/Night/0x7800.png"; }
                    case "7880": { return AssemblyName + "/Images/POI/Night/0x7880.png"; }
                    case "7900": { return AssemblyName + "/Images/POI/Night/0x7900.png"; }
                    case "7980": { return AssemblyName + "/Images/POI/Night/0x7980.png"; }
                    case "7a00": { return AssemblyName + "/Images/POI/Night/0x7A00.png"; }
                    case "7a80": { return AssemblyName + "/Images/POI/Night/0x7A80.png"; }
                    case "7b00": { return AssemblyName + "/Images/POI/Night/0x7B00.png"; }
                    case "7b80": { return AssemblyName + "/Images/POI/Night/0x7b80.png"; }
                    case "7f80": { return AssemblyName + "/Images/POI/Night/0x7F80.png"; }
                    // 0x8000 reuses the 0x8080 image, and 0x9000 below reuses the 0x9080 image, in
                    // the same way as the headers named above.
                    case "8000": { return AssemblyName + "/Images/POI/Night/0x8080.png"; }
                    case "8080": { return AssemblyName + "/Images/POI/Night/0x8080.png"; }
                    case "8100": { return AssemblyName + "/Images/POI/Night/0x8100.png"; }
                    case "8180": { return AssemblyName + "/Images/POI/Night/0x8180.png"; }
                    case "9000": { return AssemblyName + "/Images/POI/Night/0x9080.png"; }
                    case "9080": { return AssemblyName + "/Images/POI/Night/0x9080.png"; }
                    case "9100": { return AssemblyName + "/Images/POI/Night/0x9100.png"; }
                    case "9180": { return AssemblyName + "/Images/POI/Night/0x9180.png"; }
                    case "9200": { return AssemblyName + "/Images/POI/Night/0x9200.png"; }
                    case "9280": { return AssemblyName + "/Images/POI/Night/0x9280.png"; }
                    case "9380": { return AssemblyName + "/Images/POI/Night/0x9380.png"; }
                    case "a000": { return AssemblyName + "/Images/POI/Night/0xA580.png"; }
                    case "a080": { return AssemblyName + "/Images/POI/Night/0xA080.png"; }
                    case "a100": { return AssemblyName + "/Images/POI/Night/0xA100.png"; }
                    case "a180": { return AssemblyName + "/Images/POI/Night/0xA180.png"; }
                    case "a200": { return AssemblyName + "/Images/POI/Night/0xA200.png"; }
                    case "a280": { return AssemblyName + "/Images/POI/Night/0xA280.png"; }
                    case "a302": { return AssemblyName + "/Images/POI/Night/0xa302.png"; }
                    case "a380": { return AssemblyName + "/Images/POI/Night/0xA380.png"; }
                    case "a500": { return AssemblyName + "/Images/POI/Night/0xA500.png"; }
                    case "a580": { return AssemblyName + "/Images/POI/Night/0xA580.png"; }
                    case "a600": { return AssemblyName + "/Images/POI/Night/0xA600.png"; }
                    case "a780": { return AssemblyName + "/Images/POI/Night/0xA780.png"; }
                    case "a800": { return AssemblyName + "/Images/POI/Night/0xA800.png"; }
                    case "a880": { return AssemblyName + "/Images/POI/Night/0xA880.png"; }
                    // 0xb000 reuses 0xB080.png, while 0xbf80, the other header in this block,
                    // keeps its own image.
                    case "b000": { return AssemblyName + "/Images/POI/Night/0xB080.png"; }
                    case "b080": { return AssemblyName + "/Images/POI/Night/0xB080.png"; }
                    case "b100": { return AssemblyName + "/Images/POI/Night/0xB100.png"; }
                    case "b180": { return AssemblyName + "/Images/POI/Night/0xB180.png"; }
                    case "b200": { return AssemblyName + "/Images/POI/Night/0xB200.png"; }
                    case "b280": { return AssemblyName + "/Images/POI/Night/0xB280.png"; }
                    case "b300": { return AssemblyName + "/Images/POI/Night/0xB300.png"; }
                    case "b780": { return AssemblyName + "/Images/POI/Night/0xB780.png"; }
                    case "b800": { return AssemblyName + "/Images/POI/Night/0xB800.png"; }
                    case "b880": { return AssemblyName + "/Images/POI/Night/0xB880.png"; }
                    case "b900": { return AssemblyName + "/Images/POI/Night/0xB900.png"; }
                    case "bf80": { return AssemblyName + "/Images/POI/Night/0xBF80.png"; }
                    // The administrative members 0xbf81–0xbf90 also use Common icons. Only their
                    // header 0xbf80 has separate day and night images.
                    case "bf81": { return AssemblyName + "/Images/POI/Common/0xBF81.png"; }
                    case "bf82": { return AssemblyName + "/Images/POI/Common/0xBF82.png"; }
                    case "bf83": { return AssemblyName + "/Images/POI/Common/0xBF83.png"; }
                    case "bf84": { return AssemblyName + "/Images/POI/Common/0xBF84.png"; }
                    case "bf85": { return AssemblyName + "/Images/POI/Common/0xBF85.png"; }
                    case "bf86": { return AssemblyName + "/Images/POI/Common/0xBF86.png"; }
                    case "bf87": { return AssemblyName + "/Images/POI/Common/0xBF87.png"; }
                    case "bf88": { return AssemblyName + "/Images/POI/Common/0xBF88.png"; }
                    case "bf89": { return AssemblyName + "/Images/POI/Common/0xBF89.png"; }
                    case "bf90": { return AssemblyName + "/Images/POI/Common/0xBF90.png"; }
                    // 0xc000 draws 0xC180.png, not 0xC000.png. 0xC000.png is served only by the
                    // default case and the catch. Example: "49152" gives the C180 path, while
                    // "50688" (0xc600, a named code) gives the C000 path.
                    case "c000": { return AssemblyName + "/Images/POI/Night/0xC180.png"; }
                    case "c180": { return AssemblyName + "/Images/POI/Night/0xC180.png"; }
                    case "c200": { return AssemblyName + "/Images/POI/Night/0xC200.png"; }
                    case "c280": { return AssemblyName + "/Images/POI/Night/0xC280.png"; }
                    case "c300": { return AssemblyName + "/Images/POI/Night/0xC300.png"; }
                    case "c400": { return AssemblyName + "/Images/POI/Night/0xC400.png"; }
                    case "c480": { return AssemblyName + "/Images/POI/Night/0xC480.png"; }
                    case "c500": { return AssemblyName + "/Images/POI/Night/0xC500.png"; }
                    // Codes that have a name but no case here, such as the route-number entries
                    // 0xc600–0xc780, land on this 0xC000 icon.
                    default: { return AssemblyName + "/Images/POI/Night/0xC000.png"; }
                }
            }
            catch
            {
                // A parse failure returns the same fallback path as the default case.
                return AssemblyName + "/Images/POI/Night/0xC000.png";
            }
        }
        /// <summary>
        /// Day-mode counterpart of GetPOINightImageUrl, with the same keys, header substitutions
        /// and 0xC000 fallback. Only the Day and Night folders differ, and the Common entries are
        /// shared. A code added to one table needs the matching entry in the other.
        /// </summary>
        public static string GetPOIDayImageUrl(string POITypeCode)
        {
            try
            {
                // Example: "41730" prints "a302" and gives the Day/0xa302.png path. The night
                // table gives Night/0xa302.png for the same key.
                string sTemp = Convert.ToString(Convert.ToInt32(POITypeCode), 16);
                switch (sTemp)
                {
                    case "1000": { return AssemblyName + "/Images/POI/Day/0x1000.png"; }
                    case "1080": { return AssemblyName + "/Images/POI/Day/0x1080.png"; }
                    case "1100": { return AssemblyName + "/Images/POI/Day/0x1100.png"; }
                    case "1180": { return AssemblyName + "/Images/POI/Day/0x1180.png"; }
                    case "1200": { return AssemblyName + "/Images/POI/Day/0x1200.png"; }
                    // Header substitutions match the night table entry for entry. 0x2000, 0x3000,
                    // 0x4000, 0x5000, 0x7000, 0x8000, 0x9000, 0xa000, 0xb000 and 0xc000 all borrow
                    // a member's image here too.
                    case "2000": { return AssemblyName + "/Images/POI/Day/0x2380.png"; }
                    case "2080": { return AssemblyName + "/Images/POI/Day/0x2080.png"; }
                    case "2100": { return AssemblyName + "/Images/POI/Day/0x2100.png"; }
                    case "2180": { return AssemblyName + "/Images/POI/Day/0x2180.png"; }
                    case "2200": { return AssemblyName + "/Images/POI/Day/0x2200.png"; }
                    case "2280": { return AssemblyName + "/Images/POI/Day/0x2280.png"; }
                    case "2380": { return AssemblyName + "/Images/POI/Day/0x2380.png"; }
                    case "2400": { return AssemblyName + "/Images/POI/Day/0x2400.png"; }
                    case "2480": { return AssemblyName + "/Images/POI/Day/0x2480.png"; }
                    case "2f80": { return AssemblyName + "/Images/POI/Day/0x2F80.png"; }
                    case "3000": { return AssemblyName + "/Images/POI/Day/0x3080.png"; }
                    case "3080": { return AssemblyName + "/Images/POI/Day/0x3080.png"; }
                    case "3090": { return AssemblyName + "/Images/POI/Day/0x3090.png"; }
                    case "3100": { return AssemblyName + "/Images/POI/Day/0x3100.png"; }
                    case "3180": { return AssemblyName + "/Images/POI/Day/0x3180.png"; }
                    case "4000": { return AssemblyName + "/Images/POI/Day/0x4080.png"; }
                    case "4080": { return AssemblyName + "/Images/POI/Day/0x4080.png"; }
                    case "4180": { return AssemblyName + "/Images/POI/Day/0x4180.png"; }
                    // The Common entries are the same literals as in the night table, so 0x4200
                    // returns an identical string in both modes.
                    case "4200": { return AssemblyName + "/Images/POI/Common/0x4200.png"; }
                    case "4280": { return AssemblyName + "/Images/POI/Day/0x4280.png"; }
                    case "4300": { return AssemblyName + "/Images/POI/Common/0x4300.png"; }
                    case "4500": { return AssemblyName + "/Images/POI/Day/0x4500.png"; }
                    case "4680": { return AssemblyName + "/Images/POI/Day/0x4680.png"; }
                    case "4700": { return AssemblyName + "/Images/POI/Common/0x4700.png"; }
                    case "4780": { return AssemblyName + "/Images/POI/Day/0x4780.png"; }
                    case "4800": { return AssemblyName + "/Images/POI/Common/0x4800.png"; }
                    case "4880": { return AssemblyName + "/Images/POI/Day/0x4880.png"; }
                    case "4900": { return AssemblyName + "/Images/POI/Common/0x4900.png"; }
                    case "5000": { return AssemblyName + "/Images/POI/Day/0x5200.png"; }
                    case "5080": { return AssemblyName + "/Images/POI/Day/0x5080.png"; }
                    case "5081": { return AssemblyName + "/Images/POI/Day/0x5081.png"; }
                    case "5082": { return AssemblyName + "/Images/POI/Day/0x5082.png"; }
                    case "5083": { return AssemblyName + "/Images/POI/Day/0x5083.png"; }
                    case "5084": { return AssemblyName + "/Images/POI/Day/0x5084.png"; }
                    // The file name is lowercase here, matching the night literal for the same
                    // key.
                    case "508f": { return AssemblyName + "/Images/POI/Day/0x508f.png"; }
                    case "5180": { return AssemblyName + "/Images/POI/Day/0x5180.png"; }
                    case "5200": { return AssemblyName + "/Images/POI/Day/0x5200.png"; }
                    case "5280": { return AssemblyName + "/Images/POI/Day/0x5280.png"; }
                    case "6000": { return AssemblyName + "/Images/POI/Day/0x6000.png"; }
                    case "6080": { return AssemblyName + "/Images/POI/Day/0x6080.png"; }
                    case "6100": { return AssemblyName + "/Images/POI/Day/0x6100.png"; }
                    case "6180": { return AssemblyName + "/Images/POI/Day/0x6180.png"; }
                    case "6200": { return AssemblyName + "/Images/POI/Day/0x6200.png"; }
                    case "7000": { return AssemblyName + "/Images/POI/Day/0x7200.png"; }
                    case "7080": { return AssemblyName + "/Images/POI/Day/0x7080.png"; }
                    case "7100": { return AssemblyName + "/Images/POI/Day/0x7100.png"; }
                    case "7180": { return AssemblyName + "/Images/POI/Day/0x7180.png"; }
                    case "7200": { return AssemblyName + "/Images/POI/Day/0x7200.png"; }
                    case "7280": { return AssemblyName + "/Images/POI/Day/0x7280.png"; }
                    case "7300": { return AssemblyName + "/Images/POI/Day/0x7300.png"; }
                    case "7800": { return AssemblyName + "/Images/POI/Day/0x7800.png"; }
                    case "7880": { return AssemblyName + "/Images/POI/Day/0x7880.png"; }
                    case "7900": { return AssemblyName + "/Images/POI/Day/0x7900.png"; }
                    case "7980": { return AssemblyName + "/Images/POI/Day/0x7980.png"; }
                    case "7a00": { return AssemblyName + "/Images/POI/Day/0x7A00.png"; }
                    case "7a80": { return AssemblyName + "/Images/POI/Day/0x7A80.png"; }
                    case "7b00": { return AssemblyName + "/Images/POI/Day/0x7B00.png"; }
                    case "7b80": { return AssemblyName + "/Images/POI/Day/0x7b80.png"; }
                    case "7f80": { return AssemblyName + "/Images/POI/Day/0x7F80.png"; }
                    case "8000": { return AssemblyName + "/Images/POI/Day/0x8080.png"; }
                    case "8080": { return AssemblyName + "/Images/POI/Day/0x8080.png"; }
                    case "8100": { return AssemblyName + "/Images/POI/Day/0x8100.png"; }
                    case "8180": { return AssemblyName + "/Images/POI/Day/0x8180.png"; }
                    case "9000": { return AssemblyName + "/Images/POI/Day/0x9080.png"; }
                    case "9080": { return AssemblyName + "/Images/POI/Day/0x9080.png"; }
                    case "9100": { return AssemblyName + "/Images/POI/Day/0x9100.png"; }
                    case "9180": { return AssemblyName + "/Images/POI/Day/0x9180.png"; }
                    case "9200": { return AssemblyName + "/Images/POI/Day/0x9200.png"; }
                    case "9280": { return AssemblyName + "/Images/POI/Day/0x9280.png"; }
                    case "9380": { return AssemblyName + "/Images/POI/Day/0x9380.png"; }
                    case "a000": { return AssemblyName + "/Images/POI/Day/0xA580.png"; }
                    case "a080": { return AssemblyName + "/Images/POI/Day/0xA080.png"; }
                    case "a100": { return AssemblyName + "/Images/POI/Day/0xA100.png"; }
                    case "a180": { return AssemblyName + "/Images/POI/Day/0xA180.png"; }
                    case "a200": { return AssemblyName + "/Images/POI/Day/0xA200.png"; }
                    case "a280": { return AssemblyName + "/Images/POI/Day/0xA280.png"; }
                    case "a302": { return AssemblyName + "/Images/POI/Day/0xa302.png"; }
                    case "a380": { return AssemblyName + "/Images/POI/Day/0xA380.png"; }
                    case "a500": { return AssemblyName + "/Images/POI/Day/0xA500.png"; }
                    case "a580": { return AssemblyName + "/Images/POI/Day/0xA580.png"; }
                    case "a600": { return AssemblyName + "/Images/POI/Day/0xA600.png"; }
                    case "a780": { return AssemblyName + "/Images/POI/Day/0xA780.png"; }
                    case "a800": { return AssemblyName + "/Images/POI/Day/0xA800.png"; }
                    case "a880": { return AssemblyName + "/Images/POI/Day/0xA880.png"; }
                    case "b000": { return AssemblyName + "/Images/POI/Day/0xB080.png"; }
                    case "b080": { return AssemblyName + "/Images/POI/Day/0xB080.png"; }
                    case "b100": { return AssemblyName + "/Images/POI/Day/0xB100.png"; }
                    case "b180": { return AssemblyName + "/Images/POI/Day/0xB180.png"; }
                    case "b200": { return AssemblyName + "/Images/POI/Day/0xB200.png"; }
                    case "b280": { return AssemblyName + "/Images/POI/Day/0xB280.png"; }
                    case "b300": { return AssemblyName + "/Images/POI/Day/0xB300.png"; }
                    case "b780": { return AssemblyName + "/Images/POI/Day/0xB780.png"; }
                    case "b800": { return AssemblyName + "/Images/POI/Day/0xB800.png"; }
                    case "b880": { return AssemblyName + "/Images/POI/Day/0xB880.png"; }
                    case "b900": { return AssemblyName + "/Images/POI/Day/0xB900.png"; }
                    case "bf80": { return AssemblyName + "/Images/POI/Day/0xBF80.png"; }
                    // 0xbf81–0xbf90 return the same Common strings as in the night table, while
                    // 0xbf80 just above has its own Day image.
                    case "bf81": { return AssemblyName + "/Images/POI/Common/0xBF81.png"; }
                    case "bf82": { return AssemblyName + "/Images/POI/Common/0xBF82.png"; }
                    case "bf83": { return AssemblyName + "/Images/POI/Common/0xBF83.png"; }
                    case "bf84": { return AssemblyName + "/Images/POI/Common/0xBF84.png"; }
                    case "bf85": { return AssemblyName + "/Images/POI/Common/0xBF85.png"; }
                    case "bf86": { return AssemblyName + "/Images/POI/Common/0xBF86.png"; }
                    case "bf87": { return AssemblyName + "/Images/POI/Common/0xBF87.png"; }
                    case "bf88": { return AssemblyName + "/Images/POI/Common/0xBF88.png"; }
                    case "bf89": { return AssemblyName + "/Images/POI/Common/0xBF89.png"; }
                    case "bf90": { return AssemblyName + "/Images/POI/Common/0xBF90.png"; }
                    // 0xc000 again draws the C180 image. Day/0xC000.png is reached only by the
                    // default case and the catch below.
                    case "c000": { return AssemblyName + "/Images/POI/Day/0xC180.png"; }
                    case "c180": { return AssemblyName + "/Images/POI/Day/0xC180.png"; }
                    case "c200": { return AssemblyName + "/Images/POI/Day/0xC200.png"; }
                    case "c280": { return AssemblyName + "/Images/POI/Day/0xC280.png"; }
                    case "c300": { return AssemblyName + "/Images/POI/Day/0xC300.png"; }
                    case "c400": { return AssemblyName + "/Images/POI/Day/0xC400.png"; }
                    case "c480": { return AssemblyName + "/Images/POI/Day/0xC480.png"; }
                    case "c500": { return AssemblyName + "/Images/POI/Day/0xC500.png"; }
                    // This covers unnamed values and the named codes 0xc600–0xc780, which have no
                    // case in this table. Example: "0" or a null argument prints "0" and lands
                    // here.
                    default: { return AssemblyName + "/Images/POI/Day/0xC000.png"; }
                }
            }
            catch
            {
                // This is the same path as the default case, so a caller cannot tell a parse
                // failure from an unknown code by the result.
                return AssemblyName + "/Images/POI/Day/0xC000.png";
            }
        }
        #endregion
        #endregion
    }
}
