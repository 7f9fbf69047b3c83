// Stand-in for the phone SDK's System.Device.Location.GeoPositionAccuracy, for this project's phone
// host: the accuracy a GeoCoordinateWatcher is asked for.
namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High,
    }
}
