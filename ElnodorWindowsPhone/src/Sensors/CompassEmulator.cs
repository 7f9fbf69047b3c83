/*
 * Stands in for a compass on devices that have none: Start, Stop and Dispose do nothing and
 * TimeBetweenUpdates only keeps the value set, so callers use ICompass the same way either way.
 */
using System;
using Microsoft.Devices.Sensors;

namespace Elnodor.WindowsPhone.Sensors
{
    /// <summary>
    /// 没有指南针的设备上使用的指南针提供程序：可以启动和停止，但没有读数
    /// </summary>
    public class CompassEmulator : ICompass
    {
        #region ICompass

        public TimeSpan TimeBetweenUpdates { get; set; }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }

        public event EventHandler<CalibrationEventArgs> Calibrate;

        public event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;

        #endregion
    }
}
