/*
 * Adapts the device Compass to ICompass. The wrapper creates and owns one sensor, forwards every
 * member to it, and raises the sensor's two events again as its own, so subscribers only deal with
 * ICompass.
 */
using System;
using Microsoft.Devices.Sensors;

namespace Elnodor.WindowsPhone.Sensors
{
    /// <summary>
    /// 以设备的<see cref="Compass"/>实现的指南针提供程序
    /// </summary>
    public class CompassWrapper : ICompass
    {
        private readonly Compass m_compass = new Compass();

        /// <summary>
        /// 构造函数
        /// </summary>
        public CompassWrapper()
        {
            m_compass.Calibrate += (o, e) =>
            {
                // The handler is copied to a local before the null check, so an unsubscribe in
                // between cannot leave a null delegate to call.
                var ev = Calibrate;
                if (ev != null)
                {
                    // The sender becomes this wrapper while the event arguments pass through
                    // unchanged.
                    ev(this, e);
                }
            };
            m_compass.CurrentValueChanged += (o, e) =>
            {
                var ev = CurrentValueChanged;
                if (ev != null)
                {
                    ev(this, e);
                }
            };
        }

        #region ICompass

        public TimeSpan TimeBetweenUpdates
        {
            get { return m_compass.TimeBetweenUpdates; }
            set { m_compass.TimeBetweenUpdates = value; }
        }

        public void Start()
        {
            m_compass.Start();
        }

        public void Stop()
        {
            m_compass.Stop();
        }

        public void Dispose()
        {
            // Disposing the wrapper disposes the Compass it created.
            m_compass.Dispose();
        }

        public event EventHandler<CalibrationEventArgs> Calibrate;

        public event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;

        #endregion
    }
}
