using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Xna.Framework;

using Elnodor.LBS;
using Elnodor.LBS.Favorites;

using Rendarix.View.Common;


namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// Static hand-off between pages: a page sets a value before navigating, and the target page
    /// reads it. Values persist until overwritten and are never cleared here, so a reader may see
    /// data left by an earlier navigation. Being static, they are held in memory only and do not
    /// outlive the process.
    /// </summary>
    public static class NavigationParameter
    {
        /// <summary>
        /// Until set, reference values are null, ReserveRoute is false, VehicleType is its default
        /// value and AroundSearchCoordinate is (0, 0).
        /// </summary>
        static NavigationParameter()
        {            
        }

        /// <summary>
        /// 跨页面传递的详细数据对象
        /// </summary>       
        public static POI POI { get; set; }

        /// <summary>
        /// 跨页面传递的POI集合对象
        /// </summary>       
        public static POICollection PoiCollcetion { get; set; }
              

        /// <summary>
        /// 当前检索类型
        /// </summary>
        public static VehicleType VehicleType { get; set; }


        /// <summary>
        /// 用户检索城市
        /// </summary>
        public static CityInfo SearchCityInfo { get; set; }
        
        /// <summary>
        /// 公交城市
        /// </summary>
        public static CityInfo BusCityInfo { get; set; }

        /// <summary>
        /// 收藏项
        /// </summary>
        public static FavoriteItem FavoriteItem { get; set; }

        /// <summary>
        /// 线路详情
        /// </summary>
        public static BusLineInfo BusLineInfo { get; set; }

        /// <summary>
        /// 用户所需的步行路径
        /// </summary>
        public static WalkOrBusRoute WalkRoute { get; set; }

        /// <summary>
        /// 用户所需的公交
        /// </summary>
        public static WalkOrBusRoute BusRoute { get; set; }

        /// <summary>
        /// 路径详细数据
        /// </summary>
        public static DividedRGRoute<RouteData> DividedRGRoute { get; set; }

        /// <summary>
        /// 更新的详细内容
        /// </summary>
        public static string UpdateContent { get; set; }

        /// <summary>
        /// 更新获取的标题
        /// </summary>
        public static string UpdateTitle { get; set; }

        /// <summary>
        /// 更新获取的网址
        /// </summary>
        public static string UpdateURL { get; set; }

        /// <summary>
        /// 城市列表的保存，用于切换控制
        /// </summary>
        public static RouteSearchPageViewModel RouteSearchPageState { get; set; } 

        /// <summary>
        /// 预约路线回传参数
        /// </summary>
        public static bool ReserveRoute { get; set; }

        /// <summary>
        /// 检索种类编码
        /// </summary>
        public static string POITypeCode { get; set; }

        /// <summary>
        /// 名称检索结果数据（From NameSearchPage To DetailPage）
        /// </summary>
        public static NameSearchViewModel NameResultDetail { get; set; }

        /// <summary>
        /// 名称检索标题
        /// </summary>
        public static string NameResultHeader { get; set; } 

        /// <summary>
        /// 类别检索页面数据
        /// </summary>
        public static ClassSearchViewModel ClassResultDetail { get; set; } 

        /// <summary>
        /// 类别检索标题
        /// </summary>
        public static string ClassResultHeader { get; set; }

        /// <summary>
        /// 周边搜索结果数据
        /// </summary>
        public static AroundFuncViewModel AroundResultDetail { get; set; }

        /// <summary>
        /// 周边搜索标题
        /// </summary>
        public static string AroundResultHeader { get; set; }

        /// <summary>
        /// 公交检索结果数据
        /// </summary>
        public static VehicleSearchViewModel VehicleResultDetail { get; set; }

        /// <summary>
        /// 公交检索标题
        /// </summary>
        public static string VehicleResultHeader { get; set; }

        /// <summary>
        /// 车站周边检索数据
        /// </summary>
        public static StationSearchViewModel StationResultDetail { get; set; }

        /// <summary>
        /// 车站周边检索标题
        /// </summary>
        public static string StationResultHeader { get; set; }

        /// <summary>
        /// 周边检索中心点
        /// </summary>
        public static Microsoft.Xna.Framework.Point AroundSearchCoordinate { get; set; }
    }
}
