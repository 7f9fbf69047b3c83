// Stand-in for the server's binary reply writer, for this project's LbsServer: little-endian values,
// GBK strings with their length, points and point steps as BusReader and RouteReader read them.
using System;
using System.Collections.Generic;
using System.IO;

namespace LbsServer
{
    public static class Layout
    {
        /// <summary>
        /// Writes each value by its type (byte, sbyte, short, ushort, int, uint, byte[]).
        /// </summary>
        public static BinaryWriter Put(this BinaryWriter writer, params object[] values)
        {
            foreach (object value in values)
            {
                switch (value)
                {
                    case byte v: writer.Write(v); break;
                    case sbyte v: writer.Write(v); break;
                    case short v: writer.Write(v); break;
                    case ushort v: writer.Write(v); break;
                    case int v: writer.Write(v); break;
                    case uint v: writer.Write(v); break;
                    case byte[] v: writer.Write(v); break;
                    default: throw new ArgumentException(value.GetType().Name);
                }
            }
            return writer;
        }

        /// <summary>
        /// GBK text after its byte length, the length in one byte or (wide) two.
        /// </summary>
        public static BinaryWriter Gbk(this BinaryWriter writer, string text, bool wide)
        {
            byte[] bytes = Server.GBK.GetBytes(text);
            return writer.Put(wide ? (object)(short)bytes.Length : (byte)bytes.Length, bytes);
        }

        public static BinaryWriter Point(this BinaryWriter writer, int[] point)
        {
            return writer.Put(point[0], point[1]);
        }

        /// <summary>
        /// The count (two bytes, or four when wide), then the steps from each point to the next as
        /// int16 pairs in units of 32, each small enough for an int16, rounded against the points
        /// themselves so the error doesn't add up.
        /// </summary>
        public static BinaryWriter Steps(this BinaryWriter writer, List<int[]> points, bool wide)
        {
            var steps = new List<short>();
            long x = points[0][0], y = points[0][1];
            for (int i = 1; i < points.Count; i++)
            {
                long dx, dy;
                while ((dx = (long)Math.Round((points[i][0] - x) / 32.0)) != 0 | (dy = (long)Math.Round((points[i][1] - y) / 32.0)) != 0)
                {
                    long n = Math.Max(Math.Abs(dx), Math.Abs(dy)) / short.MaxValue + 1;
                    steps.Add((short)(dx / n));
                    steps.Add((short)(dy / n));
                    x += dx / n * 32;
                    y += dy / n * 32;
                }
            }
            writer.Put(wide ? (object)(steps.Count / 2) : (short)(steps.Count / 2));
            steps.ForEach(writer.Write);
            return writer;
        }

        /// <summary>
        /// What was written, gzip-compressed.
        /// </summary>
        public static Reply Gzip(this BinaryWriter writer)
        {
            return Reply.Gzip(((MemoryStream)writer.BaseStream).ToArray());
        }
    }
}
