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
    /// The location library's protocols, each job through its own request and parser, against
    /// LbsServer started in-process on a free port.
    /// </summary>
    // The bus protocols share a static buffer per class: tests that use them run one at a time.
    [Collection("BusProtocols")]
    public class LbsProtocolTests : IClassFixture<LbsProtocolTests.ServerFixture>
    {
        public sealed class ServerFixture : IDisposable
        {
            public readonly Server Server = new Server(null);
            public readonly ushort Port;

            public ServerFixture()
            {
                Port = (ushort)Server.Start(0);
            }

            public void Dispose()
            {
                Server.Stop();
            }
        }

        private const string HOST = "127.0.0.1";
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
        private static TResult Call<TArgs, TResult>(Action<NetProtocolCallback<TArgs, TResult>> request)
        {
            var done = new TaskCompletionSource<TResult>();
            request((args, result) => done.TrySetResult(result));
            Assert.True(done.Task.Wait(15000), "no callback");
            return done.Task.Result;
        }

        private POIProtocol.Result SearchPoi(SearchPoiCondition condition)
        {
            return Call<SearchPoiCondition, POIProtocol.Result>(cb => new POIProtocol(HOST, m_port).AsyncRequest(condition, cb));
        }

        private int[] PoiAt(string name)
        {
            return m_data.Pois.First(p => p.Name == name).Pt;
        }

        private WalkOrBusRouteProtocol.Result WalkOrBus(int[] start, int[] end, bool walk)
        {
            var args = new WalkOrBusRouteProtocol.Args
            {
                StartLong = start[0], StartLat = start[1], EndLong = end[0], EndLat = end[1], Walk = walk,
                BusRouteType = BusRouteType.最佳路线
            };
            return Call<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result>(cb => new WalkOrBusRouteProtocol(HOST, m_port).AsyncRequest(args, cb));
        }

        #region POI search

        [Fact]
        public void NameSearchFindsTheCitysPoisWhoseNameHoldsIt()
        {
            var result = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, CITY, "银行", 1, 32));

            Assert.Equal(ProtocolResultType.Success, result.ResultType);
            Assert.Equal(2, result.Content.TotalCount);
            POI bank = result.Content.SearchPoies.Single(p => p.PoiName == "长河银行长河支行");
            Poi data = m_data.Pois.Single(p => p.Name == bank.PoiName);
            Assert.Equal(new[] { data.Pt[0], data.Pt[1], data.Type }, new[] { bank.PoiLong, bank.PoiLat, int.Parse(bank.PoiType) });
            Assert.Equal("长河路20号", bank.PoiAddress);
            Assert.Equal("024-23456787", bank.PoiTeleNumber);
        }

        [Fact]
        public void AroundSearchPagesThePoisWithinTheRadiusNearestFirst()
        {
            int[] centre = m_data.City.Pt;
            POICollection first = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, centre[0], centre[1], 800, 1, 3)).Content;
            POICollection second = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, centre[0], centre[1], 800, 2, 3)).Content;

            Assert.Equal(m_data.Pois.Count(p => CityData.Meters(centre, p.Pt) <= 800), first.TotalCount);
            Assert.Equal(first.TotalCount, second.TotalCount);
            Assert.Equal(3, first.SearchPoies.Length);
            POI[] both = first.SearchPoies.Concat(second.SearchPoies).ToArray();
            Assert.Equal(both.Length, both.Select(p => p.ID).Distinct().Count());
            Assert.Equal(both.Select(p => p.PoiDistance).OrderBy(d => d), both.Select(p => p.PoiDistance));
            Assert.InRange(both.Last().PoiDistance, 1, 800);
        }

        #endregion

        #region Walk and bus routes

        [Fact]
        public void WalkRouteLeadsAlongTheRoadsFromStartToTheDestination()
        {
            var result = WalkOrBus(PoiAt("长河饭庄"), PoiAt("第一医院"), true);

            Assert.Equal(ProtocolResultType.Success, result.ResultType);
            Assert.Equal("第一医院", result.Content.DestinationName);
            WalkOrBusRoute route = result.Content.Routes.Single();
            Assert.Equal(new[] { "石桥路", "长河路", "云锦路" }, route.Links.Select(l => l.LinkName));
            Assert.All(route.Links, l => Assert.Equal(LinkType.W, l.LinkType));
            Assert.Equal(route.Links.Sum(l => (long)l.LinkLength), route.RouteWalkLength);
            Assert.Equal(new Microsoft.Xna.Framework.Point(PoiAt("长河饭庄")[0], PoiAt("长河饭庄")[1]), route.Links[0].LinkGeom[0]);
            Assert.Contains("沿长河路向东步行", route.Links[1].LinkInfo);
        }

        [Fact]
        public void BusRouteRidesALinePassingNearBothPointsWithWalksAtBothEnds()
        {
            var result = WalkOrBus(PoiAt("长河饭庄"), PoiAt("第一医院"), false);

            WalkOrBusRoute route = result.Content.Routes.First();
            Assert.Equal("1路", route.RouteHeader);
            Assert.Equal(new[] { LinkType.W, LinkType.B, LinkType.W }, route.Links.Select(l => l.LinkType));
            var ride = (BLink)route.Links[1];
            Assert.Equal("1路(西门-东门)", ride.LinkName);
            Assert.Equal(new[] { "石桥路口", "长河中", "百货大楼", "云锦路口" }, ride.BusStations.Select(s => s.StationName));
            Assert.Equal(ride.BusStations[0].Position, route.Links[0].LinkGeom.Last());
            Assert.Equal(ride.BusStations.Last().Position, route.Links[2].LinkGeom[0]);
            Assert.Equal(route.Links[0].LinkLength + route.Links[2].LinkLength, route.RouteWalkLength);
        }

        #endregion

        #region Bus lines and stations

        private PagedCollection<BusLineInfo> LinesByName(string name)
        {
            return Call<BusLineByFuzzyNameProtocol.Args, BusLineByFuzzyNameProtocol.Result>(cb => new BusLineByFuzzyNameProtocol(HOST, m_port).AsyncRequest(
                new BusLineByFuzzyNameProtocol.Args { CityCode = CITY, LineName = name, PageStart = 1, PageCount = 10 }, cb)).Content;
        }

        [Fact]
        public void BusLineFoundByNameIsThenReadWholeByItsId()
        {
            BusLineInfo found = LinesByName("1路").Single();
            var whole = Call<BusLineByGuidProtocol.Args, BusLineByGuidProtocol.Result>(cb => new BusLineByGuidProtocol(HOST, m_port).AsyncRequest(
                new BusLineByGuidProtocol.Args { Guid = found.Guid.ToString() }, cb)).Content;

            Line line = m_data.Lines.Single(l => l.Name == "1路");
            Assert.Equal((uint)line.Id, whole.Guid);
            Assert.Equal(line.Stations.Length, whole.StationCount);
            Assert.Equal(line.Stations.Select(id => m_data.Station(id).Name), whole.Stations.Select(s => s.Name));
            Place last = m_data.Station(line.Stations.Last());
            Assert.Equal(new Microsoft.Xna.Framework.Point(last.Pt[0], last.Pt[1]), whole.Stations.Last().Location);
            Assert.Equal(whole.Stations[0].Location, whole.Polyline[0]);
            // The shape is sent as deltas of 32 units, so its end lies within a step of the stop.
            Assert.InRange(whole.Polyline.Last().X - whole.Stations.Last().Location.X, -32, 32);
        }

        [Fact]
        public void LinesThroughAStopAndStationsByNameComeFromTheData()
        {
            var lines = Call<BusLineByStationProtocol.Args, BusLineByStationProtocol.Result>(cb => new BusLineByStationProtocol(HOST, m_port).AsyncRequest(
                new BusLineByStationProtocol.Args { CityCode = CITY, StationName = "百货大楼", PageStart = 1, PageCount = 10 }, cb)).Content;
            var stations = Call<StationByFuzzyNameProtocol.Args, StationByFuzzyNameProtocol.Result>(cb => new StationByFuzzyNameProtocol(HOST, m_port).AsyncRequest(
                new StationByFuzzyNameProtocol.Args { CityCode = CITY, StationName = "路口", PageStart = 1, PageCount = 10 }, cb)).Content;

            Assert.Equal(new[] { "1路", "2路" }, lines.Select(l => l.Name).OrderBy(n => n));
            Assert.Equal(m_data.Stations.Where(s => s.Name.Contains("路口")).Select(s => s.Name).OrderBy(n => n), stations.Select(s => s.Name).OrderBy(n => n));
            Assert.Equal(stations.Count, stations.TotalCount);
            Assert.Null(LinesByName("99路"));
        }

        #endregion

        #region Car route

        private RGRoute CarRoute(int[] start, int[] end, RGType type)
        {
            var args = new RGProtocol.Args { StartLong = start[0], StartLat = start[1], EndLong = end[0], EndLat = end[1], RgType = type };
            var result = Call<RGProtocol.Args, RGProtocol.Result<RouteData>>(cb => new RGProtocol(HOST, m_port).AsyncRequest<RouteData>(args, cb));
            Assert.Equal(ProtocolResultType.Success, result.ResultType);
            return result.Content.RGRoute;
        }

        [Fact]
        public void CarRouteJoinsThePointsAlongTheRoadsAndHonoursItsType()
        {
            Feature highway = m_data.Roads.Single(r => r.Kind == "highway");
            // Where 石桥路 and 云锦路 meet the highway: the highway joins them directly, the other
            // roads only by a detour south.
            int[] west = highway.Point(1), east = highway.Point(3);

            RGRoute recommended = CarRoute(west, east, RGType.推荐路线);
            RGRoute avoiding = CarRoute(west, east, RGType.少走高速);

            Assert.Equal(new Microsoft.Xna.Framework.Point(west[0], west[1]), recommended.Links[0].LinkGeom[0]);
            Assert.InRange(recommended.Links.Last().LinkGeom.Last().X - east[0], -32, 32);
            Assert.Equal(recommended.Links.Sum(l => (long)l.LinkLength), recommended.LinkLength);
            Assert.Contains(recommended.Links, l => l.CurrentRoadName == highway.Name);
            Assert.DoesNotContain(avoiding.Links, l => l.CurrentRoadName == highway.Name);
            Assert.True(avoiding.LinkLength > recommended.LinkLength);
        }

        #endregion

        #region Feedback

        [Fact]
        public void FeedbackSentIsGotBackAfterItsStartTime()
        {
            string uuid = Guid.NewGuid().ToString();
            var sent = Call<FeedbackSendProtocol.Args, FeedbackSendProtocol.Result<bool>>(cb => new FeedbackSendProtocol(HOST, m_port).AsyncRequest(
                new FeedbackSendProtocol.Args { Appkey = "YOUR_APP_KEY", UUid = uuid, Message = "公交 1路 & 2路", Version = 5 }, cb));
            Func<double, FeedbackGetProtocol.Result> get = after => Call<FeedbackGetProtocol.Args, FeedbackGetProtocol.Result>(cb => new FeedbackGetProtocol(HOST, m_port).AsyncRequest(
                new FeedbackGetProtocol.Args { appkey = "YOUR_APP_KEY", uuid = uuid, start_time = after }, cb));

            Assert.Equal(ProtocolResultType.Success, sent.ResultType);
            var got = get(0);
            Assert.Equal(ProtocolResultType.Success, got.ResultType);
            Assert.Equal("公交 1路 & 2路", got.Content.Single().Content);
            Assert.True(got.Content[0].IsSelf);
            Assert.Empty(get(got.Content[0].SaveTime).Content);
        }

        #endregion

        #region No result

        [Fact]
        public void ServerResultCodesForNothingFoundGiveNoContent()
        {
            // POI message 1 (no such name in the city); walk-or-bus result code 1 (no line reaches
            // a point 60 km away).
            var poi = SearchPoi(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, CITY, "不存在", 1, 32));
            var bus = WalkOrBus(PoiAt("长河饭庄"), new[] { m_data.City.Pt[0] + 6000000, m_data.City.Pt[1] }, false);

            Assert.Equal(ProtocolResultType.NoResult, poi.ResultType);
            Assert.Null(poi.Content);
            Assert.Equal(ProtocolResultType.NoResult, bus.ResultType);
            Assert.Null(bus.Content);
        }

        #endregion
    }
}
