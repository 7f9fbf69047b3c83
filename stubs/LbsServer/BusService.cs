// Stand-in for the server's bus line and bus stop search (busline.cgi, busstop.cgi), for this
// project's LbsServer: the little-endian binary layout BusReader reads, computed from the data set's
// lines and stations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LbsServer
{
    /// <summary>
    /// Lines by name, by number, by id and through a stop; stops by name.
    /// </summary>
    public sealed class BusService
    {
        #region Constants

        private const byte SUCCESS = 0;
        private const byte NO_RESULT = 1;

        /// <summary>
        /// Average speed in metres a minute: bus, subway.
        /// </summary>
        private static readonly double[] s_metersPerMinute = { 300, 600 };

        #endregion

        private readonly CityData m_data;

        public BusService(CityData data)
        {
            m_data = data;
        }

        #region busline.cgi / busstop.cgi

        /// <summary>
        /// mode=get&amp;lineid: the line with its shape and stations. mode=get&amp;linename: lines of
        /// that number. mode=search&amp;linename: lines whose name holds it. mode=search&amp;stopname:
        /// lines through a stop whose name holds it. Paged by page and limit.
        /// </summary>
        public Reply BusLine(Request request)
        {
            var writer = new BinaryWriter(new MemoryStream());
            IEnumerable<Line> lines = m_data.InCity(request["admincode"]) ? m_data.Lines : new Line[0];
            string id = request["lineid"], name = request["linename"], stop = request["stopname"];
            if (id != null)
            {
                lines = m_data.Lines.Where(l => l.Id.ToString() == id);
            }
            else if (name != null && request["mode"] == "get")
            {
                // By number: "1" is 1路, not 11路.
                lines = lines.Where(l => name.Length > 0 && (l.Name == name ||
                    (l.Name.StartsWith(name) && !char.IsDigit(l.Name[name.Length]))));
            }
            else if (name != null)
            {
                lines = lines.Where(l => name.Length > 0 && l.Name.Contains(name));
            }
            else
            {
                lines = lines.Where(l => !string.IsNullOrEmpty(stop) &&
                    l.Stations.Any(s => m_data.Station(s).Name.Contains(stop)));
            }
            return Paged(writer, lines.ToList(), request, line =>
            {
                WriteLineInfo(writer, line);
                if (id != null)
                {
                    writer.Point(m_data.Points(line)[0]).Steps(m_data.Points(line), false);
                    foreach (Place station in line.Stations.Select(m_data.Station))
                    {
                        WriteStation(writer, station, true);
                    }
                }
            });
        }

        /// <summary>
        /// mode=search&amp;stopname: stations whose name holds it, one per name, paged.
        /// </summary>
        public Reply BusStop(Request request)
        {
            var writer = new BinaryWriter(new MemoryStream());
            string stop = request["stopname"];
            List<Place> stations = m_data.InCity(request["admincode"]) && !string.IsNullOrEmpty(stop)
                ? m_data.Stations.Where(s => s.Name.Contains(stop)).GroupBy(s => s.Name).Select(g => g.First()).ToList()
                : new List<Place>();
            return Paged(writer, stations, request, station => WriteStation(writer, station, false));
        }

        private static Reply Paged<T>(BinaryWriter writer, List<T> all, Request request, Action<T> write)
        {
            int count = Math.Max(request.Int("limit", 10), 1);
            List<T> page = all.Skip((Math.Max(request.Int("page", 1), 1) - 1) * count).Take(count).ToList();
            writer.Put(all.Count == 0 ? NO_RESULT : SUCCESS, (ushort)page.Count, (uint)all.Count);
            page.ForEach(write);
            return writer.Gzip();
        }

        #endregion

        #region Layout

        private void WriteLineInfo(BinaryWriter writer, Line line)
        {
            byte[] name = Server.GBK.GetBytes(line.Name);
            int meters = Length(m_data.Points(line));
            writer.Put((byte)line.Mode, (byte)line.Type, (uint)line.Id, (byte)0, (uint)meters, (byte)name.Length,
                (ushort)line.Stations.Length, Encoding.ASCII.GetBytes(line.Start + line.End),
                (ushort)Minutes(line, meters, line.Stations.Length), (ushort)line.Interval,
                (ushort)line.Price, (ushort)line.Price, (byte)1, name);
        }

        private static void WriteStation(BinaryWriter writer, Place station, bool withLocation)
        {
            writer.Put((uint)station.Id).Gbk(station.Name, false);
            if (withLocation)
            {
                writer.Point(station.Pt);
            }
        }

        #endregion

        #region Shared with the route service

        public static int Length(List<int[]> points)
        {
            double meters = 0;
            for (int i = 1; i < points.Count; i++)
            {
                meters += CityData.Meters(points[i - 1], points[i]);
            }
            return (int)meters;
        }

        /// <summary>
        /// Riding time in minutes over the given length and number of stations.
        /// </summary>
        public static int Minutes(Line line, int meters, int stations)
        {
            return (int)Math.Ceiling(meters / s_metersPerMinute[line.Mode] + stations * 0.5);
        }

        #endregion
    }
}
