/*
 * Holds the summary of one public transport route as read-only values that the constructor sets
 * once, plus two derived conversions and a debug string.
 */
using System;


namespace Elnodor.LBS
{
    public sealed class PublicTransportRouteInfo
    {
        public PublicTransportMode PublicTransportMode { get; private set; }

        public uint RouteLength { get; private set; }

        public ushort StationCount { get; private set; }

        public string StartTime { get; private set; }

        public string EndTime { get; private set; }

        public uint InternalTime { get; private set; }

        public string Guid { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Divides InternalTime by 60 with integer division, so 150 gives 2 and 59 gives 0.
        /// </summary>
        public int InternalSecond
        {
            get
            {
                return (int)(InternalTime / 60);
            }
        }
        /// <summary>
        /// Divides RouteLength by 1000 as a double before narrowing to float, so 2500 gives 2.5.
        /// </summary>
        public float RouteKilometer
        {
            get
            {
                return (float)(RouteLength / (double)1000);
            }
        }

        /// <summary>
        /// Every value is stored as given, with no checks; the lineType argument becomes
        /// PublicTransportMode.
        /// </summary>
        public PublicTransportRouteInfo(
            PublicTransportMode lineType, 
            uint routeLength, 
            ushort stationCount, 
            string startTime, 
            string endTime, 
            uint internalTime, 
            string guid, 
            string name)
        {
            this.PublicTransportMode = lineType;
            RouteLength = routeLength;
            StationCount = stationCount;
            StartTime = startTime;
            EndTime = endTime;
            InternalTime = internalTime;
            Guid = guid;
            Name = name;
        }

        /// <summary>
        /// Lists name, Guid, mode, station count and the two times; RouteLength and InternalTime
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "name = {0}, guid = {1}, pt = {2}, tc = {3}, st = {4}, et = {5}",
                Name, Guid, PublicTransportMode, StationCount, 
                StartTime, EndTime);
        }
    }
}
