// Stand-in for the phone SDK's System.Device.Location.GeoCoordinateWatcher, for this project's phone
// host: there is no GPS here, so the host plays the device. It reports the device's state with
// FeedStatus and its fixes with FeedPosition; every started watcher hears them. Start reports
// Initializing (Disabled while the host has reported the device disabled) after it has returned,
// as the phone's watcher does: through the dispatcher, unless the device reported first. A fix
// makes a watcher Ready, and positions closer than MovementThreshold to the last one reported are
// dropped. The host's reports are raised synchronously on its thread.
using System.Collections.Generic;

namespace System.Device.Location
{
    public class GeoCoordinateWatcher : IDisposable
    {
        #region Host side

        private static readonly List<GeoCoordinateWatcher> s_started = new List<GeoCoordinateWatcher>();
        private static bool s_deviceDisabled;

        /// <summary>The permission every watcher reports; the host sets it.</summary>
        public static GeoPositionPermission DevicePermission = GeoPositionPermission.Granted;

        /// <summary>The host reports the device's status to every started watcher.</summary>
        public static void FeedStatus(GeoPositionStatus status)
        {
            s_deviceDisabled = status == GeoPositionStatus.Disabled;
            foreach (GeoCoordinateWatcher watcher in Started())
            {
                watcher.SetStatus(status);
            }
        }

        /// <summary>The host reports a fix to every started watcher.</summary>
        public static void FeedPosition(GeoCoordinate location)
        {
            s_deviceDisabled = false;
            GeoPosition<GeoCoordinate> position = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, location);
            foreach (GeoCoordinateWatcher watcher in Started())
            {
                watcher.SetStatus(GeoPositionStatus.Ready);
                watcher.SetPosition(position);
            }
        }

        private static GeoCoordinateWatcher[] Started()
        {
            lock (s_started)
            {
                return s_started.ToArray();
            }
        }

        #endregion

        private bool m_started;

        private int m_starts;

        public GeoPositionAccuracy DesiredAccuracy { get; private set; }
        public double MovementThreshold { get; set; }
        public GeoPositionStatus Status { get; private set; }
        public GeoPosition<GeoCoordinate> Position { get; private set; }

        public GeoPositionPermission Permission
        {
            get { return DevicePermission; }
        }

        public GeoCoordinateWatcher()
            : this(GeoPositionAccuracy.Default)
        {
        }

        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
            DesiredAccuracy = desiredAccuracy;
            Status = GeoPositionStatus.Disabled;
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.MinValue, GeoCoordinate.Unknown);
        }

        public void Start()
        {
            if (m_started)
            {
                return;
            }
            m_started = true;
            lock (s_started)
            {
                s_started.Add(this);
            }
            GeoPositionStatus status = s_deviceDisabled ? GeoPositionStatus.Disabled : GeoPositionStatus.Initializing;
            int start = ++m_starts;
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (start == m_starts && Status == GeoPositionStatus.Disabled)
                {
                    SetStatus(status);
                }
            });
        }

        /// <summary>Stops without an event, as the phone's watcher does.</summary>
        public void Stop()
        {
            m_started = false;
            lock (s_started)
            {
                s_started.Remove(this);
            }
            Status = GeoPositionStatus.Disabled;
        }

        public void Dispose()
        {
            Stop();
        }

        private void SetStatus(GeoPositionStatus status)
        {
            if (!m_started || (Status == status && status != GeoPositionStatus.Disabled))
            {
                return;
            }
            Status = status;
            var ev = StatusChanged;
            if (ev != null)
            {
                ev(this, new GeoPositionStatusChangedEventArgs(status));
            }
        }

        private void SetPosition(GeoPosition<GeoCoordinate> position)
        {
            if (!m_started || (!Position.Location.IsUnknown
                && Position.Location.GetDistanceTo(position.Location) < MovementThreshold))
            {
                return;
            }
            Position = position;
            var ev = PositionChanged;
            if (ev != null)
            {
                ev(this, new GeoPositionChangedEventArgs<GeoCoordinate>(position));
            }
        }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
    }
}
