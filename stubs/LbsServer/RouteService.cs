// Stand-in for the server's car route (rg.cgi) and walk / bus route (walk-or-bus.cgi), for this
// project's LbsServer: the little-endian binary layouts RGProtocol and WalkOrBusRouteProtocol read,
// with routes found along the data set's roads (a straight line where no road serves) and bus routes
// on a data line passing near both points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LbsServer
{
    /// <summary>
    /// Car, walk and bus routes between two points.
    /// </summary>
    public sealed class RouteService
    {
        #region Types

        /// <summary>
        /// A stretch of a route along one road (Road null: off the roads), or a ride on Line.
        /// </summary>
        private sealed class Leg
        {
            public Feature Road;
            public Line Line;
            public Place[] Stations;
            public List<int[]> Points = new List<int[]>();
            public double Meters;
            public double Seconds;

            public string Name
            {
                get { return Road == null ? "" : Road.Name; }
            }
        }

        private struct Edge
        {
            public int To;
            public Feature Road;
        }

        #endregion

        #region Constants

        private const double WALK_SPEED = 1.2;
        private static readonly string[] s_kinds = { "highway", "main", "street" };
        private static readonly double[] s_speeds = { 22.2, 11.1, 6.9, 6.9 };
        private const double WALK_TO_STATION = 1000;

        // Turns by angle (straight, slight left/right, left/right, U-turn): the server's GuideCode
        // byte, the walk GuidCodeType byte, and the words.
        private static readonly byte[] s_guideCodes = { 33, 38, 37, 42, 41, 45 };
        private static readonly byte[] s_guidCodeTypes = { 5, 3, 4, 1, 2, 8 };
        private static readonly string[] s_turnWords = { "直行", "向左前方", "向右前方", "左转", "右转", "掉头" };
        // Headings in GuidDirectionType order.
        private static readonly string[] s_directionWords = { "东", "南", "西", "北", "东南", "东北", "西南", "西北" };

        #endregion

        private readonly CityData m_data;
        private readonly double m_xScale;

        public RouteService(CityData data)
        {
            m_data = data;
            m_xScale = Math.Cos(data.City.Pt[1] / CityData.UNITS_PER_DEGREE * Math.PI / 180);
        }

        #region rg.cgi

        /// <summary>
        /// start_x, start_y, goal_x, goal_y, condition (1 fastest, 2 shortest, 3 avoiding highways):
        /// status, header, word table, route, then per leg a link with its guide text, turn and
        /// road names.
        /// </summary>
        public Reply CarRoute(Request request)
        {
            int[] start = { request.Int("start_x", 0), request.Int("start_y", 0) };
            int[] goal = { request.Int("goal_x", 0), request.Int("goal_y", 0) };
            var writer = new BinaryWriter(new MemoryStream());
            if (!Covers(start, goal))
            {
                return writer.Put((short)-1).Gzip();
            }
            List<Leg> legs = FindPath(start, goal, false, request.Int("condition", 1));
            string[] from = Describe(start), to = Describe(goal);
            var words = new List<string>();
            var route = new List<string> { from[0], to[0], from[2], to[2] };
            var links = new List<string[]>();
            for (int i = 0; i < legs.Count; i++)
            {
                bool last = i + 1 == legs.Count;
                string next = last ? to[0] : legs[i + 1].Name;
                links.Add(new[]
                {
                    (legs[i].Road == null ? "" : "沿" + legs[i].Name) + "行驶*",
                    "后" + (last ? "到达" : s_turnWords[Turn(legs[i], legs[i + 1])] + "进入") + next,
                    next, legs[i].Name
                });
            }
            words.AddRange(route.Concat(links.SelectMany(l => l)).Distinct());
            bool wide = words.Count > 256;
            Func<string, object> index = text => wide ? (object)(short)words.IndexOf(text) : (byte)words.IndexOf(text);

            writer.Put((short)0, 0, 0, (byte)1, 0, (wide ? 8 : 4) + 26, 0, 0, (short)words.Count);
            words.ForEach(text => writer.Gbk(text, false));
            List<int[]> all = legs.SelectMany(l => l.Points).ToList();
            writer.Put(route.Select(index).ToArray()).Put((ushort)0, (int)legs.Sum(l => l.Meters), (int)legs.Sum(l => l.Seconds),
                all.Min(p => p[0]), all.Min(p => p[1]), all.Max(p => p[0]), all.Max(p => p[1]), legs.Count, (short)32);
            for (int i = 0; i < legs.Count; i++)
            {
                Leg leg = legs[i];
                long origin = writer.BaseStream.Position;
                // Flags: link detail, facility guide, road names.
                writer.Put((short)0, (short)0, (byte)(0x40 | 0x10 | 0x08), (int)leg.Meters,
                    (ushort)Math.Min(leg.Seconds, ushort.MaxValue), (byte)Grade(leg.Road)).Point(leg.Points[0]);
                writer.Steps(leg.Points, false);
                writer.Put((byte)2, (byte)0, (byte)(leg.Points.Count - 1), (short)0, index(links[i][0]), index(links[i][1]));
                writer.Put((byte)1, (short)20, (short)0, i + 1 < legs.Count ? s_guideCodes[Turn(leg, legs[i + 1])] : (byte)252,
                    (byte)1, index(links[i][2]));
                writer.Put(index(links[i][3]), index(links[i][2]), (short)0, (byte)0);
                long end = writer.BaseStream.Position;
                writer.BaseStream.Position = origin + 2;
                writer.Put((short)(end - origin));
                writer.BaseStream.Position = end;
            }
            return writer.Gzip();
        }

        #endregion

        #region walk-or-bus.cgi

        /// <summary>
        /// start_lon, start_lat, end_lon, end_lat, use=walk, or use=bus with type (0 fastest,
        /// 1 fewest transfers, 2 least walking): result code, destination, routes of links.
        /// </summary>
        public Reply WalkOrBusRoute(Request request)
        {
            int[] start = { request.Int("start_lon", 0), request.Int("start_lat", 0) };
            int[] end = { request.Int("end_lon", 0), request.Int("end_lat", 0) };
            var routes = new List<List<Leg>>();
            if (Covers(start, end))
            {
                routes.AddRange(request["use"] == "walk"
                    ? new[] { FindPath(start, end, true, 0) }
                    : FindBusRoutes(start, end, request.Int("type", 0)));
            }
            var writer = new BinaryWriter(new MemoryStream());
            writer.Put((byte)(routes.Count == 0 ? 1 : 0));
            if (routes.Count == 0)
            {
                return writer.Gzip();
            }
            string[] destination = Describe(end);
            writer.Gbk(destination[1], true).Gbk(destination[0], true).Put((byte)routes.Count);
            foreach (List<Leg> route in routes)
            {
                writer.Put((byte)route.Count);
                for (int i = 0; i < route.Count; i++)
                {
                    Leg leg = route[i];
                    int[] first = leg.Points[0];
                    // The heading of the leg's longest step (a first step may only join the road).
                    int along = Enumerable.Range(1, leg.Points.Count - 1).OrderByDescending(k => CityData.Meters(leg.Points[k - 1], leg.Points[k])).First();
                    int heading = Heading(leg.Points[along - 1], leg.Points[along]);
                    if (leg.Line == null)
                    {
                        // Walk: guide, length, time, ends, steps to the point before the end, road.
                        writer.Put((byte)'W', (short)1).Point(first).Put((sbyte)heading,
                            i == 0 ? (byte)0 : s_guidCodeTypes[Turn(route[i - 1], leg)]);
                        writer.Gbk((leg.Road == null ? "" : "沿" + leg.Name) + "向" + s_directionWords[heading] +
                            "步行" + (int)leg.Meters + "米", true).Put((int)leg.Meters, (int)leg.Seconds);
                    }
                    else
                    {
                        // Ride: line id, stations, name "line(first-last)", length, time, stations, guide.
                        Place[] stations = leg.Stations;
                        Place[] ends = { m_data.Station(leg.Line.Stations.First()), m_data.Station(leg.Line.Stations.Last()) };
                        bool forward = Array.IndexOf(leg.Line.Stations, stations[0].Id) < Array.IndexOf(leg.Line.Stations, stations.Last().Id);
                        writer.Put((byte)(leg.Line.Mode == 1 ? 'M' : 'B')).Gbk(leg.Line.Id.ToString(), false)
                            .Put((byte)stations.Length, (short)1)
                            .Gbk(string.Format("{0}({1}-{2})", leg.Line.Name, ends[forward ? 0 : 1].Name, ends[forward ? 1 : 0].Name), true)
                            .Put((int)leg.Meters, (int)leg.Seconds);
                        foreach (Place station in stations)
                        {
                            writer.Gbk(station.Id.ToString(), false).Gbk(station.Name, true).Point(station.Pt);
                        }
                        writer.Point(first).Put((sbyte)heading, (byte)0).Gbk(string.Format("在{0}站乘坐{1}，经过{2}站，到{3}站下车",
                            stations[0].Name, leg.Line.Name, stations.Length - 1, stations.Last().Name), true);
                    }
                    writer.Point(first).Point(leg.Points.Last()).Steps(leg.Points.Take(leg.Points.Count - 1).ToList(), true);
                    if (leg.Line == null)
                    {
                        writer.Gbk(leg.Name, false);
                    }
                }
            }
            return writer.Gzip();
        }

        /// <summary>
        /// Per line, the pair of its stations that takes least walking from start and to end,
        /// each within walking distance; walk, ride, walk. Best first by type, at most three.
        /// </summary>
        private IEnumerable<List<Leg>> FindBusRoutes(int[] start, int[] end, int type)
        {
            var found = new List<Tuple<double, List<Leg>>>();
            foreach (Line line in m_data.Lines)
            {
                Place[] stations = line.Stations.Select(m_data.Station).ToArray();
                int on = -1, off = -1;
                double best = double.MaxValue;
                for (int i = 0; i < stations.Length; i++)
                {
                    for (int j = 0; j < stations.Length; j++)
                    {
                        double walkOn = CityData.Meters(start, stations[i].Pt), walkOff = CityData.Meters(stations[j].Pt, end);
                        if (i != j && walkOn + walkOff < best && walkOn < WALK_TO_STATION && walkOff < WALK_TO_STATION)
                        {
                            best = walkOn + walkOff;
                            on = i;
                            off = j;
                        }
                    }
                }
                if (on < 0)
                {
                    continue;
                }
                var ride = new Leg { Line = line };
                ride.Stations = (on < off ? stations.Skip(on).Take(off - on + 1) : stations.Skip(off).Take(on - off + 1).Reverse()).ToArray();
                ride.Points = ride.Stations.Select(s => s.Pt).ToList();
                ride.Meters = BusService.Length(ride.Points);
                ride.Seconds = 60 * BusService.Minutes(line, (int)ride.Meters, ride.Points.Count);
                var legs = FindPath(start, ride.Points[0], true, 0);
                legs.Add(ride);
                legs.AddRange(FindPath(ride.Points.Last(), end, true, 0));
                double walked = legs.Where(l => l.Line == null).Sum(l => l.Meters);
                found.Add(Tuple.Create(type == 2 ? walked : legs.Sum(l => l.Seconds), legs));
            }
            return found.OrderBy(f => f.Item1).Take(3).Select(f => f.Item2);
        }

        #endregion

        #region Path finding

        /// <summary>
        /// Both points within the data and apart.
        /// </summary>
        private bool Covers(int[] start, int[] goal)
        {
            return m_data.Covers(start) && m_data.Covers(goal) && CityData.Meters(start, goal) >= 1;
        }

        /// <summary>
        /// The road's grade: 0 highway, 1 main, 2 street, 3 off the roads.
        /// </summary>
        private static int Grade(Feature road)
        {
            int grade = road == null ? -1 : Array.IndexOf(s_kinds, road.Kind);
            return grade < 0 ? 3 : grade;
        }

        /// <summary>
        /// The legs from start to goal along the roads (walking: no highways), joined to the nearest
        /// road at each end; one straight leg where no road joins them. Condition 2 takes the
        /// shortest, 3 avoids highways, others the fastest. Empty when the points meet.
        /// </summary>
        private List<Leg> FindPath(int[] start, int[] goal, bool walk, int condition)
        {
            var legs = new List<Leg>();
            if (CityData.Meters(start, goal) < 1)
            {
                return legs;
            }
            var points = new List<int[]>();
            var edges = new List<List<Edge>>();
            Func<int[], int> node = p =>
            {
                int i = points.FindIndex(q => q.SequenceEqual(p));
                if (i < 0)
                {
                    points.Add(p);
                    edges.Add(new List<Edge>());
                }
                return i < 0 ? points.Count - 1 : i;
            };
            Action<int[], int[], Feature> join = (a, b, road) =>
            {
                int i = node(a), j = node(b);
                edges[i].Add(new Edge { To = j, Road = road });
                edges[j].Add(new Edge { To = i, Road = road });
            };
            List<Feature> roads = m_data.Roads.Where(r => !walk || r.Kind != "highway").ToList();
            foreach (Feature road in roads)
            {
                for (int i = 1; i < road.Count; i++)
                {
                    join(road.Point(i - 1), road.Point(i), road);
                }
            }
            // Each end joins the nearest point on a road, which joins that segment's ends (and the
            // other end's point when both lie on one segment).
            var on = new[] { NearestSegment(roads, start), NearestSegment(roads, goal) };
            int[][] ends = { start, goal };
            for (int e = 0; e < 2 && on[e] != null; e++)
            {
                Feature road = on[e].Item1;
                join(ends[e], on[e].Item3, road);
                join(on[e].Item3, road.Point(on[e].Item2), road);
                join(on[e].Item3, road.Point(on[e].Item2 + 1), road);
                if (e == 1 && on[0].Item1 == road && on[0].Item2 == on[1].Item2)
                {
                    join(on[0].Item3, on[1].Item3, road);
                }
            }

            // Dijkstra over the few nodes.
            int from = node(start), to = node(goal);
            var cost = Enumerable.Repeat(double.MaxValue, points.Count).ToArray();
            var back = new Edge[points.Count];
            var done = new bool[points.Count];
            cost[from] = 0;
            for (int current = from; current >= 0 && current != to; )
            {
                done[current] = true;
                foreach (Edge edge in edges[current])
                {
                    double meters = CityData.Meters(points[current], points[edge.To]);
                    double step = condition == 2 || walk ? meters
                        : meters / s_speeds[Grade(edge.Road)] * (condition == 3 && edge.Road.Kind == "highway" ? 10 : 1);
                    if (!done[edge.To] && cost[current] + step < cost[edge.To])
                    {
                        cost[edge.To] = cost[current] + step;
                        back[edge.To] = new Edge { To = current, Road = edge.Road };
                    }
                }
                current = -1;
                for (int i = 0; i < points.Count; i++)
                {
                    if (!done[i] && cost[i] < double.MaxValue && (current < 0 || cost[i] < cost[current]))
                    {
                        current = i;
                    }
                }
            }

            // Back from the goal, one leg per road.
            if (cost[to] == double.MaxValue)
            {
                back[to] = new Edge { To = from };
            }
            for (int i = to; i != from; i = back[i].To)
            {
                Feature road = back[i].Road;
                if (legs.Count == 0 || legs[0].Road != road)
                {
                    legs.Insert(0, new Leg { Road = road, Points = { points[i] } });
                }
                double meters = CityData.Meters(points[back[i].To], points[i]);
                legs[0].Points.Insert(0, points[back[i].To]);
                legs[0].Meters += meters;
                legs[0].Seconds += meters / (walk ? WALK_SPEED : s_speeds[Grade(road)]);
            }
            return legs;
        }

        /// <summary>
        /// The road, segment index and point on it nearest to p, or null when there are no roads.
        /// </summary>
        private Tuple<Feature, int, int[]> NearestSegment(IEnumerable<Feature> roads, int[] p)
        {
            Tuple<Feature, int, int[]> nearest = null;
            double best = double.MaxValue;
            foreach (Feature road in roads)
            {
                for (int i = 0; i + 1 < road.Count; i++)
                {
                    int[] a = road.Point(i), b = road.Point(i + 1);
                    double ax = (b[0] - a[0]) * m_xScale, ay = b[1] - a[1];
                    double px = (p[0] - a[0]) * m_xScale, py = p[1] - a[1];
                    double t = Math.Max(0, Math.Min(1, (ax * px + ay * py) / (ax * ax + ay * ay)));
                    int[] on = { (int)Math.Round(a[0] + (b[0] - a[0]) * t), (int)Math.Round(a[1] + (b[1] - a[1]) * t) };
                    double meters = CityData.Meters(p, on);
                    if (meters < best)
                    {
                        best = meters;
                        nearest = Tuple.Create(road, i, on);
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// The turn from one leg into the next, as an index into the turn tables.
        /// </summary>
        private int Turn(Leg from, Leg to)
        {
            int[] a = from.Points[from.Points.Count - 2], b = from.Points[from.Points.Count - 1], c = to.Points[1];
            double x1 = (b[0] - a[0]) * m_xScale, y1 = b[1] - a[1];
            double x2 = (c[0] - b[0]) * m_xScale, y2 = c[1] - b[1];
            double angle = Math.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2) * 180 / Math.PI;
            double size = Math.Abs(angle);
            int left = angle > 0 ? 0 : 1;
            return size < 20 ? 0 : size < 60 ? 1 + left : size < 150 ? 3 + left : 5;
        }

        /// <summary>
        /// The compass heading from a to b, in GuidDirectionType order.
        /// </summary>
        private int Heading(int[] a, int[] b)
        {
            double angle = Math.Atan2(b[1] - a[1], (b[0] - a[0]) * m_xScale) * 180 / Math.PI;
            int sector = (int)Math.Round((angle + 360) % 360 / 45) % 8;
            // Sectors counter-clockwise from east: E, NE, N, NW, W, SW, S, SE.
            return new[] { 0, 5, 3, 7, 2, 6, 1, 4 }[sector];
        }

        /// <summary>
        /// What lies at a point: name, address and POI id (the nearest POI within 300 m, else the
        /// nearest road's name).
        /// </summary>
        private string[] Describe(int[] point)
        {
            Poi poi = m_data.NearestPoi(point, 300);
            if (poi != null)
            {
                return new[] { poi.Name, poi.Addr, poi.Id.ToString() };
            }
            var road = NearestSegment(m_data.Roads, point);
            string name = road == null ? "" : road.Item1.Name;
            return new[] { name + "附近", m_data.City.Name + name, "" };
        }

        #endregion
    }
}
