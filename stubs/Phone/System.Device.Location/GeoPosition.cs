// Stand-in for the phone SDK's System.Device.Location.GeoPosition<T>, for this project's phone
// host: a location with the time it was taken.
namespace System.Device.Location
{
    public class GeoPosition<T>
    {
        public DateTimeOffset Timestamp { get; set; }
        public T Location { get; set; }

        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Timestamp = timestamp;
            Location = position;
        }
    }
}
