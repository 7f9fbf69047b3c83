// Stand-in for the server's POI search (SearchPOI.cgi) and city lookup (city.cgi), for this project's
// LbsServer: GBK JSON text in the field order POIProtocol's and SearchCityProtocol's regexes read,
// computed from the data set's POIs and city.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LbsServer
{
    /// <summary>
    /// Name, around, type and activity searches over the data's POIs; the city of a point.
    /// </summary>
    public sealed class SearchService
    {
        private readonly CityData m_data;

        public SearchService(CityData data)
        {
            m_data = data;
        }

        #region SearchPOI.cgi

        /// <summary>
        /// srch_type, pos_lon, pos_lat, addr_code, type, activity_type, name, radius, page_start
        /// (from 1), page_cnt: the POIs that pass every filter given, nearest first when a position
        /// is given; message 1 when none does.
        /// </summary>
        public Reply SearchPoi(Request request)
        {
            int[] position = request["pos_lon"] == null || request["pos_lat"] == null
                ? null
                : new int[] { request.Int("pos_lon", 0), request.Int("pos_lat", 0) };
            string name = request["name"];
            int type = request.Int("type", -1);
            int activity = request.Int("activity_type", -1);
            int radius = request.Int("radius", -1);

            IEnumerable<Poi> found = m_data.InCity(request["addr_code"]) ? m_data.Pois : new Poi[0];
            if (!string.IsNullOrEmpty(name))
            {
                found = found.Where(p => p.Name.Contains(name));
            }
            if (type >= 0)
            {
                // A top type (a multiple of 4096) covers the 4096 codes below the next one.
                found = found.Where(p => p.Type == type || (type % 4096 == 0 && p.Type / 4096 == type / 4096));
            }
            if (activity > 0)
            {
                found = found.Where(p => p.Act.Contains(activity));
            }
            if (position != null)
            {
                if (radius > 0)
                {
                    found = found.Where(p => CityData.Meters(position, p.Pt) <= radius);
                }
                found = found.OrderBy(p => CityData.Meters(position, p.Pt));
            }
            List<Poi> all = found.ToList();

            var text = new StringBuilder();
            text.AppendFormat("{{\"message\":{0},\"all_size\":{1},\"pois\":[", all.Count == 0 ? 1 : 0, all.Count);
            int count = Math.Max(request.Int("page_cnt", 10), 1);
            int start = (Math.Max(request.Int("page_start", 1), 1) - 1) * count;
            for (int i = start; i < all.Count && i < start + count; i++)
            {
                Poi poi = all[i];
                text.AppendFormat(
                    "{0}{{\"id\":{1},\"min_type\":{2},\"poi_name\":\"{3}\",\"lon\":{4},\"lat\":{5},\"address\":\"{6}\",\"post_code\":{7},\"distance\":{8},\"tele_num\":\"{9}\"}}",
                    i > start ? "," : "", poi.Id, poi.Type, poi.Name, poi.Pt[0], poi.Pt[1], poi.Addr, poi.Post,
                    position == null ? 0 : (int)CityData.Meters(position, poi.Pt), poi.Tel);
            }
            text.Append("]}");
            return Reply.Gzip(Server.GBK.GetBytes(text.ToString()));
        }

        #endregion

        #region city.cgi

        /// <summary>
        /// pos_lon, pos_lat: the data's city and its nearest district when the point lies within
        /// the data, else message 1.
        /// </summary>
        public Reply SearchCity(Request request)
        {
            int[] position = { request.Int("pos_lon", 0), request.Int("pos_lat", 0) };
            City city = m_data.City;
            string text;
            if (m_data.Covers(position))
            {
                Place district = m_data.Places.Where(p => p.Kind == "district")
                    .OrderBy(p => CityData.Meters(position, p.Pt)).FirstOrDefault();
                text = string.Format("{{\"message\":0,\"admin_code\":\"{0}\",\"province\":\"{1}\",\"city\":\"{2}\",\"dist\":\"{3}\"}}",
                    city.Code, city.Province, city.Name, district == null ? "" : district.Name);
            }
            else
            {
                text = "{\"message\":1,\"admin_code\":\"\",\"province\":\"\",\"city\":\"\",\"dist\":\"\"}";
            }
            return Reply.Gzip(Server.GBK.GetBytes(text));
        }

        #endregion
    }
}
