using System;
using System.Device.Location;

namespace Elnodor.WindowsPhone.Location
{
    /// <summary>
    /// 位置信息提供程序
    /// </summary>
    public interface IGeoCoordinateWatcher : IDisposable
    {
        /// <summary>
        /// 要求的精度
        /// </summary>
        GeoPositionAccuracy DesiredAccuracy { get; }

        /// <summary>
        /// 位置变化超过该距离（米）才通知
        /// </summary>
        double MovementThreshold { get; set; }

        /// <summary>
        /// 应用是否被允许使用位置信息
        /// </summary>
        GeoPositionPermission Permission { get; }

        /// <summary>
        /// 当前状态
        /// </summary>
        GeoPositionStatus Status { get; }

        /// <summary>
        /// 开始取得位置信息
        /// </summary>
        void Start();

        /// <summary>
        /// 停止取得位置信息
        /// </summary>
        void Stop();

        /// <summary>
        /// 状态变化
        /// </summary>
        event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// 位置变化
        /// </summary>
        event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
    }
}
