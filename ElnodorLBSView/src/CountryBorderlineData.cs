/*
 * Defines a sealed RoadDataBase subtype whose constructor just forwards layer type, shape count
 * and view data to the base.
 */
namespace Elnodor.LBS.View
{
    public sealed class CountryBorderlineData : RoadDataBase
    {
        /// <summary>
        /// 则仅仅需要感受一下这个行政边界究竟有多么奇怪而已了
        /// </summary>
        public CountryBorderlineData(TeleLayerType layerType, int shapeCount, ViewData data) : base(layerType, shapeCount, data) { }
    }
}
