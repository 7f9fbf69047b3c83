// Stand-in for the outside library HWInfoWrapper.LBS, for this project's phone host: the WGS-84 to
// GCJ-02 shift the device code asks of it. The caller passes longitude and latitude in 1/1024
// arc-second units through RouteLength and InternalTime, the flag through PublicTransportMode,
// height through StationCount and GPS week through InternalSecond; RecordCount(time) converts and
// writes the shifted position back into RouteLength and InternalTime. The shift is the widely
// published GCJ-02 formula (Krasovsky 1940 ellipsoid); points outside China and flag-0 calls are
// left as they are.
using System;

namespace HWInfoWrapper.LBS
{
    public sealed class PublicTransportRouteInfo
    {
        private const double UNITS_PER_DEGREE = 3600 * 1024;
        private const double A = 6378245.0;
        private const double EE = 0.00669342162296594323;

        public PublicTransportMode PublicTransportMode { get; set; }
        public uint RouteLength { get; set; }
        public ushort StationCount { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public uint InternalTime { get; set; }
        public int InternalSecond { get; set; }
        public string Guid { get; set; }
        public string Name { get; set; }

        public PublicTransportRouteInfo(PublicTransportMode lineType, uint routeLength, ushort stationCount,
            string startTime, string endTime, uint internalTime, string guid, string name)
        {
            PublicTransportMode = lineType;
            RouteLength = routeLength;
            StationCount = stationCount;
            StartTime = startTime;
            EndTime = endTime;
            InternalTime = internalTime;
            Guid = guid;
            Name = name;
        }

        /// <summary>Shifts (RouteLength, InternalTime) from WGS-84 to GCJ-02; returns 0.</summary>
        public int RecordCount(uint time)
        {
            double lon = RouteLength / UNITS_PER_DEGREE;
            double lat = InternalTime / UNITS_PER_DEGREE;
            if (PublicTransportMode == PublicTransportMode.Bus
                || lon < 72.004 || lon > 137.8347 || lat < 0.8293 || lat > 55.8271)
            {
                return 0;
            }

            double x = lon - 105.0, y = lat - 35.0;
            double dLat = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x))
                + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                + (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0
                + (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320.0 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            double dLon = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x))
                + (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0
                + (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0
                + (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;

            double radLat = lat / 180.0 * Math.PI;
            double magic = 1 - EE * Math.Sin(radLat) * Math.Sin(radLat);
            double sqrtMagic = Math.Sqrt(magic);
            dLat = dLat * 180.0 / (A * (1 - EE) / (magic * sqrtMagic) * Math.PI);
            dLon = dLon * 180.0 / (A / sqrtMagic * Math.Cos(radLat) * Math.PI);

            RouteLength = (uint)Math.Round((lon + dLon) * UNITS_PER_DEGREE);
            InternalTime = (uint)Math.Round((lat + dLat) * UNITS_PER_DEGREE);
            return 0;
        }
    }
}
