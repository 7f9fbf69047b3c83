using System;
using Microsoft.Devices.Sensors;

namespace Elnodor.WindowsPhone.Sensors
{
    /// <summary>
    /// 指南针提供程序
    /// </summary>
    public interface ICompass : IDisposable
    {
        /// <summary>
        /// 两次读数之间的时间
        /// </summary>
        TimeSpan TimeBetweenUpdates { get; set; }

        /// <summary>
        /// 开始读数
        /// </summary>
        void Start();

        /// <summary>
        /// 停止读数
        /// </summary>
        void Stop();

        /// <summary>
        /// 指南针需要校准
        /// </summary>
        event EventHandler<CalibrationEventArgs> Calibrate;

        /// <summary>
        /// 新的读数
        /// </summary>
        event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;
    }
}
