// Stand-in for the map, search, route and bus server's data, for this project's LbsServer: the one
// made-up city (CityData.json) that every answer is computed from. Coordinates are the code's unit,
// int longitude/latitude in 1/2560 arc-second (GCJ-02), as flat x,y arrays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace LbsServer
{
    /// <summary>
    /// The server's data set: a city with its roads, areas, labelled places, POIs and bus lines.
    /// </summary>
    public sealed class CityData
    {
        #region Units

        /// <summary>
        /// Units in one degree (3600 x 2560).
        /// </summary>
        public const double UNITS_PER_DEGREE = 9216000.0;

        private const double METERS_PER_DEGREE = 111319.49;

        #endregion

        #region Data

        /// <summary>
        /// Version of the map data served, named in the version answer.
        /// </summary>
        public int Version;
        public City City;
        public Feature[] Roads;
        public Feature[] Areas;
        public Place[] Places;
        public Poi[] Pois;
        public Place[] Stations;
        public Line[] Lines;

        /// <summary>
        /// The app's newest release the updater offers; the shipped data names none.
        /// </summary>
        public Release App;

        #endregion

        #region Load

        /// <summary>
        /// Reads the data set shipped in this assembly.
        /// </summary>
        public static CityData Load()
        {
            using (Stream stream = typeof(CityData).Assembly.GetManifestResourceStream("LbsServer.CityData.json"))
            {
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };
                return JsonSerializer.Deserialize<CityData>(stream, options);
            }
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Distance in metres between two points in the code's unit.
        /// </summary>
        public static double Meters(int[] a, int[] b)
        {
            double dy = (b[1] - a[1]) / UNITS_PER_DEGREE * METERS_PER_DEGREE;
            double dx = (b[0] - a[0]) / UNITS_PER_DEGREE * METERS_PER_DEGREE
                * Math.Cos((a[1] + b[1]) / 2.0 / UNITS_PER_DEGREE * Math.PI / 180);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// True when an admin code asked for and the city's share their province, city and district
        /// digits, the trailing "00" pairs left out ("110000" and "110101" both match "110000").
        /// </summary>
        public bool InCity(string adminCode)
        {
            string asked = Significant(adminCode ?? ""), city = Significant(City.Code);
            return asked.StartsWith(city) || city.StartsWith(asked);
        }

        private static string Significant(string code)
        {
            return code.Length > 2 && code.EndsWith("00") ? Significant(code.Substring(0, code.Length - 2)) : code;
        }

        /// <summary>
        /// True when the point lies within the area the data covers (50 km of the city's centre).
        /// </summary>
        public bool Covers(int[] point)
        {
            return Meters(point, City.Pt) < 50000;
        }

        /// <summary>
        /// The POI nearest to the point within the given distance, or null.
        /// </summary>
        public Poi NearestPoi(int[] point, double withinMeters)
        {
            Poi nearest = null;
            foreach (Poi poi in Pois)
            {
                double meters = Meters(point, poi.Pt);
                if (meters < withinMeters)
                {
                    nearest = poi;
                    withinMeters = meters;
                }
            }
            return nearest;
        }

        public Place Station(int id)
        {
            return Array.Find(Stations, s => s.Id == id);
        }

        /// <summary>
        /// The line's shape: its stations' points in order.
        /// </summary>
        public List<int[]> Points(Line line)
        {
            return line.Stations.Select(id => Station(id).Pt).ToList();
        }

        #endregion
    }

    /// <summary>
    /// A release of the app: its software version and code, where to get it, and how the update is
    /// urged (Level 2 asks, 7 forces; TipFrequency hours between reminders, below 0 none).
    /// </summary>
    public sealed class Release
    {
        public string Version;
        public int Code;
        public string Name;
        public string Url;
        public int Level;
        public int TipFrequency;
        public string Title;
        public string Description;
    }

    public sealed class City
    {
        public string Name;
        public string Province;
        public string Code;
        public int[] Pt;
    }

    /// <summary>
    /// A road (kind highway, main or street; Pts a polyline whose crossings share vertices) or an
    /// area (kind water or green; Pts a polygon).
    /// </summary>
    public sealed class Feature
    {
        public string Name;
        public string Kind;
        public int[] Pts;

        public int Count
        {
            get { return Pts.Length / 2; }
        }

        public int[] Point(int index)
        {
            return new int[] { Pts[index * 2], Pts[index * 2 + 1] };
        }
    }

    /// <summary>
    /// A labelled place (kind district or landmark) or a bus station.
    /// </summary>
    public sealed class Place
    {
        public int Id;
        public string Name;
        public string Kind;
        public int[] Pt;
    }

    /// <summary>
    /// A POI: Type is the code's POI type code, Act the activity types it counts under.
    /// </summary>
    public sealed class Poi
    {
        public int Id;
        public string Name;
        public int Type;
        public int[] Act;
        public int[] Pt;
        public string Addr;
        public string Post;
        public string Tel;
    }

    /// <summary>
    /// A bus (Mode 0, Type BusLineType) or subway (Mode 1, Type SubwayLineType) line running
    /// through its stations in order; Interval in minutes, Price in tenths of a yuan.
    /// </summary>
    public sealed class Line
    {
        public int Id;
        public string Name;
        public int Mode;
        public int Type;
        public string Start;
        public string End;
        public int Interval;
        public int Price;
        public int[] Stations;
    }
}
