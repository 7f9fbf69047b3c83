/*
 * Holds one public transport route as read-only data. The constructor sets every value once and
 * all setters are private, so instances do not change after creation. Three computed properties
 * turn raw integers into display units. The route's stops are nested StationItem objects, each
 * with a name, a type and a point.
 */
namespace Elnodor.LBS
{
    public sealed class PublicTransportStationInfo
    {
        public PublicTransportMode PublicTransportMode { get; private set; }
        public ushort StationCount { get; private set; }
        public string StartTime { get; private set; }
        public string EndTime { get; private set; }
        public string Name { get; private set; }
        public uint TotalTime { get; private set; }
        public TicketRateType TicketRateType { get; private set; }
        public MonTicketValidity MonTicketValidity { get; private set; }
        public TicketingType TicketingType { get; private set; }
        public uint RouteLength { get; private set; }
        /// <summary>
        /// 发车间隔时间
        /// </summary>
        public uint IntervalTime { get; private set; }
        /// <summary>
        /// 总票价信息
        /// </summary>
        public uint TotalPrice { get; private set; }

        /// <summary>
        /// 发车间隔时间/秒
        /// </summary>
        public int IntervalSecond
        {
            // IntervalTime is divided by 60 as an unsigned integer before the cast, so remainders
            // are dropped; for example, 150 gives 2.
            get { return (int)(IntervalTime / 60); }
        }

        /// <summary>
        /// 路线总长度/千米
        /// </summary>
        public float RouteKilometer
        {
            // Dividing by 1000.0 keeps the fraction; for example, 12500 gives 12.5.
            get { return (float)(RouteLength / 1000.0); }
        }

        /// <summary>
        /// 总票价/元
        /// </summary>
        public float TotalPriceYUAN
        {
            // The cast to float happens before the division by 100, so the fraction is kept; for
            // example, 250 gives 2.5.
            get { return (float)TotalPrice / 100; }
        }

        /// <summary>
        /// polyline 中的坐标点，可连させ成线路
        /// </summary>
        public Microsoft.Xna.Framework.Point[] RoutePolyline { get; private set; }
        /// <summary>
        /// 站点数组
        /// </summary>
        public StationItem[] Stations { get; private set; }

        /// <summary>
        /// The polyline and station arrays are stored by reference, not copied, so later changes
        /// the caller makes to them show through here.
        /// </summary>
        public PublicTransportStationInfo(PublicTransportMode mode, ushort stationCount, string startTime, string endTime,
            string name,
            uint totalTime, TicketRateType ticketRateType, MonTicketValidity monTicketValidity, TicketingType ticketingType,
            uint routeLength, uint intervalTime, uint totalPrice, Microsoft.Xna.Framework.Point[] routePolyline, StationItem[] stations
            )
        {
            this.PublicTransportMode = mode;
            StationCount = stationCount;
            StartTime = startTime;
            EndTime = endTime;
            Name = name;
            TotalTime = totalTime;
            TicketRateType = ticketRateType;
            MonTicketValidity = monTicketValidity;
            TicketingType = ticketingType;
            RouteLength = routeLength;
            IntervalTime = intervalTime;
            TotalPrice = totalPrice;
            RoutePolyline = routePolyline;
            Stations = stations;
        }
        /// <summary>
        /// 站点对象
        /// </summary>
        public sealed class StationItem
        {
            /// <summary>
            /// 中文名称
            /// </summary>
            public string Name { get; private set; }
            /// <summary>
            /// 站点类型
            /// </summary>
            public StationType StationType { get; private set; }
            /// <summary>
            /// 站点坐标
            /// </summary>
            public Microsoft.Xna.Framework.Point Location { get; private set; }

            public StationItem(string name, StationType stationType, Microsoft.Xna.Framework.Point location)
            {
                StationType = stationType;
                Name = name;
                Location = location;
            }

            public override string ToString()
            {
                // Writes the name, type and location on one line, with Location in its own
                // ToString form.
                return string.Format("name = {0},  st = {1}, location = {2}", Name, StationType, Location);
            }
        }
    }
}
