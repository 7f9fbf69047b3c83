/*
 * Drives the location library's map components through the map page's jobs against an in-process
 * LbsServer, and checks three things: what each component shows, where its bubbles send the map,
 * and what its banner says. Each test builds a MapPage on the XNA thread; the page's first
 * framework run creates, registers and links the components. Requests go through
 * LbsProtocolTests.Call, and the answers are compared with the server's CityData. Taps are fed as
 * raw touch frames to the gesture component, at screen positions taken from the map's current
 * view, so each LocateAndZoom moves where the same coordinates land. Events that come later are
 * waited for through Await.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using Elnodor.LBS.ExactMatch;
using Elnodor.LBS.View;
using Elnodor.LBS.View.Bubble;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Text;
using LbsServer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The location library's map components, each job as the pages drive it, against LbsServer
    /// in-process; the components made, registered and linked as MapPanel does, on the XNA thread.
    /// </summary>
    [Collection("BusProtocols")]
    public class MapComponentTests : IClassFixture<LbsProtocolTests.ServerFixture>
    {
        /// <summary>
        /// Every component talks to the loopback address at the fixture's port.
        /// </summary>
        private const string HOST = "127.0.0.1";
        /// <summary>
        /// City code used by the name search and the bus line search.
        /// </summary>
        private const string CITY = "110000";
        /// <summary>
        /// 333333 ticks of 100 ns is about 33.3 ms, one frame at 30 frames a second. Both the page
        /// timer and the touch clock step by it.
        /// </summary>
        private static readonly TimeSpan FRAME = TimeSpan.FromTicks(333333);
        private readonly ushort m_port;
        /// <summary>
        /// The server's own data, which supplies the expected values the answers are checked
        /// against.
        /// </summary>
        private readonly CityData m_data;

        /// <summary>
        /// xUnit hands in the one class fixture, so every test in this class shares one server, its
        /// port and its data.
        /// </summary>
        public MapComponentTests(LbsProtocolTests.ServerFixture fixture)
        {
            m_port = fixture.Port;
            m_data = fixture.Server.Data;
        }

        /// <summary>
        /// The map page: its components, content loaded by the page framework's first run, and
        /// fingers on its gesture chain. Jumps records where bubbles ask the map to go.
        /// </summary>
        private sealed class MapPage
        {
            public readonly XNAPageFramework Framework = new XNAPageFramework();
            public readonly Map Map = new Map(new Screen());
            public readonly List<Point> Jumps = new List<Point>();
            public BubbleComponent Bubbles;
            public BannerComponent Banners;
            public POIComponent POI;
            public BusComponentEx Bus;
            public BusStationComponent Stations;
            public RouteCuspComponent Cusps;
            public RGComponent Car;
            public WalkOrBusComponent Walk, BusRoute;
            public HoldSearchComponent Hold;
            public ExactMatchComponent Exact;
            /// <summary>
            /// Touch clock for gesture updates. It only grows, so each touch is stamped later than
            /// the one before.
            /// </summary>
            private TimeSpan m_time;

            public MapPage(ushort port)
            {
                // The handler is attached before the first Run, so the components exist once the
                // constructor returns. All public fields except Framework, Map and Jumps are set
                // only here.
                Framework.InitializingComponents += (o, e) =>
                {
                    // The texture table is static and outlives a page. Loading only while the day
                    // table is empty keeps later pages from loading it again.
                    if (POITextureTable.DayTextureTable.Count == 0)
                    {
                        POITextureTable.LoadTexture2D(GlobalXNAResource.Content);
                    }
                    var text = new TextBlockTextGenerator();
                    // One camerist is shared by the banners, the bus line and the three route
                    // components.
                    var camerist = new RouteCamerist(Map);
                    IBubbleButtonStyle style = AroundSearchRCButtonStyle.Instance;
                    Banners = new BannerComponent(camerist);
                    POI = new POIComponent(Map, HOST, port, text, Banners) { BubbleButtonStyle = style };
                    Stations = new BusStationComponent(Map, HOST, port, text, Banners) { BubbleButtonStyle = style };
                    Bus = new BusComponentEx(camerist, HOST, port, text, Banners, 0, 0, 1, 1000000) { BubbleButtonStyle = style };
                    // The cusps (start and destination) get the delete-and-calculate buttons; the
                    // search components share the around-search style.
                    Cusps = new RouteCuspComponent(Map, text) { BubbleButtonStyle = DeleteCalculateButtonStyle.Instance };
                    Car = new RGComponent(Map, Cusps, camerist, HOST, port, text, Banners);
                    Walk = new WalkOrBusComponent(Map, Cusps, camerist, HOST, port, text, Banners);
                    BusRoute = new WalkOrBusComponent(Map, Cusps, camerist, HOST, port, text, Banners);
                    Hold = new HoldSearchComponent(Map, HOST, port, text) { Enabled = true, BubbleButtonStyle = style };
                    Exact = new ExactMatchComponent(Map, HOST, port, text) { BubbleButtonStyle = style };
                    Bubbles = new BubbleComponent();
                    // Every bubble source is registered with the one BubbleComponent, so a popup
                    // from any of them goes through its BubbleLocation event.
                    foreach (IBubblable bubblable in new IBubblable[] { Hold, POI, Bus, Cusps, Car, Stations, BusRoute, Walk, Exact })
                    {
                        Bubbles.Register(bubblable);
                    }
                    // Every request to move the map is recorded. The tests read the last entry to
                    // see where a popup or a step sent it.
                    Bubbles.BubbleLocation += (s, a) => Jumps.Add(a.Coordinate);
                    // Everything that draws is hooked to the draw component. Hold and Exact are
                    // not in this list; they appear only in the bubble registration and the
                    // gesture links.
                    foreach (object component in new object[] { Cusps, Car, Walk, BusRoute, Bus, POI, Stations, Bubbles, Banners })
                    {
                        ComponentLinker.Connect(Framework.DrawComponent, component);
                    }
                    // The gesture component is linked to Banners, Banners to Bubbles, and Bubbles
                    // to Hold. This is the chain the tests' taps and holds enter through.
                    ComponentLinker.Connect(Framework.GestureComponent, Banners);
                    ComponentLinker.Connect(Banners, Bubbles);
                    ComponentLinker.Connect(Bubbles, Hold);
                };
                // One run and stop lets the framework initialize, which builds the components
                // above, and leaves it stopped until a frame is wanted.
                Framework.Run();
                Framework.Stop();
            }

            /// <summary>
            /// One frame of the page's timer: the components update and draw.
            /// </summary>
            public void DrawFrame()
            {
                // The tick of one FRAME is given only while the framework runs. Stopping again
                // keeps nothing updating between test steps.
                Framework.Run();
                GameTimer.Tick(FRAME);
                Framework.Stop();
            }

            /// <summary>
            /// Screen position of a geo point under the current view. Call it after LocateAndZoom,
            /// since the same point lands elsewhere once the view moves.
            /// </summary>
            public Vector2 ScreenOf(int longitude, int latitude)
            {
                float x, y;
                Map.Screen.ConvertGeoCoordinateToScreen2DXY(longitude, latitude, out x, out y);
                return new Vector2(x, y);
            }

            /// <summary>
            /// A finger down at the position for the frames, then up.
            /// </summary>
            public void Touch(Vector2 position, int frames = 1)
            {
                // Pressed, then frames − 1 Moved updates at the same spot, then Released, each a
                // frame apart. frames = 40 gives 41 updates, about 1.37 s from press to release,
                // which the hold tests rely on. frames = 1 gives a plain tap of two updates.
                Frame(new TouchLocation(1, TouchLocationState.Pressed, position));
                for (int i = 1; i < frames; i++)
                {
                    Frame(new TouchLocation(1, TouchLocationState.Moved, position));
                }
                Frame(new TouchLocation(1, TouchLocationState.Released, position));
                // A second's gap after every touch keeps the next touch well apart in time from
                // this one.
                m_time += TimeSpan.FromSeconds(1);
            }

            private void Frame(params TouchLocation[] touches)
            {
                // The clock advances before each update, so the timestamps passed in rise by one
                // FRAME per update.
                m_time += FRAME;
                Framework.GestureComponent.Update(new TouchCollection(touches), new GameTimerEventArgs(m_time, FRAME));
            }
        }

        /// <summary>
        /// The handler is handed to subscribe, which attaches it and then starts the work, so a
        /// raise during that call is not missed. The test fails if nothing comes within 15 s.
        /// Handlers stay attached afterwards; later raises only set an event no one waits on.
        /// </summary>
        private static void Await(Action<EventHandler> subscribe)
        {
            var raised = new ManualResetEventSlim();
            subscribe((o, e) => raised.Set());
            Assert.True(raised.Wait(15000), "not raised");
        }

        /// <summary>
        /// Flattens the banner's lines, items and elements in order and keeps only the text
        /// elements, so index 0 is the banner's first text. The cast throws if the banner is not a
        /// SeniorBannerBase.
        /// </summary>
        private static string[] BannerTexts(IBannerSource source)
        {
            return ((SeniorBannerBase)source.GetBanner()).BannerLineCollection.SelectMany(l => l.BannerItemCollection)
                .SelectMany(i => i.BannerEleCollection).OfType<TextBannerEle>().Select(e => e.Text).ToArray();
        }

        /// <summary>
        /// First POI of that name in the server's data. Its Pt holds longitude at [0] and latitude
        /// at [1], as the tests use them.
        /// </summary>
        private int[] PoiAt(string name)
        {
            return m_data.Pois.First(p => p.Name == name).Pt;
        }

        [Fact]
        public void NameAndAroundSearchResultsShowOnTheMapWithTheFirstOnesBubbleUp()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                POIComponent poi = page.POI;
                // Records taps on the bubble: a tap on its text as detail, a tap on its right
                // button as route, in the order they come.
                var hits = new List<string>();
                poi.POIHitted += (o, e) => hits.Add("detail " + e.POI.PoiName);
                poi.POIRightButtonHitted += (o, e) => hits.Add("route " + e.POI.PoiName);

                // Name search, shown as the result list shows it: the first result's bubble pops
                // up and asks the map to go there.
                var found = new ObservableCollection<POI>(LbsProtocolTests.Call<SearchPoiCondition, POIProtocol.Result>(cb => poi.AsyncRequest(
                    SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, CITY, "银行", 1, 32), cb)).Content.SearchPoies);
                POI bank = found.Single(p => p.PoiName == "长河银行长河支行");
                Poi data = m_data.Pois.Single(p => p.Name == bank.PoiName);
                // The search answer carries the server's coordinates and type, the type as text,
                // so it is parsed before comparing.
                Assert.Equal(new[] { data.Pt[0], data.Pt[1], data.Type }, new[] { bank.PoiLong, bank.PoiLat, int.Parse(bank.PoiType) });
                Assert.Equal("长河路20号", bank.PoiAddress);
                Assert.Equal("024-23456787", bank.PoiTeleNumber);
                // Shown as the results of a name search for 银行, so the banner names the search and
                // the count.
                poi.SetDisplayPOICollection(found, POISearchType.名称搜索, "银行");
                poi.Enabled = true;
                poi.Popup(found[0], true);
                Assert.Equal(new[] { "名称搜索: 银行", "结果: 2个" }, BannerTexts(poi));
                // Popping the first result records a jump to its point.
                Assert.Equal(new Point(found[0].PoiLong, found[0].PoiLat), page.Jumps.Last());
                // One frame draws the popped bubble before it is tapped.
                page.DrawFrame();

                // Its text and its right button, once the map is there: the bubble's tip stands 6
                // px above the point, its 52 px high text 12 px above that; the buttons, as wide as
                // the text is high, beside the icon (32 px and a 10 px gap) and 24 px characters.
                page.Map.LocateAndZoom(found[0].PoiLong, found[0].PoiLat, 100);
                // 44 px up: 6 px to the tip, 12 px more, then half of the 52 px text, so the tap
                // lands in the middle of the text.
                Vector2 text = page.ScreenOf(found[0].PoiLong, found[0].PoiLat) - new Vector2(0, 6 + 12 + 26);
                page.Touch(text);
                // Half the bubble's width to the right of the text's middle, plus half a 52 px
                // button. For an eight-character name, (8 × 24 + 42 + 20) / 2 + 26 = 153 px to the
                // right.
                page.Touch(text + new Vector2((found[0].PoiName.Length * 24 + 42 + 20) / 2f + 26, 0));
                Assert.Equal(new[] { "detail " + found[0].PoiName, "route " + found[0].PoiName }, hits);

                // Around the first: the banner names the centre; a tap on another result's icon
                // (43 px above its point) pops that one's bubble.
                POI centre = found[0];
                // Around search with radius 800 about the first result's point, first page of up
                // to ten.
                POI[] around = LbsProtocolTests.Call<SearchPoiCondition, POIProtocol.Result>(cb => poi.AsyncRequest(
                    SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, centre.PoiLong, centre.PoiLat, 800, 1, 10), cb)).Content.SearchPoies;
                // Passing the centre switches the banner to the around-search form that names it.
                poi.SetDisplayPOICollection(new ObservableCollection<POI>(around), centre);
                poi.Popup(around[0], true);
                Assert.Equal(new[] { "周边", "中心: ", centre.PoiName }, BannerTexts(poi));
                Assert.Equal(new Point(around[0].PoiLong, around[0].PoiLat), page.Jumps.Last());
                Vector2 centreAt = page.ScreenOf(centre.PoiLong, centre.PoiLat);
                // More than 250 px away on screen, so the tap cannot hit the centre's icon
                // instead. First throws if no result is that far.
                POI other = around.First(p => Vector2.Distance(page.ScreenOf(p.PoiLong, p.PoiLat), centreAt) > 250);
                // Icons stand 43 px above their point, so the tap aims at the icon, not the point.
                page.Touch(page.ScreenOf(other.PoiLong, other.PoiLat) - new Vector2(0, 43));
                Assert.Equal(new Point(other.PoiLong, other.PoiLat), page.Jumps.Last());

                // The centre's own icon tapped, then the map's back button: the listed result
                // nearest the centre, the first, shows without a step.
                POI[] aroundOthers = around.Where(p => p.PoiName != centre.PoiName).ToArray();
                poi.SetDisplayPOICollection(new ObservableCollection<POI>(aroundOthers), centre);
                // A frame draws the new collection before its icons are tapped.
                page.DrawFrame();
                page.Touch(page.ScreenOf(centre.PoiLong, centre.PoiLat) - new Vector2(0, 43));
                Assert.Equal(new Point(centre.PoiLong, centre.PoiLat), page.Jumps.Last());
                // Stepping back from the centre lands on aroundOthers[0].
                poi.GoBackward();
                Assert.Equal(new Point(aroundOthers[0].PoiLong, aroundOthers[0].PoiLat), page.Jumps.Last());
            });
        }

        [Fact]
        public void BusLineFoundByNameShowsItsShapeAndStepsThroughItsStations()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                BusComponentEx bus = page.Bus;
                // The fuzzy name search must give exactly one line, or Single throws. That line's
                // Guid then fetches the whole line with its stations and shape.
                BusLineInfo line = LbsProtocolTests.Call<BusLineByFuzzyNameProtocol.Args, BusLineByFuzzyNameProtocol.Result>(cb => bus.AsyncRequestLineName(
                    new BusLineByFuzzyNameProtocol.Args { CityCode = CITY, LineName = "1路", PageStart = 1, PageCount = 10 }, cb)).Content.Single();
                BusLineInfo whole = LbsProtocolTests.Call<BusLineByGuidProtocol.Args, BusLineByGuidProtocol.Result>(cb => bus.AsyncRequestGuid(
                    new BusLineByGuidProtocol.Args { Guid = line.Guid.ToString() }, cb)).Content;
                Line data = m_data.Lines.Single(l => l.Name == "1路");
                // The line's Guid is the server's line id.
                Assert.Equal((uint)data.Id, whole.Guid);
                Assert.Equal(data.Stations.Length, whole.StationCount);
                Assert.Equal(data.Stations.Select(id => m_data.Station(id).Name), whole.Stations.Select(s => s.Name));
                Place last = m_data.Station(data.Stations.Last());
                Assert.Equal(new Point(last.Pt[0], last.Pt[1]), whole.Stations.Last().Location);
                // The shape starts exactly at the first station.
                Assert.Equal(whole.Stations[0].Location, whole.Polyline[0]);
                // The shape is sent as deltas of 32 units, so its end lies within a step of the stop.
                Assert.InRange(whole.Polyline.Last().X - whole.Stations.Last().Location.X, -32, 32);
                var zooms = new List<LocateAndZoomEventArgs>();
                // Collected so the single zoom from LocateAndZoom can be compared with the shape's
                // extent.
                bus.LocatedAndZoomed += (o, e) => zooms.Add(e);
                int poped = 0;
                bus.StationPoped += (o, e) => poped++;

                bus.SetPublicTransportShape(whole);
                bus.Enabled = true;
                bus.LocateAndZoom();
                Assert.Equal("1路", BannerTexts(bus)[0]);
                Assert.StartsWith("总里程: ", BannerTexts(bus)[1]);
                // The zoom box is the polyline's bounds: min X and min Y as MinLong and MinLat,
                // max X and max Y as MaxLong and MaxLat.
                Assert.Equal(new[] { whole.Polyline.Min(p => p.X), whole.Polyline.Min(p => p.Y), whole.Polyline.Max(p => p.X), whole.Polyline.Max(p => p.Y) },
                    new[] { zooms.Single().MinLong, zooms.Single().MinLat, zooms.Single().MaxLong, zooms.Single().MaxLat });

                // A station from the list pops its bubble; the arrows step on to the next one.
                bus.Popup(whole.Stations[1], true);
                // Popping a station raises StationPoped once and moves the map to it.
                Assert.Equal(1, poped);
                Assert.Equal(whole.Stations[1].Location, page.Jumps.Last());
                Assert.Equal(whole.Stations[1].Name, bus.StationName);
                // Forward from station 1 goes to station 2, and StationName follows.
                bus.GoForward();
                Assert.Equal(whole.Stations[2].Location, page.Jumps.Last());
                Assert.Equal(whole.Stations[2].Name, bus.StationName);
            });
        }

        [Fact]
        public void CarRouteOfEachTypeShowsWithItsBannerAndLinkBubbles()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                // The data has exactly one road of kind highway, or Single throws.
                Feature highway = m_data.Roads.Single(r => r.Kind == "highway");
                // Where 石桥路 and 云锦路 meet the highway: the highway joins them directly, the other
                // roads only by a detour south.
                int[] west = highway.Point(1), east = highway.Point(3);
                // Points 1 and 3 of the highway become the start and the end. All route components
                // read them from the shared cusps.
                page.Cusps.SetSource(new JuniorCuspLocation(west[0], west[1], "西"));
                page.Cusps.SetDestination(new JuniorCuspLocation(east[0], east[1], "东"));
                RGComponent car = page.Car;
                var routes = new Dictionary<RGType, RGRoute>();
                // Each type is requested, loaded and checked in turn. The banner's first text is
                // the type's own enum name.
                foreach (RGType type in new[] { RGType.推荐路线, RGType.距离优先, RGType.少走高速 })
                {
                    car.RGType = type;
                    var result = LbsProtocolTests.Call<RGProtocol.Args, RGProtocol.Result<RouteData>>(cb => car.Go(cb));
                    car.Enabled = true;
                    car.SetData(result.Content);
                    Assert.Equal(type.ToString(), BannerTexts(car)[0]);
                    Assert.StartsWith("行驶距离: ", BannerTexts(car)[1]);
                    // Routes are kept by type for the comparisons below.
                    routes[type] = result.Content.RGRoute;
                }
                RGRoute recommended = routes[RGType.推荐路线];
                // The recommended route starts exactly at the source. Its end lies within one
                // 32-unit step of the destination, since the shape is sent as deltas.
                Assert.Equal(new Point(west[0], west[1]), recommended.Links[0].LinkGeom[0]);
                Assert.InRange(recommended.Links.Last().LinkGeom.Last().X - east[0], -32, 32);
                // The link lengths are summed as long so the sum cannot overflow int before it is
                // compared with the route's total.
                Assert.Equal(recommended.Links.Sum(l => (long)l.LinkLength), recommended.LinkLength);
                Assert.DoesNotContain(routes[RGType.少走高速].Links, l => l.CurrentRoadName == highway.Name);
                Assert.Contains(recommended.Links, l => l.CurrentRoadName == highway.Name);
                // Avoiding the highway makes the route longer, and the distance-first route is no
                // longer than the highway-avoiding one.
                Assert.True(routes[RGType.少走高速].LinkLength > recommended.LinkLength);
                Assert.True(routes[RGType.距离优先].LinkLength <= routes[RGType.少走高速].LinkLength);

                // A link picked from the route's list pops its bubble at the link's end.
                RGLink last = routes[RGType.少走高速].Links.Last();
                // Index Length − 1 selects the last link; the bubble's jump goes to that link's
                // last geometry point.
                car.SetSelected(routes[RGType.少走高速].Links.Length - 1, false, false);
                Assert.Equal(last.LinkGeom.Last(), page.Jumps.Last());
            });
        }

        [Fact]
        public void WalkAndBusRoutesShowWithTheirBanners()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                // The restaurant and the hospital, both taken from the server's data.
                int[] from = PoiAt("长河饭庄"), to = PoiAt("第一医院");
                page.Cusps.SetSource(new JuniorCuspLocation(from[0], from[1], "长河饭庄"));
                page.Cusps.SetDestination(new JuniorCuspLocation(to[0], to[1], "第一医院"));

                // Walk and Bus read the same cusps, so both plan between the same two points.
                var walk = LbsProtocolTests.Call<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result>(cb => page.Walk.Walk(cb));
                page.Walk.Enabled = true;
                page.Walk.SetData(walk.Content);
                Assert.Equal("步行路线", BannerTexts(page.Walk)[0]);
                Assert.StartsWith("步行距离: ", BannerTexts(page.Walk)[1]);
                // Along the roads from the start to the destination.
                Assert.Equal("第一医院", walk.Content.DestinationName);
                WalkOrBusRoute walkRoute = walk.Content.Routes.Single();
                Assert.Equal(new[] { "石桥路", "长河路", "云锦路" }, walkRoute.Links.Select(l => l.LinkName));
                Assert.All(walkRoute.Links, l => Assert.Equal(LinkType.W, l.LinkType));
                // The walking length is the sum of all the links' lengths.
                Assert.Equal(walkRoute.Links.Sum(l => (long)l.LinkLength), walkRoute.RouteWalkLength);
                Assert.Equal(new Point(from[0], from[1]), walkRoute.Links[0].LinkGeom[0]);
                Assert.Contains("沿长河路向东步行", walkRoute.Links[1].LinkInfo);

                var bus = LbsProtocolTests.Call<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result>(cb => page.BusRoute.Bus(cb));
                page.BusRoute.Enabled = true;
                page.BusRoute.SetData(bus.Content);
                Assert.Equal("公交路线: 1路", BannerTexts(page.BusRoute)[0]);
                // A line passing near both points, with walks at both ends.
                WalkOrBusRoute busRoute = bus.Content.Routes[0];
                Assert.Equal("1路", busRoute.RouteHeader);
                // Walk, bus ride, walk: three legs.
                Assert.Equal(new[] { LinkType.W, LinkType.B, LinkType.W }, busRoute.Links.Select(l => l.LinkType));
                var ride = (BLink)busRoute.Links[1];
                Assert.Equal("1路(西门-东门)", ride.LinkName);
                Assert.Equal(new[] { "石桥路口", "长河中", "百货大楼", "云锦路口" }, ride.BusStations.Select(s => s.StationName));
                // The walks meet the ride at its first and last stations, so the walking length
                // counts only the two end legs.
                Assert.Equal(ride.BusStations[0].Position, busRoute.Links[0].LinkGeom.Last());
                Assert.Equal(ride.BusStations.Last().Position, busRoute.Links[2].LinkGeom[0]);
                Assert.Equal(busRoute.Links[0].LinkLength + busRoute.Links[2].LinkLength, busRoute.RouteWalkLength);
                // Its last leg picked, then a route of fewer legs: that route shows.
                page.BusRoute.SetSelectedLink(0, 2, false, false);
                page.BusRoute.SetData(new WalkOrBusRoute { RouteHeader = "2路", Links = busRoute.Links.Take(2).ToArray() });
                Assert.Equal("公交路线: 2路", BannerTexts(page.BusRoute)[0]);
                // With one route shown, the arrows step through its legs, each bubble at the leg's end.
                page.BusRoute.SetData(bus.Content.Routes[0]);
                page.BusRoute.GoForwardRoute();
                Assert.Equal(bus.Content.Routes[0].Links[0].LinkGeom.Last(), page.Jumps.Last());
            });
        }

        [Fact]
        public void ExactMatchOfAMapLabelFindsItsDetailsAndShowsThemInItsBubble()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                int[] at = PoiAt("第一医院");
                // A label as the map would hand it over: name, point and a type code.
                var label = new POI { PoiName = "第一医院", PoiLong = at[0], PoiLat = at[1], PoiType = "36992" };
                int hits = 0;
                // Counts taps on the finished bubble.
                page.Exact.BubbleHitted += (o, e) => hits++;

                Await(done =>
                {
                    page.Exact.AsyncExactSucessed += done;
                    // Starting the match shows the waiting bubble at once, so the jump is checked
                    // before the answer arrives.
                    page.Exact.ExactMatchPOI(label);
                    // The waiting bubble takes the map to the place.
                    Assert.Equal(new Point(at[0], at[1]), page.Jumps.Last());
                });
                Poi hospital = m_data.Pois.First(p => p.Name == "第一医院");
                // The answer fills MatchPOI with the data's phone number and address.
                Assert.Equal(hospital.Tel, page.Exact.MatchPOI.PoiTeleNumber);
                Assert.Equal(hospital.Addr, page.Exact.MatchPOI.PoiAddress);

                // The finished bubble (name over phone number) takes a tap on its text.
                page.Exact.ShowFinishPOI();
                page.Map.LocateAndZoom(at[0], at[1], 100);
                // 30 px above the point hits the finished bubble's text.
                page.Touch(page.ScreenOf(at[0], at[1]) - new Vector2(0, 30));
                Assert.Equal(1, hits);

                // My location there: the address of the nearest place around it (the hospital's,
                // with the hotel's 481 m off), given once.
                var addresses = new List<string>();
                // Attached before the second match, so every address it gives is recorded.
                page.Exact.AsyncExactSucessed += (o, e) => addresses.Add(page.Exact.MatchPOI.PoiAddress);
                Await(done =>
                {
                    page.Exact.AsyncExactSucessed += done;
                    page.Exact.ExactMatchPOI(new POI { PoiName = "我的位置", PoiLong = at[0], PoiLat = at[1], PoiType = "36992", ID = "-1" });
                });
                // The short wait lets a second raise arrive, if there is one, before the list is
                // checked for exactly one address.
                Thread.Sleep(200);
                Assert.Equal(new[] { hospital.Addr }, addresses);
            });
        }

        [Fact]
        public void HoldOnTheMapGivesTheCityAndThePlaceNearby()
        {
            XnaThread.Run(() =>
            {
                var page = new MapPage(m_port);
                int[] poi = PoiAt("长河饭庄");
                // Zoom to the restaurant first, so the screen positions below belong to this view.
                page.Map.LocateAndZoom(poi[0], poi[1], 100);
                // 20 px east of the restaurant: near it, but not on it.
                Vector2 held = page.ScreenOf(poi[0], poi[1]) + new Vector2(20, 0);
                int hits = 0;
                page.Hold.BubbleHitted += (o, e) => hits++;

                Await(done =>
                {
                    page.Hold.CitySearched += done;
                    // 40 frames in place make a hold, which starts the city search.
                    page.Touch(held, 40);
                });
                Assert.Equal("北京市", page.Hold.SearchedCity.CityName);
                Assert.Equal(m_data.City.Code, page.Hold.SearchedCity.AdminCode);
                Assert.Contains(page.Hold.SearchedCity.DistName, m_data.Places.Where(p => p.Kind == "district").Select(p => p.Name));
                Assert.Equal("长河饭庄", page.Hold.POICollection.SearchPoies[0].PoiName);
                // The hit POI is named by the city's text form.
                Assert.Equal(page.Hold.SearchedCity.ToString(), page.Hold.HittedPOI.PoiName);
                // 20 px east lands on a longitude 1 to 100000 units greater than the restaurant's.
                Assert.InRange(page.Hold.HittedPOI.PoiLong - poi[0], 1, 100000);

                // The bubble, now showing the address over the places nearby, takes a tap.
                page.DrawFrame();
                // One frame draws the updated bubble; 30 px above the held spot hits its text.
                page.Touch(held - new Vector2(0, 30));
                Assert.Equal(1, hits);

                // Held 20 km north, where no place is near: the city alone. Held 60 km north, past
                // the city's data: the unknown place, whose bubble takes a tap too.
                page.Map.LocateAndZoom(poi[0], poi[1] + 1656000, 100);
                Await(done =>
                {
                    page.Hold.CitySearched += done;
                    page.Touch(held, 40);
                });
                // No place is near, so POICollection is null while the city is still found.
                Assert.Null(page.Hold.POICollection);
                Assert.Equal("北京市", page.Hold.SearchedCity.CityName);
                page.Map.LocateAndZoom(poi[0], poi[1] + 4968000, 100);
                Await(done =>
                {
                    page.Hold.CitySearched += done;
                    page.Touch(held, 40);
                });
                // Past the data there is no city, and the hit POI is the unknown place.
                Assert.Null(page.Hold.SearchedCity);
                Assert.Equal("未知位置", page.Hold.HittedPOI.PoiName);
                page.DrawFrame();
                page.Touch(held - new Vector2(0, 30));
                // The second bubble tap brings the count to 2.
                Assert.Equal(2, hits);
            });
        }
    }
}
