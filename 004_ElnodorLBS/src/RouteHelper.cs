using System;


using System.IO.IsolatedStorage;

using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    /// <summary>
    /// Takes its zoom levels from RouteDivideRule rather than the base defaults.
    /// </summary>
    public class RouteCamerist : RegularCameristBase
    {
        public RouteCamerist(Map map)
            : base(map)
        {

        }

        public override LevelInfo[] GetLevels()
        {
            return RouteDivideRule.Levels;
        }
    }

    /// <summary>
    /// Plain data for one transit line, with its stations and polyline.
    /// </summary>
    public sealed class BusLineInfo
    {
        public PublicTransportMode PublicTransportMode { get; set; }
        public SubwayLineType SubwayLineType { get; set; }
        public BusLineType BusLineType { get; set; }
        public LineDirection LineDirection { get; set; }
        public uint RouteLength { get; set; }

        public float RouteKilometer
        {
            get
            {
                // Divides by 1000 to get kilometres. For example, 12500 gives 12.5.
                return (float)(this.RouteLength / 1000.0);
            }
        }

        public ushort StationCount { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public uint IntervalTime { get; set; }
        public uint Guid { get; set; }
        public string Name { get; set; }
        public uint TotalTime { get; set; }


        public uint MinPrice { get; set; }
        /// <summary>
        /// Prices are stored in tenths of a yuan. For example, 15 gives 1.5.
        /// </summary>
        public float MinPriceYUAN { get { return (float)this.MinPrice / 10f; } }
        public uint TotalPrice { get; set; }
        public float TotalPriceYUAN { get { return (float)this.TotalPrice / 10f; } }
        public TicketingType TicketingType { get; set; }

        public Point[] Polyline { get; set; }
        public Station[] Stations { get; set; }


        public sealed class Station
        {
            public uint Guid { get; set; }
            public string Name { get; set; }
            public Point Location { get; set; }
            public int Number { get; set; }
            public bool HasNext { get; set; }

            public override string ToString()
            {
                return string.Format("name = {0},  id = {1}, location = {2}", this.Name, this.Guid, this.Location);
            }
        }


        public override string ToString()
        {
            // The short labels stand for mode (pt), station count (tc), start time (st) and end
            // time (et).
            return string.Format("name = {0}, guid = {1}, pt = {2}, tc = {3}, st = {4}, et = {5}",
                this.Name, this.Guid, this.PublicTransportMode,
                 this.StationCount, this.StartTime, this.EndTime);
        }
    }
}
