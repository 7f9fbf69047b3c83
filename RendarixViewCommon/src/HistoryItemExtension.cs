using Elnodor.LBS;
using Elnodor.LBS.History;
using Elnodor.LBS.View;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 为HistoryItem添加的扩展方法
    /// </summary>
    public static class HistoryItemExtension
    {
        /// <summary>
        /// 将HistoryItem转换为可搜索的POI对象
        /// </summary>
        /// <param name="history"></param>
        /// <returns></returns>
        public static POI ConvertToPOI(this HistoryItem history)
        {
            // 搜索历史点只可以实现搜索周边而已，所以只用包括一个位置信息即可
            return new POI
            {
                PoiAddress = history.Address,
                PoiLong = history.Longitude,
                PoiLat = history.Latitude,
                ID = history.Id.ToString(),
                PoiType = POITextureTable.HistoryString,
                PoiName = history.Name
            };
        }
    }
}
