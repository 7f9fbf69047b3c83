using System;
using System.Device.Location;

namespace Elnodor.WindowsPhone.Location
{
    /// <summary>
    /// 以<see cref="GeoCoordinateWatcher"/>实现的位置信息提供程序
    /// </summary>
    public class GeoCoordinateWatcherWrapper : IGeoCoordinateWatcher
    {
        private readonly GeoCoordinateWatcher m_watcher;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="desiredAccuracy">要求的精度</param>
        public GeoCoordinateWatcherWrapper(GeoPositionAccuracy desiredAccuracy)
        {
            m_watcher = new GeoCoordinateWatcher(desiredAccuracy);
            m_watcher.StatusChanged += (o, e) =>
            {
                var ev = StatusChanged;
                if (ev != null)
                {
                    ev(this, e);
                }
            };
            m_watcher.PositionChanged += (o, e) =>
            {
                var ev = PositionChanged;
                if (ev != null)
                {
                    ev(this, e);
                }
            };
        }

        #region IGeoCoordinateWatcher

        public GeoPositionAccuracy DesiredAccuracy
        {
            get { return m_watcher.DesiredAccuracy; }
        }

        public double MovementThreshold
        {
            get { return m_watcher.MovementThreshold; }
            set { m_watcher.MovementThreshold = value; }
        }

        public GeoPositionPermission Permission
        {
            get { return m_watcher.Permission; }
        }

        public GeoPositionStatus Status
        {
            get { return m_watcher.Status; }
        }

        public void Start()
        {
            m_watcher.Start();
        }

        public void Stop()
        {
            m_watcher.Stop();
        }

        public void Dispose()
        {
            m_watcher.Dispose();
        }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        #endregion
    }
}
