/*
 * Runs location protocols that no component wraps against one in-process LbsServer, and checks
 * what comes back: around-search paging, the bus line by number, and the result codes for nothing
 * found. The fixture starts the server once for the class and stops it afterwards. Each test reads
 * the fixture's port and the server's CityData, so expected values come from the same data the
 * server answers from. Call turns each callback-based AsyncRequest into a blocking call that fails
 * after 15 seconds. Classes in the same xUnit collection are not run in parallel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Elnodor.LBS;
using Elnodor.WindowsPhone.Net;
using LbsServer;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The location library's protocols where no component takes the path (around search's
    /// paging, the bus line by number, the result codes for nothing found), against LbsServer started in-process on a free
    /// port; the other protocols' jobs are tested through their components (MapComponentTests,
    /// LocalComponentTests).
    /// </summary>
    [Collection("BusProtocols")]
    public class LbsProtocolTests : IClassFixture<LbsProtocolTests.ServerFixture>
    {
        /// <summary>
        /// One server per test class: xUnit builds the fixture before the class's first test and
        /// disposes it after its last.
        /// </summary>
        public sealed class ServerFixture : IDisposable
        {
            public readonly Server Server = new Server();
            public readonly ushort Port;

            public ServerFixture()
            {
                // Start(0) returns the port the server actually listens on, and the tests connect
                // to that port.
                Port = (ushort)Server.Start(0);
            }

            public void Dispose()
            {
                // Stops the listener, so a later class gets a fresh server and port.
                Server.Stop();
            }
        }

        private const string HOST = "127.0.0.1";
        /// <summary>
        /// The city code sent in every city-scoped request.
        /// </summary>
        private const string CITY = "110000";
        private readonly ushort m_port;
        private readonly CityData m_data;

        public LbsProtocolTests(ServerFixture fixture)
        {
            m_port = fixture.Port;
            m_data = fixture.Server.Data;
        }

        /// <summary>
        /// Sends one request and waits for its callback.
        /// </summary>
        internal static TResult Call<TArgs, TResult>(Action<NetProtocolCallback<TArgs, TResult>> request)
        {
            // TrySetResult instead of SetResult, so a second callback for the same request does
            // not throw.
            var done = new TaskCompletionSource<TResult>();
            request((args, result) => done.TrySetResult(result));
            // Wait returns false on timeout, which fails the test with "no callback" instead of
            // hanging it.
            Assert.True(done.Task.Wait(15000), "no callback");
            return done.Task.Result;
        }

        private POIProtocol.Result SearchPoi(SearchPoiCondition condition)
        {
            // A new protocol object is made for each request.
            return Call<SearchPoiCondition, POIProtocol.Result>(cb => new POIProtocol(HOST, m_port).AsyncRequest(condition, cb));
        }

        #region POI search

        [Fact]
        public void AroundSearchPagesThePoisWithinTheRadiusNearestFirst()
        {
            int[] centre = m_data.City.Pt;
            // Pages 1 and 2, three POIs each, within 800 around the city's point.
            POICollection first = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, centre[0], centre[1], 800, 1, 3)).Content;
            POICollection second = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, centre[0], centre[1], 800, 2, 3)).Content;

            // TotalCount is the full number of matches, counted here with CityData.Meters, not the
            // length of the page.
            Assert.Equal(m_data.Pois.Count(p => CityData.Meters(centre, p.Pt) <= 800), first.TotalCount);
            Assert.Equal(first.TotalCount, second.TotalCount);
            // A full first page, so at least three POIs lie within the radius.
            Assert.Equal(3, first.SearchPoies.Length);
            POI[] both = first.SearchPoies.Concat(second.SearchPoies).ToArray();
            // No POI appears on both pages.
            Assert.Equal(both.Length, both.Select(p => p.ID).Distinct().Count());
            // Distances never decrease across the joined pages, so page 2 continues where page 1
            // ended.
            Assert.Equal(both.Select(p => p.PoiDistance).OrderBy(d => d), both.Select(p => p.PoiDistance));
            Assert.InRange(both.Last().PoiDistance, 1, 800);
        }

        #endregion

        #region Bus line by number

        [Fact]
        public void BusLineByNumberGivesTheLineOfThatNumberWithItsStationCount()
        {
            var found = Call<BusLineByNumberProtocol.Args, BusLineByNumberProtocol.Result>(cb => new BusLineByNumberProtocol(HOST, m_port).AsyncRequest(
                new BusLineByNumberProtocol.Args { CityCode = CITY, LineName = "1", PageStart = 1, PageCount = 10 }, cb));

            // Single requires exactly one line in the page.
            BusLineInfo line = found.Content.Single();
            // Comparing arrays reports name, station count and total together. StationCount is
            // cast to int because boxed values of different types are not equal.
            Assert.Equal(new object[] { "1路", m_data.Lines.Single(l => l.Name == "1路").Stations.Length, 1 },
                new object[] { line.Name, (int)line.StationCount, found.Content.TotalCount });
        }

        #endregion

        #region No result

        [Fact]
        public void ServerResultCodesForNothingFoundGiveNoContent()
        {
            // POI message 1 (no such name in the city); walk-or-bus result code 1 (no line reaches
            // a point 60 km away); no bus line of the name or the number.
            var poi = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, CITY, "不存在", 1, 32));
            // A point taken from the data, so the start lies inside the city.
            int[] start = m_data.Pois.First(p => p.Name == "长河饭庄").Pt;
            var busArgs = new WalkOrBusRouteProtocol.Args
            {
                StartLong = start[0], StartLat = start[1], EndLong = m_data.City.Pt[0] + 6000000, EndLat = m_data.City.Pt[1], Walk = false,
                BusRouteType = BusRouteType.最佳路线
            };
            var bus = Call<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result>(cb => new WalkOrBusRouteProtocol(HOST, m_port).AsyncRequest(busArgs, cb));
            var line = Call<BusLineByFuzzyNameProtocol.Args, BusLineByFuzzyNameProtocol.Result>(cb => new BusLineByFuzzyNameProtocol(HOST, m_port).AsyncRequest(
                new BusLineByFuzzyNameProtocol.Args { CityCode = CITY, LineName = "99路", PageStart = 1, PageCount = 10 }, cb));
            var number = Call<BusLineByNumberProtocol.Args, BusLineByNumberProtocol.Result>(cb => new BusLineByNumberProtocol(HOST, m_port).AsyncRequest(
                new BusLineByNumberProtocol.Args { CityCode = CITY, LineName = "99", PageStart = 1, PageCount = 10 }, cb));

            // For the fuzzy-name query only Content is checked, not its ResultType.
            Assert.Equal(ProtocolResultType.NoResult, poi.ResultType);
            Assert.Null(poi.Content);
            Assert.Equal(ProtocolResultType.NoResult, bus.ResultType);
            Assert.Null(bus.Content);
            Assert.Null(line.Content);
            Assert.Equal(ProtocolResultType.NoResult, number.ResultType);
            Assert.Null(number.Content);
        }

        #endregion
    }
}
