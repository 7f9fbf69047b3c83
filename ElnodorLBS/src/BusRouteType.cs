namespace Elnodor.LBS
{
    /// <summary>
    /// 换乘路线类型。
    /// </summary>
    public enum BusRouteType : byte
    {
        /// <summary>
        /// 最优路线。
        /// </summary>
        最佳路线 = 0,
        /// <summary>
        /// 最少换乘。
        /// </summary>
        最少换乘 = 1,
        /// <summary>
        /// 最少步行。
        /// </summary>
        最少步行 = 2,
    }
}
