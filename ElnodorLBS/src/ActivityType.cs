namespace Elnodor.LBS
{
    /// <summary>
    /// 附近，活动相关类型。
    /// </summary>
    public enum ActivityType:int
    {       
        /// <summary>
        /// 吃饭
        /// </summary>
        吃饭 = 1,
        /// <summary>
        /// 买东西
        /// </summary>
        买东西 = 2,
        /// <summary>
        /// 停车
        /// </summary>
        停车 = 3,
        /// <summary>
        /// 取钱
        /// </summary>
        取钱 = 5,
        /// <summary>
        /// 看病买药
        /// </summary>
        看病买药 = 6,
        /// <summary>
        /// 上厕所
        /// </summary>
        上厕所 = 7,
        /// <summary>
        /// 室内休闲
        /// </summary>
        室内休闲 = 8,
        /// <summary>
        /// 户外游玩
        /// </summary>
        室外游玩 = 9,
        /// <summary>
        /// 全部类别。
        /// </summary>
        全部 = 0,
    }
}
