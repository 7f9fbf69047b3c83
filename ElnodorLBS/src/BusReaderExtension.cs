/*
 * Decodes bus line headers, polylines and station lists from a BusReader, reading fields in one
 * fixed order so that each call leaves the stream at the next record. The array readers call the
 * single-record readers in a loop, so a wrong field order or the wrong station variant shifts
 * every record after it. Station arrays also get 1-based numbers and a flag marking the last
 * station.
 */
using System;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    internal static class BusReaderExtension
    {
        public static BusLineInfo ReadBusLineInfo(this BusReader reader)
        {
            var result = new BusLineInfo();
            // The transport mode decides which type field comes next; any mode other than Bus or
            // Subway, such as MaglevTrain, throws before anything else is read.
            result.PublicTransportMode = reader.ReadPublicTransportMode();
            switch (result.PublicTransportMode)
            {
                case PublicTransportMode.Bus:
                    result.BusLineType = reader.ReadBusLineType();
                    break;
                case PublicTransportMode.Subway:
                    result.SubwayLineType = reader.ReadSubwayLineType();
                    break;
                default:
                    throw new NotImplementedException();
            }
            result.Guid = reader.ReadUInt32();
            result.LineDirection = reader.ReadLineDirection();
            result.RouteLength = reader.ReadUInt32();
            // The name's length byte comes here, before the count, times and prices, but the name
            // bytes come last, so the length is kept until the final read.
            byte stationNameLength = reader.ReadByte();
            result.StationCount = reader.ReadUInt16();

            // time

            result.StartTime = reader.ReadTime();
            result.EndTime = reader.ReadTime();
            result.TotalTime = reader.ReadUInt16();
            result.IntervalTime = reader.ReadUInt16();

            // price

            result.TotalPrice = reader.ReadUInt16();
            result.MinPrice = reader.ReadUInt16();

            result.TicketingType = reader.ReadTicketingType();
            // This reads the name last, using the length byte read earlier, which matches the
            // record's layout.
            result.Name = reader.ReadGBKString(stationNameLength);
            return result;
        }

        public static BusLineInfo[] ReadBusLineInfoes(this BusReader reader, int count)
        {
            // A count of zero gives an empty array without reading anything.
            var result = new BusLineInfo[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = reader.ReadBusLineInfo();
            }
            return result;
        }

        public static Point[] ReadPolyline(this BusReader reader)
        {
            // The first point is absolute; every later point is a delta from the one before it.
            Point startPoint = reader.Read8ByteXY();

            ushort polylineCount = reader.ReadUInt16();
            // The array holds polylineCount deltas plus the start point, so a count of zero gives
            // just the start point.
            var result = new Point[polylineCount + 1];
            var lastPoint = result[0] = startPoint;
            for (int i = 1; i < polylineCount + 1; i++)
            {
                var value = reader.Read4ByteXY();
                // Each delta is multiplied by 32 and added to the previous point. For example,
                // start (1000, 2000) and delta (2, -1) give (1064, 1968), and the next delta
                // builds on that point.
                lastPoint = result[i] = new Point(lastPoint.X + value.X * 32, lastPoint.Y + value.Y * 32);
            }
            return result;
        }

        public static BusLineInfo.Station ReadStation(this BusReader reader)
        {
            var result = new BusLineInfo.Station();
            // Field order is guid, name length byte, name bytes, then an 8-byte location.
            result.Guid = reader.ReadUInt32();
            byte length = reader.ReadByte();
            result.Name = reader.ReadGBKString(length);
            result.Location = reader.Read8ByteXY();
            return result;
        }

        public static BusLineInfo.Station[] ReadStations(this BusReader reader, int count)
        {
            var result = new BusLineInfo.Station[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = reader.ReadStation();
                // Numbers start at 1. HasNext is set on every station here, then cleared on the
                // last one below.
                result[i].Number = i + 1;
                result[i].HasNext = true;
            }

            // Without this guard, an empty array would index -1.
            if (result.Length > 0)
            {
                result[result.Length - 1].HasNext = false;
            }
            return result;
        }

        /// <summary>
        /// Same layout as ReadStation but with no location bytes. The caller must choose the
        /// variant that matches the stream, or the following reads go out of step.
        /// </summary>
        public static BusLineInfo.Station ReadStationWithoutLocation(this BusReader reader)
        {
            var result = new BusLineInfo.Station();
            result.Guid = reader.ReadUInt32();
            byte length = reader.ReadByte();
            result.Name = reader.ReadGBKString(length);
            return result;
        }

        public static BusLineInfo.Station[] ReadStationsWithoutLocation(this BusReader reader, int count)
        {
            var result = new BusLineInfo.Station[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = reader.ReadStationWithoutLocation();
                result[i].Number = i + 1;
                result[i].HasNext = true;
            }

            if (result.Length > 0)
            {
                result[result.Length - 1].HasNext = false;
            }
            return result;
        }
    }
}
