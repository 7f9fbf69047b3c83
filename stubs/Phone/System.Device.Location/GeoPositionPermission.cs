// Stand-in for the phone SDK's System.Device.Location.GeoPositionPermission, for this project's
// phone host: whether the app may use location.
namespace System.Device.Location
{
    public enum GeoPositionPermission
    {
        Unknown,
        Granted,
        Denied,
    }
}
