using Elnodor.WindowsPhone;
using System.Collections.Generic;

namespace Elnodor.LBS
{
    /// <summary>
    /// 参考：二级-动态路径优化-协议结构分析
    /// </summary>
    public class DividedRGRoute<T> where T : RouteData
    {
        /// <summary>
        /// 对应距离信息
        /// </summary>
        public double[] DistanceInfo { get; private set; }
        /// <summary>
        /// 切分路网路网
        /// </summary>
        public Dictionary<BlockId, T>[] DividedRoute { get; private set; }
        /// <summary>
        /// RG数据
        /// </summary>
        public RGRoute RGRoute { get; private set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="disInfo">distanceInfo</param>
        /// <param name="dividedRoute">route</param>
        /// <param name="rgRoute">RGRoute</param>
        public DividedRGRoute(double[] disInfo, Dictionary<BlockId, T>[] dividedRoute, RGRoute rgRoute)
        {
            // The three values are stored as passed, without copying, so later changes to the
            // arrays by the caller show through here; nothing is checked for null.
            this.DistanceInfo = disInfo;
            this.DividedRoute = dividedRoute;
            this.RGRoute = rgRoute;
        }
    }
}
