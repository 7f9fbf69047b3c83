/*
 * Drives the app's bus-line, station, bus-city and route pages from the start: each test hands
 * PhoneRun a script of PhoneHost's commands and asserts on the texts its tree commands give back,
 * trees[0] for the first tree command, trees[1] for the next and so on. PickDestination and
 * PickBothPoints put map-picked points into the route page and are put ahead of the route tests'
 * own steps. The waits between commands give the app time to answer before the next tap or tree.
 */
using System.Linq;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The bus and route jobs from the start, through PhoneHost against LbsServer (its data's lines
    /// 1路 and 2路, stations, roads; bus city 110000).
    /// </summary>
    public class BusRouteTests
    {
        /// <summary>
        /// A destination picked on the map right of the centre, on the route page: a map tap shows
        /// the confirm bubble above the point; a tap on the bubble sets the point and returns.
        /// </summary>
        private static readonly string[] PickDestination =
        {
            "tap-element DestPointTextBox", "tap-element 地图选点", "wait 1500", "tap 330 440", "wait 800", "tap 330 400", "wait 1000",
        };

        /// <summary>
        /// From the map to the route page, a start picked on the map left of the centre, and the
        /// destination.
        /// </summary>
        internal static readonly string[] PickBothPoints = new[]
        {
            "appbar 规划路线", "wait 500",
            "tap-element StartPointTextBox", "tap-element 地图选点", "wait 1500", "tap 130 400", "wait 800", "tap 130 360", "wait 1000",
        }.Concat(PickDestination).ToArray();

        [Fact]
        public void BusLineByNameListsTheLineThenItsStationsAndShowsItOnTheMap()
        {
            // tap-element takes the rest of its line as the name, so the station row's whole text,
            // spaces and commas included, is matched; 切换显示 is sent a second time before that tap.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted("appbar 查公交", "wait 500", "type BusSearchInfoTextBox 1路", "key BusSearchInfoTextBox Enter",
                "wait 2000", "tree", "tap-element 1路", "wait 1000", "tree", "appbar 切换显示", "wait 1000", "tree", "appbar 切换显示", "wait 500",
                "tap-element name = 东门,  id = 506, location = {X:1138146671 Y:384456613}", "wait 1000", "tree"));

            Assert.Contains("VehicleResultListPage", trees[0]);
            Assert.Contains("TextBlock \"首末车时间: 06:00-22:00  车隔: 8分  共6站\"", trees[0]);
            // Searching for 1路 must not also list 2路.
            Assert.DoesNotContain("2路", trees[0]);
            Assert.Contains("PublicTransportDetailPage", trees[1]);
            string[] stations = { "西门", "石桥路口", "长河中", "百货大楼", "云锦路口", "东门" };
            // Each station's position in the detail page's tree text: -1 means it is missing, and
            // the sorted-equals check requires them to appear in order from 西门 to 东门.
            int[] at = stations.Select(name => trees[1].IndexOf("TextBlock \"name = " + name + ",")).ToArray();
            Assert.DoesNotContain(-1, at);
            Assert.Equal(at.OrderBy(i => i), at);
            Assert.Contains("Grid #PublicTransportDetailGrid (collapsed)", trees[2]);
            Assert.DoesNotContain("TextBlock #ViewTextBlock (collapsed)", trees[2]);
            // A station tapped: the map again, with its bubble.
            Assert.Contains("Grid #PublicTransportDetailGrid (collapsed)", trees[3]);
        }

        [Fact]
        public void StationSearchThenTheLinesThroughTheStation()
        {
            // 百货 is only part of the name 百货大楼, which the result list shows and tap-element then
            // finds by that text.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted("appbar 查公交", "wait 500", "type StationSearchInfoTextBox 百货", "key StationSearchInfoTextBox Enter",
                "wait 2000", "tree", "tap-element 百货大楼", "wait 2000", "tree"));

            Assert.Contains("StationResultListPage", trees[0]);
            Assert.Contains("TextBlock \"百货大楼\"", trees[0]);
            Assert.Contains("VehicleResultListPage", trees[1]);
            Assert.Contains("TextBlock \"1路\"", trees[1]);
            Assert.Contains("TextBlock \"2路\"", trees[1]);
            Assert.DoesNotContain("地铁1号线", trees[1]);
        }

        [Fact]
        public void BusCityPageFiltersItsListAsTextIsTypedAndHandsTheCityBack()
        {
            // type appends one character at a time to the box's text, so the second type leaves sz
            // in the box, and each tree shows the list filtered at that point.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted("appbar 查公交", "wait 500", "tap-element BusCitySearchButton", "wait 500",
                "type SearchInfoTextBox s", "tree", "type SearchInfoTextBox z", "tree", "tap-element 苏州市", "wait 500", "tree"));

            // Only the tree from MatchListBox on is searched, so city names elsewhere on the page
            // don't count.
            string matches = trees[0].Substring(trees[0].IndexOf("#MatchListBox"));
            Assert.Contains("\"上海市\"", matches);
            Assert.Contains("\"苏州市\"", matches);
            Assert.DoesNotContain("\"北京市\"", matches);
            matches = trees[1].Substring(trees[1].IndexOf("#MatchListBox"));
            Assert.DoesNotContain("\"上海市\"", matches);
            Assert.Contains("\"深圳市\"", matches);
            Assert.Contains("TextBlock #CurrentCityOne \"苏州市(江苏省)\"", trees[2]);
        }

        [Fact]
        public void CarRouteOfEachTypeAndItsSteps()
        {
            // CarButton is found by its x:Name, 避开高速 and 少走高速 by the text they show.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted(PickBothPoints.Concat(new[] { "tap-element CarButton", "wait 2000",
                "tap-element 避开高速", "wait 2000", "tree", "tap-element 少走高速", "wait 1000", "tree", "appbar 切换显示", "wait 1000", "tree" }).ToArray()));

            Assert.Contains("TextBlock \"推荐路线\"", trees[0]);
            Assert.Contains("TextBlock \"少走高速\"", trees[0]);
            // After 避开高速 is picked its button is collapsed, while 距离优先's stays visible.
            Assert.Contains("Button #AvoidHighWayRouteButton \"避开高速\" (collapsed)", trees[0]);
            Assert.DoesNotContain("Button #DistanceFirstRouteButton \"距离优先\" (collapsed)", trees[0]);
            Assert.Contains("RouteCarDetailPage", trees[1]);
            Assert.Contains("TextBlock \"沿长河路行驶", trees[1]);
            Assert.Contains("Grid #RouteDetailPanel (collapsed)", trees[2]);
        }

        [Fact]
        public void WalkRouteFromMyLocationAndItsSteps()
        {
            // My location: the privacy prompt answered, the GPS button on, a fix.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted(new[] { "answer OK", "tap 30 540", "wait 1000", "gps 41.716 123.470", "wait 1500",
                "appbar 规划路线", "wait 500" }.Concat(PickDestination).Concat(new[] { "tap-element WalkButton", "wait 2000", "tree",
                "tap-element 步行路线", "wait 1000", "tree" }).ToArray()));

            // With the fix fed, the start field reads 我的位置 instead of a map pick.
            Assert.Contains("TextBlock #StartPointTextBox \"我的位置\"", trees[0]);
            Assert.Contains("TextBlock \"步行距离: ", trees[0]);
            Assert.Contains("RouteWalkDetailPage", trees[1]);
            // The pattern fixes neither the road name nor the distance, only the form of the step.
            Assert.Matches(@"TextBlock ""沿\S+步行\d+米""", trees[1]);
        }

        [Fact]
        public void BusRoutePlansListedEachRowOpeningItsOwnLegs()
        {
            // A start north-west and a destination south-east of the centre, each between a
            // station of 2路 and one of 1路: two plans.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted("appbar 规划路线", "wait 500",
                "tap-element StartPointTextBox", "tap-element 地图选点", "wait 1500", "tap 200 370", "wait 800", "tap 200 330", "wait 1000",
                "tap-element DestPointTextBox", "tap-element 地图选点", "wait 1500", "tap 280 430", "wait 800", "tap 280 390", "wait 1000",
                "tap-element BusButton", "wait 2000", "tree", "tap-element 2路", "wait 1000", "tree", "back", "wait 1000",
                "tap-element 1路", "wait 1000", "tree", "appbar 切换显示", "wait 1000", "tree"));

            // Each row's line name must be followed, across whitespace only, by its own walking
            // distance and time, tying 2路 to 2.4公里 and 1路 to 3公里.
            string rows = trees[0].Substring(trees[0].IndexOf("#ResultListBox"));
            Assert.Matches("TextBlock \"2路\"\\s+TextBlock \"步行距离: 2.4公里    预计时间: 40分钟\"", rows);
            Assert.Matches("TextBlock \"1路\"\\s+TextBlock \"步行距离: 3公里    预计时间: 50分钟\"", rows);
            Assert.Contains("RouteBusDetailPage", trees[1]);
            Assert.Contains("TextBlock \"在博物馆站乘坐2路，经过4站，到青松大街口站下车\"", trees[1]);
            // back must return to the plan list here; if RootFrame had no page to go back to, the
            // script would close the app and the run would end.
            Assert.DoesNotContain("乘坐1路", trees[1]);
            Assert.Contains("TextBlock \"在长河中站乘坐1路，经过2站，到云锦路口站下车\"", trees[2]);
            Assert.DoesNotContain("乘坐2路", trees[2]);
            Assert.Contains("ScrollViewer #RouteDetailPanel (collapsed)", trees[3]);
        }

        [Fact]
        public void PointPickedOnTheMapThenSwapped()
        {
            // The taps at 130 400 and then 130 360 pick the point and then its bubble 40 pixels
            // higher, as PickBothPoints does.
            string[] trees = PhoneRun.Trees(PhoneRun.Accepted("appbar 规划路线", "wait 500", "tree", "tap-element StartPointTextBox", "tap-element 地图选点", "wait 1500",
                "tree", "tap 130 400", "wait 800", "tap 130 360", "wait 1000", "tree", "tap-element ExchangedButton", "tree"));

            Assert.Contains("TextBlock #StartPointTextBox \"设置起始点\"", trees[0]);
            Assert.Contains("SetRGLocationPage", trees[1]);
            // After the pick the start reads 图上选择 and the destination still shows its prompt;
            // ExchangedButton swaps the two, as trees[3] shows.
            Assert.Contains("TextBlock #StartPointTextBox \"图上选择\"", trees[2]);
            Assert.Contains("TextBlock #DestPointTextBox \"设置目的地\"", trees[2]);
            Assert.Contains("TextBlock #StartPointTextBox \"设置起始点\"", trees[3]);
            Assert.Contains("TextBlock #DestPointTextBox \"图上选择\"", trees[3]);
        }
    }
}
