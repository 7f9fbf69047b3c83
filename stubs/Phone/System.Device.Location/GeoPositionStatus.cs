// Stand-in for the phone SDK's System.Device.Location.GeoPositionStatus, for this project's phone
// host: the states a GeoCoordinateWatcher reports.
namespace System.Device.Location
{
    public enum GeoPositionStatus
    {
        Ready,
        Initializing,
        NoData,
        Disabled,
    }
}
