// Stand-in for the server's map block service, for this project's LbsServer: encodes the blocks the
// map view asks for (GetTeleMapDataUnite.cgi) from the data set, in the layout TeleViewConverter
// reads: big-endian fields, lengths and offsets in 2-byte words, coordinates one byte per axis
// inside the block.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LbsServer
{
    /// <summary>
    /// The map blocks: areas, roads, subway lines, labelled places and POIs that fall in each block.
    /// </summary>
    public sealed class MapService
    {
        #region The block grid (the view's TeleRule)

        /// <summary>
        /// A block of level L is 36000 * 4^L by 24000 * 4^L units; inside it x and y run 0 to 255.
        /// </summary>
        private const int LONG_BLOCK_WIDTH = 36000;
        private const int LAT_BLOCK_WIDTH = 24000;
        private const double REGULAR_MAX = 255;

        #endregion

        #region Codes of the block format

        private const byte VIEW_DATA = 0x30;
        private const byte POLYGON = 1;
        private const byte LINE = 11;
        private const byte MARK = 33;
        private const byte AREA_LAYER = 0, ROAD_LAYER = 1, MARK_LAYER = 2;
        private const byte SHOWN_AT_ALL_SCALES = 0xE0;

        /// <summary>
        /// Layer types by the data's kinds (TeleLayerType values).
        /// </summary>
        private static readonly Dictionary<string, byte> s_layerTypes = new Dictionary<string, byte>
        {
            { "water", 7 }, { "green", 6 },
            { "highway", 59 }, { "main", 55 }, { "street", 53 }, { "subway", 70 },
        };

        /// <summary>
        /// Mark keys by place kind: a district is a text of type 区县 with no icon, a landmark the
        /// default POI icon with its name.
        /// </summary>
        private static readonly Dictionary<string, ushort> s_markKeys = new Dictionary<string, ushort>
        {
            { "district", 49030 }, { "landmark", 0xBF80 },
        };

        #endregion

        private readonly CityData m_data;

        public MapService(CityData data)
        {
            m_data = data;
        }

        /// <summary>
        /// blk=type.level.x.y,...: every block asked for, in order, gzip-compressed.
        /// </summary>
        public Reply TeleMapDataUnite(Request request)
        {
            string[] ids = (request["blk"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var bodies = new List<byte[]>();
            var output = new MemoryStream();
            output.WriteByte((byte)ids.Length);
            foreach (string id in ids)
            {
                string[] parts = id.Split('.');
                int level = int.Parse(parts[1]), x = int.Parse(parts[2]), y = int.Parse(parts[3]);
                byte[] body = EncodeBlock(level, x, y);
                output.WriteByte(VIEW_DATA);
                output.WriteByte((byte)(sbyte)level);
                Write(output, 4, x);
                Write(output, 4, y);
                Write(output, 2, body.Length / 2);
                output.WriteByte(0);
                bodies.Add(body);
            }
            foreach (byte[] body in bodies)
            {
                output.Write(body, 0, body.Length);
            }
            return Reply.Gzip(output.ToArray());
        }

        #region Block

        /// <summary>
        /// One block body: the layer table, the label text, then per layer number its types.
        /// </summary>
        private byte[] EncodeBlock(int level, int blockX, int blockY)
        {
            var block = new Block(level, blockX, blockY);
            var areas = new Dictionary<byte, List<byte[]>>();
            var roads = new Dictionary<byte, List<byte[]>>();
            var marks = new List<byte[]>();
            foreach (Feature area in m_data.Areas)
            {
                Add(areas, s_layerTypes[area.Kind], block.Polygon(area.Pts));
            }
            foreach (Feature road in m_data.Roads)
            {
                foreach (byte[] piece in block.Polyline(road.Pts))
                {
                    Add(roads, s_layerTypes[road.Kind], piece);
                }
            }
            foreach (Line line in m_data.Lines)
            {
                if (line.Mode != 1)
                {
                    continue;
                }
                foreach (byte[] piece in block.Polyline(m_data.Points(line).SelectMany(p => p).ToArray()))
                {
                    Add(roads, s_layerTypes["subway"], piece);
                }
            }
            var words = new StringBuilder();
            foreach (Place place in m_data.Places)
            {
                ushort key;
                byte[] at = block.Point(place.Pt);
                if (at == null || !s_markKeys.TryGetValue(place.Kind, out key))
                {
                    continue;
                }
                AddMark(marks, words, at, place.Kind == "district" ? (byte)0 : SHOWN_AT_ALL_SCALES, key, place.Name);
            }
            // The POIs: the icon of their type with their name, as a map labels its places.
            foreach (Poi poi in m_data.Pois)
            {
                byte[] at = block.Point(poi.Pt);
                if (at != null)
                {
                    AddMark(marks, words, at, SHOWN_AT_ALL_SCALES, (ushort)poi.Type, poi.Name);
                }
            }

            var layers = new List<KeyValuePair<byte, byte[]>>();
            if (areas.Count != 0)
            {
                layers.Add(new KeyValuePair<byte, byte[]>(AREA_LAYER, Section(areas, false)));
            }
            if (roads.Count != 0)
            {
                layers.Add(new KeyValuePair<byte, byte[]>(ROAD_LAYER, Section(roads, true)));
            }
            if (marks.Count != 0)
            {
                layers.Add(new KeyValuePair<byte, byte[]>(MARK_LAYER, Section(new Dictionary<byte, List<byte[]>> { { 200, marks } }, false)));
            }

            var body = new MemoryStream();
            body.WriteByte((byte)layers.Count);
            int offset = 0;
            foreach (var layer in layers)
            {
                Write(body, 2, offset / 2);
                Write(body, 2, layer.Value.Length / 2);
                body.WriteByte(layer.Key);
                offset += layer.Value.Length;
            }
            if (layers.Count % 2 == 0)
            {
                body.WriteByte(0);
            }
            byte[] text = Server.GBK.GetBytes(words.ToString() + (Server.GBK.GetByteCount(words.ToString()) % 2 != 0 ? " " : ""));
            Write(body, 2, text.Length / 2);
            body.Write(text, 0, text.Length);
            foreach (var layer in layers)
            {
                body.Write(layer.Value, 0, layer.Value.Length);
            }
            return body.ToArray();
        }

        /// <summary>
        /// One layer number: its type table, then each type's geometry type (lines only) and
        /// shapes, padded to whole words.
        /// </summary>
        private static byte[] Section(Dictionary<byte, List<byte[]>> types, bool lines)
        {
            var data = new List<byte[]>();
            foreach (var type in types)
            {
                var shapes = new MemoryStream();
                if (lines)
                {
                    shapes.WriteByte(LINE);
                }
                foreach (byte[] shape in type.Value)
                {
                    shapes.Write(shape, 0, shape.Length);
                }
                if (shapes.Length % 2 != 0)
                {
                    shapes.WriteByte(0);
                }
                data.Add(shapes.ToArray());
            }
            var section = new MemoryStream();
            section.WriteByte((byte)types.Count);
            // Type offsets count from the word after the table.
            int offset = 2, i = 0;
            foreach (var type in types)
            {
                section.WriteByte(type.Key);
                Write(section, 2, offset / 2);
                Write(section, 2, type.Value.Count);
                offset += data[i++].Length;
            }
            if (types.Count % 2 == 0)
            {
                section.WriteByte(0);
            }
            Write(section, 2, offset / 2);
            foreach (byte[] shapes in data)
            {
                section.Write(shapes, 0, shapes.Length);
            }
            return section.ToArray();
        }

        private static void Add(Dictionary<byte, List<byte[]>> types, byte type, byte[] shape)
        {
            if (shape == null)
            {
                return;
            }
            List<byte[]> shapes;
            if (!types.TryGetValue(type, out shapes))
            {
                types.Add(type, shapes = new List<byte[]>());
            }
            shapes.Add(shape);
        }

        private static void Write(Stream stream, int size, long value)
        {
            for (int shift = (size - 1) * 8; shift >= 0; shift -= 8)
            {
                stream.WriteByte((byte)(value >> shift));
            }
        }

        /// <summary>
        /// One mark: its place in the block, icon scales, type key and label (a label starts at an
        /// even character index, its offset being stored in halves; two bytes a character, so
        /// ASCII goes full width).
        /// </summary>
        private static void AddMark(List<byte[]> marks, StringBuilder words, byte[] at, byte iconScale, ushort key, string name)
        {
            var mark = new MemoryStream();
            mark.WriteByte(MARK);
            mark.Write(at, 0, 2);
            mark.WriteByte(iconScale);
            Write(mark, 2, key);
            mark.WriteByte(SHOWN_AT_ALL_SCALES);
            mark.WriteByte(1);
            Write(mark, 2, words.Length / 2);
            mark.WriteByte((byte)name.Length);
            mark.WriteByte(0);
            marks.Add(mark.ToArray());
            foreach (char c in name)
            {
                words.Append(c > ' ' && c < 0x7F ? (char)(c + 0xFEE0) : c);
            }
            if (words.Length % 2 != 0)
            {
                words.Append('\u3000');
            }
        }

        #endregion

        /// <summary>
        /// A block's frame: data points to its 0-255 coordinates, clipped to it.
        /// </summary>
        private sealed class Block
        {
            private readonly double m_lbLong, m_lbLat, m_longUnit, m_latUnit;

            public Block(int level, int x, int y)
            {
                long longWidth = (long)LONG_BLOCK_WIDTH << (2 * level), latWidth = (long)LAT_BLOCK_WIDTH << (2 * level);
                m_lbLong = x * (double)longWidth;
                m_lbLat = y * (double)latWidth;
                m_longUnit = longWidth / REGULAR_MAX;
                m_latUnit = latWidth / REGULAR_MAX;
            }

            private double[] Regular(int[] pts, int i)
            {
                return new[] { (pts[i] - m_lbLong) / m_longUnit, (pts[i + 1] - m_lbLat) / m_latUnit };
            }

            /// <summary>
            /// The point's two coordinate bytes, or null outside the block.
            /// </summary>
            public byte[] Point(int[] pt)
            {
                double[] p = Regular(pt, 0);
                return Inside(p) ? Bytes(new List<double[]> { p })[0] : null;
            }

            /// <summary>
            /// The pieces of the line inside the block: count, flags 0, then the points.
            /// </summary>
            public List<byte[]> Polyline(int[] pts)
            {
                var pieces = new List<byte[]>();
                var piece = new List<double[]>();
                for (int i = 0; i + 3 < pts.Length; i += 2)
                {
                    double[] a = Regular(pts, i), b = Regular(pts, i + 2);
                    double t0, t1;
                    if (!Clip(a, b, out t0, out t1))
                    {
                        continue;
                    }
                    if (t0 > 0)
                    {
                        AddPiece(pieces, piece);
                        piece = new List<double[]>();
                    }
                    if (piece.Count == 0)
                    {
                        piece.Add(Lerp(a, b, t0));
                    }
                    piece.Add(Lerp(a, b, t1));
                    if (t1 < 1)
                    {
                        AddPiece(pieces, piece);
                        piece = new List<double[]>();
                    }
                }
                AddPiece(pieces, piece);
                return pieces;
            }

            private static void AddPiece(List<byte[]> pieces, List<double[]> piece)
            {
                List<byte[]> points = Bytes(piece);
                if (points.Count < 2)
                {
                    return;
                }
                var shape = new MemoryStream();
                shape.WriteByte((byte)points.Count);
                shape.WriteByte(0);
                foreach (byte[] point in points)
                {
                    shape.Write(point, 0, 2);
                }
                pieces.Add(shape.ToArray());
            }

            /// <summary>
            /// The ring clipped to the block: type, count, the points and the first again; null
            /// when less than a triangle is left.
            /// </summary>
            public byte[] Polygon(int[] pts)
            {
                var ring = new List<double[]>();
                for (int i = 0; i + 1 < pts.Length; i += 2)
                {
                    ring.Add(Regular(pts, i));
                }
                for (int edge = 0; edge < 4 && ring.Count != 0; edge++)
                {
                    var clipped = new List<double[]>();
                    for (int i = 0; i < ring.Count; i++)
                    {
                        double[] a = ring[i], b = ring[(i + 1) % ring.Count];
                        bool inA = Side(a, edge) >= 0, inB = Side(b, edge) >= 0;
                        if (inA)
                        {
                            clipped.Add(a);
                        }
                        if (inA != inB)
                        {
                            clipped.Add(Lerp(a, b, Side(a, edge) / (Side(a, edge) - Side(b, edge))));
                        }
                    }
                    ring = clipped;
                }
                List<byte[]> points = Bytes(ring);
                if (points.Count > 1 && points[0][0] == points[points.Count - 1][0] && points[0][1] == points[points.Count - 1][1])
                {
                    points.RemoveAt(points.Count - 1);
                }
                if (points.Count < 3)
                {
                    return null;
                }
                points.Add(points[0]);
                var shape = new MemoryStream();
                shape.WriteByte(POLYGON);
                shape.WriteByte((byte)points.Count);
                foreach (byte[] point in points)
                {
                    shape.Write(point, 0, 2);
                }
                return shape.ToArray();
            }

            /// <summary>
            /// Distance inside the block's edge: 0 left, 1 right, 2 bottom, 3 top.
            /// </summary>
            private static double Side(double[] p, int edge)
            {
                switch (edge)
                {
                    case 0: return p[0];
                    case 1: return REGULAR_MAX - p[0];
                    case 2: return p[1];
                    default: return REGULAR_MAX - p[1];
                }
            }

            private static bool Inside(double[] p)
            {
                return p[0] >= 0 && p[0] <= REGULAR_MAX && p[1] >= 0 && p[1] <= REGULAR_MAX;
            }

            /// <summary>
            /// The part t0..t1 of segment a-b inside the block (Liang-Barsky).
            /// </summary>
            private static bool Clip(double[] a, double[] b, out double t0, out double t1)
            {
                t0 = 0;
                t1 = 1;
                double[] d = { b[0] - a[0], b[1] - a[1] };
                for (int edge = 0; edge < 4; edge++)
                {
                    double p = (edge % 2 == 0 ? -1 : 1) * d[edge / 2];
                    double q = edge % 2 == 0 ? a[edge / 2] : REGULAR_MAX - a[edge / 2];
                    if (p == 0)
                    {
                        if (q < 0)
                        {
                            return false;
                        }
                    }
                    else if (p < 0)
                    {
                        t0 = Math.Max(t0, q / p);
                    }
                    else
                    {
                        t1 = Math.Min(t1, q / p);
                    }
                }
                return t0 <= t1;
            }

            private static double[] Lerp(double[] a, double[] b, double t)
            {
                return new[] { a[0] + (b[0] - a[0]) * t, a[1] + (b[1] - a[1]) * t };
            }

            /// <summary>
            /// Rounded to bytes, with repeated points dropped.
            /// </summary>
            private static List<byte[]> Bytes(List<double[]> points)
            {
                var bytes = new List<byte[]>();
                foreach (double[] p in points)
                {
                    var b = new[] { (byte)Math.Round(p[0]), (byte)Math.Round(p[1]) };
                    if (bytes.Count == 0 || b[0] != bytes[bytes.Count - 1][0] || b[1] != bytes[bytes.Count - 1][1])
                    {
                        bytes.Add(b);
                    }
                }
                return bytes;
            }
        }
    }
}
