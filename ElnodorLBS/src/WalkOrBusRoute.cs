namespace Elnodor.LBS
{
    /// <summary>
    /// A data holder for one route option. Reference-typed properties, including Links, stay null
    /// until they are assigned.
    /// </summary>
    public class WalkOrBusRoute
    {
        /// <summary>
        /// 路线的步行长度
        /// </summary>
        public uint RouteWalkLength { get; set; }
        /// <summary>
        /// 路线的耗时
        /// </summary>
        public uint RouteDuration { get; set; }
        /// <summary>
        /// 路线的公交线路名
        /// </summary>
        public string BusTitle { get; set; }
        /// <summary>
        /// 路线的起点和终点（公交站之类的）名称
        /// </summary>
        public string RouteHeader { get; set; }
        /// <summary>
        /// 路线的公交站具体信息
        /// </summary>
        public string RouteInfo { get; set; }
        /// <summary>
        /// 路线的组成部分
        /// </summary>
        public WalkOrBusLink[] Links { get; set; }
    }
}
