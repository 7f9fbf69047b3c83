using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using Elnodor.LBS.Version;
using Elnodor.LBS.View;
using Elnodor.LBS.View.IO;
using Elnodor.WindowsPhone;
using LbsServer;
using Microsoft.Xna.Framework;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The map view's data: the version check that unlocks it, blocks from LbsServer through
    /// ViewDataAccessor, and the file cache they are kept in.
    /// </summary>
    public class MapDataTests
    {
        private const string HOST = "127.0.0.1";

        /// <summary>
        /// The blocks of the level the road is tiled at, in the accessor's order.
        /// </summary>
        private static List<BlockId> BlocksAlong(Feature road, int level)
        {
            return Enumerable.Range(0, road.Count)
                .Select(i => LevelHelper.CalculateBlockId(road.Pts[2 * i], road.Pts[2 * i + 1], TeleRule.Levels[level], level))
                .Distinct().OrderBy(id => id).ToList();
        }

        /// <summary>
        /// Each of the road's points in the block is one of the block's points of that layer type.
        /// </summary>
        private static void AssertRoadDrawn(ViewData view, Feature road, TeleLayerType type)
        {
            WideRoadDataBase data = view.Layers.SelectMany(layer => layer.Value.Values).OfType<WideRoadDataBase>().Single(d => d.LayerType == type);
            LevelInfo info = TeleRule.Levels[view.Level];
            int inside = 0;
            for (int i = 0; i < road.Count; i++)
            {
                float x = 0, y = 0;
                if (!LevelHelper.GeoCoordinateToRegularCoordinate(road.Pts[2 * i], road.Pts[2 * i + 1], ref x, ref y, info, view.Level).Equals(view.BlockId))
                {
                    continue;
                }
                inside++;
                Vector3 expected = new Vector3(x, y * 0.8673014681739293f, 0);
                Assert.Contains(data.Points, p => Vector3.Distance(p.Position, expected) < 1);
            }
            Assert.True(inside > 0);
        }

        [Fact]
        public void FirstStartVersionCheckUnlocksServerBlocksWhichTheCacheThenServes()
        {
            var server = new Server();
            ushort port = (ushort)server.Start(0);
            Feature highway = server.Data.Roads.First(r => r.Kind == "highway");
            List<BlockId> blocks = BlocksAlong(highway, 1);
            // A first start: no view version kept, no cached blocks.
            IsolatedStorageSettings.ApplicationSettings.Remove("ViewVersion");
            if (IsolatedStorageFile.GetUserStoreForApplication().DirectoryExists("View" + server.Data.Version))
            {
                server.Data.Version.DeleteOldVersion();
            }
            var cache = new ViewFileCache();
            var accessor = new ViewDataAccessor(new ViewProtocol(HOST, port), cache);
            List<ViewData> views;
            List<BlockId> missing;

            // As MapPanel: a new view version gets its cache folder and unlocks the accessor.
            var checker = new VersionChecker(HOST, port, new CheckParams(5, "1.0", "YOUR_APP_KEY", 10));
            int newVersion = 0;
            checker.NewViewIsAvailable += (o, e) =>
            {
                newVersion = e.ViewVersion;
                e.ViewVersion.CreateNewVersion();
                accessor.AsyncSetDataAvailable();
            };
            var checkEnd = new ManualResetEventSlim();
            checker.CheckEnd += (o, e) => checkEnd.Set();
            checker.CheckVersion();
            Assert.True(checkEnd.Wait(15000));
            Assert.Equal(server.Data.Version, newVersion);

            DateTime deadline = DateTime.Now.AddSeconds(20);
            do
            {
                accessor.SyncAsk(blocks, out views, out missing);
                Thread.Sleep(50);
            } while ((missing.Count != 0 || accessor.BackgroundProcessRunning) && DateTime.Now < deadline);
            Assert.Empty(missing);
            foreach (ViewData view in views)
            {
                AssertRoadDrawn(view, highway, TeleLayerType.高速道路);
            }

            // The blocks were written to the file cache as they came; it serves them without the
            // server.
            server.Stop();
            foreach (BlockId block in blocks)
            {
                Stream stream = cache.Find(block);
                Assert.NotNull(stream);
                AssertRoadDrawn(new TeleViewConverter().Convert(stream, block), highway, TeleLayerType.高速道路);
            }
        }

        [Fact]
        public void ColourSchemesColourEveryLayerTheDrawersDrawAtEveryScale()
        {
            var areas = new[] { TeleLayerType.海域, TeleLayerType.省级行政面, TeleLayerType.岛, TeleLayerType.绿地公园, TeleLayerType.水系 };
            foreach (ColorSchemes schemes in new[] { ColorSchemes.DaySchemes, ColorSchemes.NightSchemes })
            {
                int[] scales = schemes.GetLineScheme(TeleLayerType.高速道路).Keys.ToArray();
                foreach (TeleLayerType type in ViewExtension.GetAllTeleLayerTypes().Where(t => t != TeleLayerType.标记 && t != TeleLayerType.轻轨４))
                {
                    if (areas.Contains(type))
                    {
                        Assert.Equal(type, schemes.GetAreaScheme(type).TeleLayerType);
                    }
                    else
                    {
                        Assert.Equal(scales, schemes.GetLineScheme(type).Keys.ToArray());
                    }
                }
                // Every scale the map zooms to has its line schemes.
                Assert.Equal(scales.Max(), schemes.GetDesScale(TeleRule.Levels[TeleRule.Levels.Length - 1].MaxMapScale));
            }
        }

        [Fact]
        public void ConverterRejectsABlockWithoutItsMagicByte()
        {
            // One block whose header starts with 0x31 instead of the view data's 0x30.
            var reply = new MemoryStream(new byte[] { 1, 0x31, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 2, 0, 0, 0, 0, 0 });
            Exception e = Assert.ThrowsAny<Exception>(() => new TeleViewConverter().Convert(reply, (id, bytes, start, length) => { }));
            Assert.Equal("这不是View数据", e.Message);
        }
    }
}
