using System;

namespace Elnodor.LBS
{
    /// <summary>
    /// 公交路线类型。
    /// </summary>
    public enum BusLineType: byte
    {
        /// <summary>
        /// 普通公交
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 机场大巴
        /// </summary>
        Air = 5,

        /// <summary>
        /// 旅游专线
        /// </summary>
        Travel = 6,
    }

    /// <summary>
    /// 公共交通方式枚举。
    /// </summary>
    public enum PublicTransportMode : byte
    {
        /// <summary>
        /// 公交
        /// </summary>
        Bus = 0,

        /// <summary>
        /// 地铁
        /// </summary>
        Subway = 1,

        /// <summary>
        /// 磁悬浮
        /// </summary>
        MaglevTrain = 2,
    }

    /// <summary>
    /// 排序方向。
    /// </summary>
    public enum LineDirection:byte
    {
        /// <summary>
        /// 正序
        /// </summary>
        Positive = 0,

        /// <summary>
        /// 反序
        /// </summary>
        Negative = 1,
    }

    /// <summary>
    /// 票制。
    /// </summary>
    public enum TicketingType : byte
    {
        /// <summary>
        /// 人工上下
        /// </summary>
        Manual = 0,

        /// <summary>
        /// 自动刷卡
        /// </summary>
        Auto = 1,
    }

    /// <summary>
    /// 地铁路线类型(即班次类型)。
    /// </summary>
    public enum SubwayLineType: byte
    {
        /// <summary>
        /// 地上线(即所谓的轻轨)
        /// </summary>
        Overground = 1,

        /// <summary>
        /// 地下线
        /// </summary>
        Underground = 2,

        /// <summary>
        /// 部分地上部分地下
        /// </summary>
        Part = 3,
    }

    /// <summary>
    /// 票价类型。
    /// </summary>
    public enum TicketRateType : byte
    {
        /// <summary>
        /// 一票制
        /// </summary>
        Single = 0,

        /// <summary>
        /// 按距离分段计价
        /// </summary>
        Distance = 1,

        /// <summary>
        /// 按站点分段计价
        /// </summary>
        Station = 2,
    }

    /// <summary>
    /// 除末班车之外，该时间端内发车班次是否有效（针对不能保证全天发班的线路）
    /// </summary>
    public enum MonTicketValidity : byte
    {
        /// <summary>
        /// Invalid is 0, so a default-initialised field reads as Invalid.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// A byte other than 0 or 1 still converts to this type without error, so compare against
        /// the defined members.
        /// </summary>
        Valid = 1
    }

    /// <summary>
    /// 搜索的结果类型。
    /// </summary>
    public enum ResultType : byte
    {
        /// <summary>
        /// 未知。
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 公交路线列表。
        /// </summary>
        RouteList = 1,
        /// <summary>
        /// 车站列表。
        /// </summary>
        StationList = 2,
    }

    /// <summary>
    /// 查询结果反馈码。
    /// </summary>
    public enum ResultCode:byte
    {
        /// <summary>
        /// 成功。
        /// </summary>
        Success = 0,
        /// <summary>
        /// 查找无结果。
        /// </summary>
        NoResult = 1,
        /// <summary>
        /// 查询超时。
        /// </summary>
        Timeout = 2
    }

    /// <summary>
    /// 公交站点类型。
    /// </summary>
    public enum StationType:byte
    {
        /// <summary>
        /// 公交车站。
        /// </summary>
        Bus = 0,
        /// <summary>
        /// 铁路。
        /// </summary>
        Rail = 1,
        /// <summary>
        /// 其它。
        /// </summary>
        Other=9,
    }
}
