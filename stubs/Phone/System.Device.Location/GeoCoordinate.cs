// Stand-in for the phone SDK's System.Device.Location.GeoCoordinate, for this project's phone host:
// a WGS-84 position in degrees as a GeoCoordinateWatcher reports it.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        /// <summary>Earth radius in metres used by GetDistanceTo.</summary>
        private const double EARTH_RADIUS = 6378137;

        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        /// <summary>
        /// Any value is kept here. The phone's GeoCoordinate throws ArgumentOutOfRangeException for
        /// a latitude outside -90 to 90 or a longitude outside -180 to 180.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double HorizontalAccuracy { get; set; }
        public double VerticalAccuracy { get; set; }
        public double Speed { get; set; }
        public double Course { get; set; }

        public bool IsUnknown
        {
            get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); }
        }

        public GeoCoordinate()
            : this(double.NaN, double.NaN)
        {
        }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            HorizontalAccuracy = double.NaN;
            VerticalAccuracy = double.NaN;
            Speed = double.NaN;
            Course = double.NaN;
        }

        /// <summary>Great-circle distance in metres.</summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            double lat1 = Latitude * Math.PI / 180, lat2 = other.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (other.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EARTH_RADIUS * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        public override string ToString()
        {
            return IsUnknown ? "Unknown" : string.Format("{0}, {1}", Latitude, Longitude);
        }
    }
}
