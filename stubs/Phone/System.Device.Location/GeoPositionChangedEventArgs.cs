// Stand-in for the phone SDK's System.Device.Location.GeoPositionChangedEventArgs<T>, for this
// project's phone host: carries a new position from a GeoCoordinateWatcher.
namespace System.Device.Location
{
    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPosition<T> Position { get; private set; }

        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }
    }
}
