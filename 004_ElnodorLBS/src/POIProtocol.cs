using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using System.Runtime.Serialization;

namespace Elnodor.LBS
{
    //读取省市行政区列表
    [DataContract]
    public class AdminItem
    {
        [DataMember(Name="name")]
        public string Name { get; set; }

        [DataMember(Name = "admin_code")]
        public string Code { get; set; }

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
            return this.Name;
        }
    }


    [DataContract]
    public class ProvienceItem : AdminItem
    {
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
        public int Ratius = -1;
        public int StartPage = -1;
        public bool GPSEnable;
        public int DisplayCount = -1;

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
}
