/*
 * Deserializes a province, city and district tree from named JSON fields, and each node reports
 * its level from the child arrays it carries. SearchPoiCondition collects the parameters of a POI
 * search. Its factories fill chosen fields and leave the rest at sentinel values. POIProtocol
 * turns a condition into a query URL, appending each field only when it differs from its sentinel
 * or null. It passes that URL, the condition, a new Result and the caller's callback to the base
 * AsyncCallback, with ParseSearchedPOI as the parser. The parser decodes the reply as GBK text and
 * uses regular expressions to pull out the result code, the total count and each POI record.
 */
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.IO;

namespace Elnodor.LBS
{
    //读取省市行政区列表
    [DataContract]
    public class AdminItem
    {
        /// <summary>
        /// Name sets the key the serializer reads, so the server's key "name" must match it,
        /// whatever the property is called.
        /// </summary>
        [DataMember(Name="name")]
        public string Name { get; set; }

        /// <summary>
        /// Maps the server key admin_code onto Code.
        /// </summary>
        [DataMember(Name = "admin_code")]
        public string Code { get; set; }

        /// <summary>
        /// Maps the server key first_letter onto FirstLetters.
        /// </summary>
        [DataMember(Name="first_letter")]
        public string FirstLetters { get; set; }

        /// <summary>
        /// The base class always reports District. Subclasses decide from the child arrays they
        /// actually carry.
        /// </summary>
        public virtual AdminItemType AdminItemType
        {
            get
            {
                return AdminItemType.District;
            }
        }

        /// <summary>
        /// Only this assembly can set Host. Deserialization never fills it because it carries no
        /// DataMember.
        /// </summary>
        public AdminItem Host { get; internal set; }

        public override string ToString()
        {
            // Returns Name as it is, so a null Name gives a null string.
            return this.Name;
        }
    }


    [DataContract]
    public class ProvienceItem : AdminItem
    {
        /// <summary>
        /// The key "citys" must match the server's key exactly for Cities to be filled.
        /// </summary>
        [DataMember(Name = "citys")]
        public CityItem[] Cities { get; set; }

        /// <summary>
        /// Only the first city is checked. If it has a non-null Districts array, this is a
        /// Province. An empty or missing Cities array, or a first city without districts, makes
        /// this item report City.
        /// </summary>
        public override AdminItemType AdminItemType
        {
            get
            {
                // The null and length checks come first, so Cities[0] is only read when the array
                // has at least one entry.
                if (Cities != null && Cities.Length>0 && Cities[0].Districts!=null)
                {
                    return AdminItemType.Province;
                }
                return AdminItemType.City;
            }
        }
    }

    [DataContract]
    public class CityItem : AdminItem
    {
        /// <summary>
        /// Districts are typed as the base AdminItem, so each district carries only a name, code
        /// and first letters, and it reports District.
        /// </summary>
        [DataMember(Name="dists")]
        public AdminItem[] Districts { get; set; }

        public override AdminItemType AdminItemType
        {
            get
            {
                // A non-null but empty Districts array also counts as District.
                if (Districts != null && Districts.Length>0)
                {
                    return AdminItemType.City;
                }
                return AdminItemType.District;
            }
        }
    }

    /// <summary>
    /// The fields are public and can be changed after a factory call. GenerateRequestURL sends
    /// every numeric field that is not at its sentinel and every string that is not null.
    /// </summary>
    public class SearchPoiCondition
    {
        public POISearchType SearchType;
        /// <summary>
        /// int.MaxValue in LongValue or LatValue and -1 in Ratius, StartPage or DisplayCount mark a
        /// value the factory did not set. Each overload leaves the fields it does not take at these
        /// defaults.
        /// </summary>
        public int LongValue = int.MaxValue;//经度
        public int LatValue = int.MaxValue;//纬度
        public string AddrCode;
        public string PoiType;
        public string ActivityType;
        public string PoiName;
        public string FirstLetter;
        /// <summary>
        /// A radius of -1 cannot be told apart from an unset one, so passing -1 to a factory drops
        /// radius from the URL.
        /// </summary>
        public int Ratius = -1;
        public int StartPage = -1;
        public bool GPSEnable;
        /// <summary>
        /// Maps to page_cnt in the query. StartPage maps to page_start.
        /// </summary>
        public int DisplayCount = -1;

        /// <summary>
        /// Sets a coordinate and radius search with no name or type. Passing int.MaxValue as a
        /// coordinate leaves that coordinate out of the URL.
        /// </summary>
        public static SearchPoiCondition GenerateCondition(POISearchType type,
            int longValue, int latValue, int radius, int startPage, int pageCount)
        {
            return new SearchPoiCondition()
            {
                SearchType = type,
                LongValue = longValue,
                LatValue = latValue,
                Ratius = radius,
                StartPage = startPage,
                DisplayCount = pageCount
            };
        }

        /// <summary>
        /// Sets an address-code and name search. The coordinates stay at int.MaxValue, so pos_lon
        /// and pos_lat are not sent.
        /// </summary>
        public static SearchPoiCondition GenerateCondition(POISearchType type,
            string addrCode, string poiName,
            int startPage, int pageCount)
        {
            return new SearchPoiCondition()
            {
                SearchType = type,
                AddrCode = addrCode,
                PoiName = poiName,
                StartPage = startPage,
                DisplayCount = pageCount
            };
        }

        /// <summary>
        /// Same as the coordinate overload, with the POI type added and sent as type.
        /// </summary>
        public static SearchPoiCondition GenerateCondition(POISearchType type,
            int longValue, int latValue, string strPOIType, int radius, int startPage,
            int pageCount)
        {
            return new SearchPoiCondition()
            {
                SearchType = type,
                LongValue = longValue,
                LatValue = latValue,
                PoiType = strPOIType,
                Ratius = radius,
                StartPage = startPage,
                DisplayCount = pageCount
            };
        }

        /// <summary>
        /// This overload is the only one that sets GPSEnable. All the others leave it false.
        /// </summary>
        public static SearchPoiCondition GenerateCondition(POISearchType type,
            string addrCode, string poiName, int longValue, int latValue,
            bool gpsEnable, int startPage, int pageCount)
        {
            return new SearchPoiCondition()
            {
                SearchType = type,
                AddrCode = addrCode,
                PoiName = poiName,
                LongValue = longValue,
                LatValue = latValue,
                GPSEnable = gpsEnable,
                StartPage = startPage,
                DisplayCount = pageCount
            };
        }

        /// <summary>
        /// Sends activity_type instead of type, with the same coordinate, radius and paging fields.
        /// </summary>
        public static SearchPoiCondition GenerateConditionWithActivityType(POISearchType type,
            int longValue, int latValue, string strActivityType, int radius, int startPage,
            int pageCount)
        {
            return new SearchPoiCondition()
            {
                SearchType = type,
                LongValue = longValue,
                LatValue = latValue,
                ActivityType = strActivityType,
                Ratius = radius,
                StartPage = startPage,
                DisplayCount = pageCount
            };
        }

        /// <summary>
        /// This overload always sets a name search with a radius of 500, page 1 and 32 results per
        /// page, whatever the caller's context.
        /// </summary>
        public static SearchPoiCondition GenerateExplicitCondition(int longValue, int latValue,
            string strPoiName, string strPOIType)
        {
            return new SearchPoiCondition()
            {
                SearchType = POISearchType.名称搜索,
                LongValue = longValue,
                LatValue = latValue,
                PoiName = strPoiName,
                PoiType = strPOIType,
                Ratius = 500,
                StartPage = 1,
                DisplayCount = 32
            };
        }
    }

    /// <summary>
    /// The domain and port go to the base class, and GenerateRequestURL reads them back through
    /// DomainName and Port.
    /// </summary>
    public class POIProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Adds no members. It fixes the callback result type to POICollection.
        /// </summary>
        public class Result:CallbackResult<POICollection>
        {

        }
        /// <summary>
        /// {0} is the host, {1} the port and {2} the query string that GenerateRequestURL builds.
        /// </summary>
        private const string REQUEST_URL_FORMAT = "http://{0}:{1}/bottle_app_quavilor/script/cgi/SearchPOI.cgi?{2}";
        /// <summary>
        /// Every segment ends in '&amp;'. The last one is removed once all segments are appended.
        /// </summary>
        private const string SUB_CONDITION_SEGMENT_FORMAT = "{0}={1}&";

        /// <param name="domainName"></param>
        /// <param name="port"></param>
        public POIProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }


        ///<summary>
        ///生成POI协议的url
        ///</summary>
        ///<param name="searchType"></param>
        ///<param name="longValue"></param>
        ///<param name="latValue"></param>
        ///<param name="poiType"></param>
        ///<param name="poiName"></param>
        private string GenerateRequestURL(
            POISearchType searchType,int longValue,int latValue,string addrCode,
            string poiType,string activityType,string poiName,
            string firstLetter,int ratius,int startPage,int displayCount)
        {           
            //注：字段排列顺序与服务器对应协议的字段顺序一致
            StringBuilder subConditionsURL = new StringBuilder();
            // srch_type is always written first, as the enum's byte value, so the builder is never
            // empty and the later Remove always finds a trailing '&'.
            subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "srch_type", (byte)searchType));         
            if (longValue != int.MaxValue)
                subConditionsURL.Append(
                    string.Format(SUB_CONDITION_SEGMENT_FORMAT, "pos_lon", longValue.ToString()));
            if (latValue != int.MaxValue)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "pos_lat",latValue.ToString()));
            // Only null omits a string field. An empty addrCode is still sent, as "addr_code=&".
            if (addrCode!=null)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "addr_code", addrCode));
            if (poiType != null)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "type", poiType));
            if (activityType!=null)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "activity_type", activityType));
            if (poiName != null)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "name", poiName));
            if (firstLetter != null)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "firstletter", firstLetter));
            // A negative radius other than -1 is still sent.
            if (ratius != -1)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "radius", ratius));
            if (startPage!=-1)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "page_start", startPage));
            if (displayCount!=-1)
                subConditionsURL.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "page_cnt", displayCount));
            // Drops the trailing '&'. Example: a query ending "page_start=1&page_cnt=32&" becomes
            // "...page_cnt=32".
            subConditionsURL.Remove(subConditionsURL.Length - 1, 1);
            return string.Format(REQUEST_URL_FORMAT, DomainName, Port,subConditionsURL.ToString());
        }
        /// <param name="condition"></param>
        /// <param name="callBack"></param>
        public void AsyncRequest(SearchPoiCondition condition,NetProtocolCallback<SearchPoiCondition,POIProtocol.Result> callBack)
        {
            // The condition goes to AsyncCallback along with the URL, so the same object reaches
            // ParseSearchedPOI and the callback. Each request gets its own Result.
            this.AsyncCallback(GenerateRequestURL(condition.SearchType, condition.LongValue, condition.LatValue,
                                  condition.AddrCode, condition.PoiType, condition.ActivityType,
                                  condition.PoiName, condition.FirstLetter, condition.Ratius, condition.StartPage, condition.DisplayCount),
                               condition,
                               new POIProtocol.Result(), callBack, ParseSearchedPOI);
        }


        #region ParseSearchedPOI
        /// <summary>
        /// Held by the instance and reused on every parse. It is passed by ref, so ToBuffer can put
        /// a different array in its place, and later calls then use that array.
        /// </summary>
        private byte[] m_buffer = new byte[1024];

        ///<summary>
        ///解析POI数据
        ///</summary>
        ///<param name="stream"></param>
        ///<param name="condition"></param>
        ///<returns></returns>
        private POICollection ParseSearchedPOI(Stream stream, SearchPoiCondition condition)
        {
            int receiveCount = stream.ToBuffer(ref m_buffer);
            // Only the first receiveCount bytes are decoded, so bytes left over from an earlier,
            // longer reply are ignored.
            string returnData = GBKEncoding.GBK.GetString(m_buffer, 0, receiveCount);
            // If the message key is absent, the group value is empty and byte.Parse throws a
            // FormatException.
            Match msgResult = returnMessageFormat.Match(returnData);
            //0：成功 1：无该条件的POI 2：超时
            switch ((ResultCode)byte.Parse(msgResult.Groups["result"].Value))
            {
                case ResultCode.Success:
                    // all_size is the server's total, which can exceed the records in this reply.
                    Match msgCount = returnCountFormat.Match(returnData);
                    string countResult = msgCount.Groups["count"].Value;
                    // The key with no digits yields an empty capture, and this case returns null,
                    // just like NoResult.
                    if (countResult==string.Empty)
                    {
                        return null;
                    }
                    int all_size = int.Parse(countResult);
                    // Records are found by pattern, not by parsing JSON. Text that does not fit
                    // the pattern exactly is skipped and does not count.
                    MatchCollection matchResult = returnDataFormat.Matches(returnData);
                    // Example: all_size 120 with 32 matched records gives POICollection(120, 32),
                    // and slots 0 to 31 are filled in match order.
                    POICollection collection = new POICollection(all_size, matchResult.Count);
                    // lon, lat and distance are captured with \w*, so a letter or an empty value
                    // makes int.Parse throw and ends the whole parse.
                    for (int i = 0; i < matchResult.Count; i++)
                        collection[i] = new POI
                        {
                            ID = matchResult[i].Groups["id"].Value,
                            PoiType = matchResult[i].Groups["min_type"].Value,
                            PoiName = matchResult[i].Groups["poi_name"].Value,
                            PoiLong = int.Parse(matchResult[i].Groups["lon"].Value),
                            PoiLat = int.Parse(matchResult[i].Groups["lat"].Value),
                            PoiAddress = matchResult[i].Groups["address"].Value,
                            PoiPostCode = matchResult[i].Groups["post_code"].Value,
                            PoiDistance = int.Parse(matchResult[i].Groups["distance"].Value),
                            PoiTeleNumber = matchResult[i].Groups["tele_num"].Value
                        };
                    return collection;
                // NoResult and Timeout both return null, so the caller receives the same value as
                // for a missing count.
                case ResultCode.NoResult:
                case ResultCode.Timeout:
                    return null;
                default:
                    // Any other code throws, so only codes 0, 1 and 2 are handled.
                    throw new NotImplementedException("未知的服务器返回值");
            }
        }
        /// <summary>
        /// The reply must contain {"message": directly followed by digits. The brace is matched
        /// literally.
        /// </summary>
        private static readonly Regex returnMessageFormat = new Regex("{\"message\":(?<result>\\d+)");
        /// <summary>
        /// \d* accepts an empty count, which is handled after the match.
        /// </summary>
        private static readonly Regex returnCountFormat = new Regex("\"all_size\":(?<count>\\d*)");
        /// <summary>
        /// The keys must appear in exactly this order with no whitespace between them. address
        /// excludes spaces but poi_name does not, so a record with a space in its address does not
        /// match and is left out. tele_num accepts only digits and hyphens.
        /// </summary>
        private static readonly Regex returnDataFormat =
            new Regex("{\"id\":(?<id>\\d*),\"min_type\":(?<min_type>\\d*),\"poi_name\":\"(?<poi_name>[^\f\n\r\t\v\"]*)\",\"lon\":(?<lon>\\w*),\"lat\":(?<lat>\\w*),\"address\":\"(?<address>[^ \f\n\r\t\v\"]*)\",\"post_code\":(?<post_code>\\w*),\"distance\":(?<distance>\\w*),\"tele_num\":\"(?<tele_num>[0-9-]*)\"");
        #endregion
    }
}
