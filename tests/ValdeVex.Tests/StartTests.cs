/*
 * Checks the app's first and second start against LbsServer and counts road-coloured pixels in a
 * screenshot PhoneHost saved. The test runs PhoneHost twice inside one WithStore call, so the
 * second run sees the store the first left behind after the terms were accepted. RoadPixels
 * collects the line colours of three road layer types from a colour scheme. It counts the pixels
 * from ReadPng that match them exactly. ReadPng walks the PNG chunks, inflates the joined IDAT
 * data and undoes each row's filter.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Elnodor.LBS.View;
using LbsServer;
using Microsoft.Xna.Framework;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The app's start as PhoneHost runs it, its HTTP proxy pointed at LbsServer (in-process, on a
    /// free port) and its own isolated store, under Xvfb where there is no display.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartAcceptsTermsAndDrawsServerRoadsSecondStartSkipsTerms()
        {
            // Both runs share one store folder; the second start skips the terms only because the
            // first accepted them there.
            PhoneRun.WithStore(new Server(), (folder, port) =>
            {
                string shot = Path.Combine(folder, "map.png");
                string first = PhoneRun.Run(folder, port, "wait 500", "tree", "tap-element 接受", "wait 4000", "tree", "screenshot " + shot);
                // Split leaves the text before the first tree at index 0, so trees[1] is the tree
                // before accepting and trees[2] the tree after.
                string[] trees = first.Split("> tree");
                Assert.Contains("Popup #AcceptPopup (open)", trees[1]);
                Assert.Contains("ApplicationBar (hidden)", trees[1]);
                Assert.Contains("Popup #AcceptPopup (closed)", trees[2]);
                Assert.Contains("ApplicationBar [搜索]", trees[2]);

                // The roads of LbsServer's data in draw_day.ini's colours.
                Assert.True(RoadPixels(shot, ColorSchemes.DaySchemes) > 300, "no roads drawn");

                string second = PhoneRun.Run(folder, port, "wait 1000", "tree");
                Assert.Contains("Popup #AcceptPopup (closed)", second);
                Assert.Contains("ApplicationBar [搜索]", second);
            });
        }

        /// <summary>
        /// How many pixels of the screenshot have a colour of the schemes' roads (highway, main
        /// roads, streets).
        /// </summary>
        internal static int RoadPixels(string path, ColorSchemes schemes)
        {
            // A road type may have several line scheme entries, and all their colours count; a
            // pixel matches only on equal Color, alpha included.
            var roadColours = new[] { TeleLayerType.高速道路, TeleLayerType.城市主干道, TeleLayerType.一般道路 }
                .SelectMany(type => schemes.GetLineScheme(type).Values).Select(item => item.LineColor).ToList();
            return ReadPng(path).Count(pixel => roadColours.Contains(pixel));
        }

        /// <summary>
        /// The pixels of a PNG as PhoneHost writes it (8-bit RGBA, not interlaced).
        /// </summary>
        internal static List<Color> ReadPng(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            int width = 0, height = 0;
            var data = new MemoryStream();
            // Chunks start after the 8-byte PNG signature; each is a 4-byte length, a 4-byte type,
            // the data and a 4-byte CRC, hence the step of 12 plus length.
            for (int at = 8; at < file.Length; at += 12 + BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(at)))
            {
                int length = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(at));
                string type = Encoding.ASCII.GetString(file, at + 4, 4);
                if (type == "IHDR")
                {
                    width = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(at + 8));
                    height = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(at + 12));
                }
                else if (type == "IDAT")
                {
                    // The IDAT chunks together form one zlib stream, so their data are appended
                    // before inflating.
                    data.Write(file, at + 8, length);
                }
            }
            data.Position = 0;
            var raw = new MemoryStream();
            using (var inflater = new ZLibStream(data, CompressionMode.Decompress))
            {
                inflater.CopyTo(raw);
            }
            byte[] rows = raw.ToArray();
            // Each pixel takes four bytes (8-bit RGBA), and each inflated row starts with one
            // filter byte, so rows step by stride + 1.
            int stride = width * 4;
            var pixels = new byte[height * stride];
            for (int y = 0; y < height; y++)
            {
                byte filter = rows[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    // a, b and c are the already rebuilt bytes to the left, above and upper left,
                    // zero past the image's edges.
                    int a = x >= 4 ? pixels[y * stride + x - 4] : 0;
                    int b = y > 0 ? pixels[(y - 1) * stride + x] : 0;
                    int c = x >= 4 && y > 0 ? pixels[(y - 1) * stride + x - 4] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    // Filter 4 is Paeth, preferring a, then b, then c on ties; for example a=10,
                    // b=20, c=5 gives p=25, pa=15, pb=5, pc=20, so b. Filter 0 and unknown values
                    // add nothing.
                    int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2
                        : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    // The byte cast wraps the sum modulo 256, as PNG filtering expects.
                    pixels[y * stride + x] = (byte)(rows[y * (stride + 1) + 1 + x] + predictor);
                }
            }
            return Enumerable.Range(0, width * height)
                .Select(i => new Color(pixels[i * 4], pixels[i * 4 + 1], pixels[i * 4 + 2], pixels[i * 4 + 3])).ToList();
        }
    }
}
