using System;

namespace Elnodor.WindowsPhone.Device.Compass
{
    /// <summary>
    /// 指南针角度变化事件参数
    /// </summary>
    public sealed class CompassAngleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 新的地图方向角度
        /// </summary>
        public float Angle { get; set; }
    }
}
