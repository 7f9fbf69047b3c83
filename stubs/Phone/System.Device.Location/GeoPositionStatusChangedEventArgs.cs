// Stand-in for the phone SDK's System.Device.Location.GeoPositionStatusChangedEventArgs, for this
// project's phone host: carries a new status from a GeoCoordinateWatcher.
namespace System.Device.Location
{
    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatus Status { get; private set; }

        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status)
        {
            Status = status;
        }
    }
}
