using System;
using System.Linq;
using System.Text.RegularExpressions;
using LbsServer;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The search and POI jobs from the start, through PhoneHost against LbsServer: name search,
    /// around and category search, POI detail, long-press search, the back door.
    /// </summary>
    public class SearchPageTests
    {
        /// <summary>
        /// Lines of a tree that hold the text, neither collapsed nor under a collapsed element.
        /// </summary>
        private static int Shown(string tree, string text)
        {
            int shown = 0, collapsedAt = int.MaxValue;
            foreach (string line in tree.Split('\n'))
            {
                int indent = line.Length - line.TrimStart().Length;
                if (indent <= collapsedAt)
                {
                    collapsedAt = line.Contains("(collapsed)") ? indent : int.MaxValue;
                    shown += collapsedAt == int.MaxValue && line.Contains("\"" + text + "\"") ? 1 : 0;
                }
            }
            return shown;
        }

        [Fact]
        public void NameSearchPagesResultsShowsOneOnTheMapOpensItsDetailKeepsHistoryAndTakesTheCity()
        {
            // 40 more places named 长河 than a page (32) holds, with the data's five.
            var server = new Server();
            Poi model = server.Data.Pois[0];
            server.Data.Pois = server.Data.Pois.Concat(Enumerable.Range(1, 40).Select(i => new Poi
            {
                Id = 2000 + i, Name = "长河分店" + i, Type = model.Type, Act = model.Act,
                Pt = new[] { model.Pt[0] + i * 100, model.Pt[1] }, Addr = model.Addr, Post = model.Post, Tel = model.Tel,
            })).ToArray();
            string output = PhoneRun.Fresh(server, "wait 500", "tap-element 接受", "wait 3000",
                "appbar 搜索", "type SearchInfoTextBox 长河", "key SearchInfoTextBox Enter", "wait 2000", "tree",
                "tap-element 更多", "wait 1500", "tree",
                "tap-element 长河饭庄", "wait 3000", "tree", "tap 240 355", "wait 1000", "tree",
                "back", "back", "back", "back", "wait 300", "appbar 搜索", "wait 300", "tree", "tap-element 长河",
                "tap-element CitySearchButton", "wait 300", "tap-element 江苏省", "tap-element 南京市", "wait 300",
                "key SearchInfoTextBox Enter", "wait 2000", "tree");
            string[] trees = PhoneRun.Trees(output);

            // The first page, and 更多 under it; then all 45, and no more 更多.
            Assert.Contains("NameResultListPage", trees[0]);
            Assert.Equal(32 + 1, Regex.Matches(trees[0], "ListBoxItem").Count);
            Assert.Equal(1, Shown(trees[0], "长河饭庄"));
            Assert.Equal(1, Shown(trees[0], "更多"));
            Assert.Equal(45 + 1, Regex.Matches(trees[1], "ListBoxItem").Count);
            Assert.Equal(1, Shown(trees[1], "长河分店40"));
            Assert.Equal(0, Shown(trees[1], "更多"));

            // A result shown on the map (the list hidden), its bubble opens its detail.
            Assert.Contains("Pivot #SearchPivot (collapsed)", trees[2]);
            Assert.Contains("POIDetailPage", trees[3]);
            Assert.Equal(1, Shown(trees[3], "长河路12号"));

            // A new search page lists the name searched before; a tap puts it in the box.
            Assert.Contains("ListBoxItem \"长河\"", trees[4]);

            // The city chosen is the search's: 长河 is not in 南京.
            Assert.Contains("TextBlock #CurrentCity \"南京市(江苏省)\"", trees[5]);
            Assert.Contains("PhoneTextBox #SearchInfoTextBox \"长河\"", trees[5]);
            Assert.Contains("MessageTextBlock \"没有搜索到符合要求的信息\"", trees[5]);
        }
        [Fact]
        public void AroundSearchFromAResultsBubbleByActivityAndByClass()
        {
            string output = PhoneRun.Accepted("appbar 搜索", "type SearchInfoTextBox 长河", "key SearchInfoTextBox Enter", "wait 2000",
                "tap-element 长河饭庄", "wait 3000", "tap 142 355", "wait 500", "tree",
                "tap-element 美食", "wait 1500", "tree", "back", "wait 300", "tap-element 銀行", "wait 1500", "tree");
            string[] trees = PhoneRun.Trees(output);

            // The bubble's left button searches around the place: eating within 2 km, banks.
            Assert.Contains("ClassSearchPage", trees[0]);
            Assert.Contains("ClassResultListPage", trees[1]);
            Assert.Equal(1, Shown(trees[1], "长河饭庄"));
            Assert.Equal(1, Shown(trees[1], "望江快餐"));
            Assert.Equal(0, Shown(trees[1], "青松咖啡馆"));
            Assert.Equal(1, Shown(trees[2], "长河银行长河支行"));
            Assert.Equal(0, Shown(trees[2], "长河银行ATM"));
        }

        [Fact]
        public void DetailedCategoryOpensOneGroupAtATimeAndSearchesTheTypeTapped()
        {
            string output = PhoneRun.Accepted("hold 240 400", "wait 3000", "tap 70 348", "wait 500",
                "tap-element 其他", "wait 500", "tap-element 餐饮", "tap-element 娱乐", "tree", "tap-element 影剧院", "wait 1500", "tree");
            string[] trees = PhoneRun.Trees(output);

            // Group headers by their big class; 娱乐's types shown, 餐饮's closed again.
            Assert.Contains("DetailedClassPage", trees[0]);
            Assert.Equal(1, Shown(trees[0], "餐饮"));
            Assert.Equal(0, Shown(trees[0], "餐厅"));
            Assert.Equal(1, Shown(trees[0], "影剧院"));
            Assert.Contains("ClassResultListPage", trees[1]);
            Assert.Equal(1, Shown(trees[1], "望江影剧院"));
            Assert.Equal(2, Regex.Matches(trees[1], "ListBoxItem").Count);
        }

        [Fact]
        public void MapLabelDetailGetsMoreInfoThenCallsSharesSearchesAroundRoutesAndKeeps()
        {
            // The department store's label, south-east of the map's centre once zoomed in.
            string output = PhoneRun.Accepted("pinch 240 400 100 300", "wait 2000", "tap 262 411", "wait 2500", "tap 240 355", "wait 1000", "tree",
                "tap-element MoreInfoButton", "wait 1500", "tree", "tap-element 024-23456784", "tap-element 分享", "tap-element 周边", "wait 500", "tree",
                "back", "wait 300", "tap-element 设为目的地", "wait 1000", "tree", "back", "wait 300", "tap-element 收藏", "wait 500", "tree");
            string[] trees = PhoneRun.Trees(output);

            Assert.Contains("POIDetailPage", trees[0]);
            Assert.Equal(1, Shown(trees[0], "长河百货大楼"));
            Assert.Equal(0, Shown(trees[0], "长河路1号"));
            Assert.Equal(1, Shown(trees[1], "长河路1号"));
            Assert.Contains("Button #MoreInfoButton \"更多\" (collapsed)", trees[1]);
            Assert.Contains("phone: PhoneCallTask PhoneNumber=024-23456784 DisplayName=长河百货大楼", output);
            Assert.Contains("phone: SmsComposeTask To= Body=名称:长河百货大楼", output);
            Assert.Contains("电话:024-23456784", output);
            Assert.Contains("ClassSearchPage", trees[2]);
            // The destination handed to the route page (back: the detail page again).
            Assert.Contains("TextBlock #DestPointTextBox \"长河百货大楼\"", trees[3]);
            // The favourite handed to the pack-away page, with the details matched.
            Assert.Contains("TextBox #txtBoxName \"长河百货大楼\"", trees[4]);
            Assert.Contains("TextBox #txtBoxTel \"024-23456784\"", trees[4]);
        }

        [Fact]
        public void MapLabelDetailAfterAnotherPlacesDetailStillMatchesItself()
        {
            // The department store's detail; around it, eating places, one's detail opened; back
            // on the store's detail, 更多 matches the store.
            string output = PhoneRun.Accepted("pinch 240 400 100 300", "wait 2000", "tap 262 411", "wait 2500", "tap 240 355", "wait 1000",
                "tap-element 周边", "wait 500", "tap-element 美食", "wait 1500", "tap-element 长河饭庄", "wait 3000", "tap 240 355", "wait 1000",
                "back", "wait 300", "back", "wait 300", "back", "wait 300", "back", "wait 300",
                "tap-element MoreInfoButton", "wait 1500", "tree");
            string tree = PhoneRun.Trees(output).Single();

            Assert.Contains("POIDetailPage", tree);
            Assert.Equal(1, Shown(tree, "长河百货大楼"));
            Assert.Equal(1, Shown(tree, "长河路1号"));
            Assert.Equal(0, Shown(tree, "长河饭庄"));
        }

        [Fact]
        public void LongPressBubbleOpensThePlacesDetailWhichSetsTheStart()
        {
            string output = PhoneRun.Accepted("hold 240 400", "wait 3000", "tap 240 340", "wait 1000", "tree",
                "tap-element 设为起始点", "wait 500", "tree");
            string[] trees = PhoneRun.Trees(output);

            // The city and the nearest district of the point held; as the start, with no
            // destination yet, back to the map.
            Assert.Contains("POIDetailPage", trees[0]);
            Assert.Equal(1, Shown(trees[0], "北京市老城区"));
            Assert.Contains("MainMapPage", trees[1]);
        }

        [Fact]
        public void BackDoorOpensOnLeftRightThreeTimesOnly()
        {
            string output = PhoneRun.Accepted("appbar 搜索", "wait 300",
                "tap-element BackDoorLeftButton", "tap-element BackDoorLeftButton", "tap-element BackDoorRightButton", "tree",
                "tap-element BackDoorLeftButton", "tap-element BackDoorRightButton", "tap-element BackDoorLeftButton",
                "tap-element BackDoorRightButton", "tap-element BackDoorLeftButton", "tap-element BackDoorRightButton", "wait 300", "tree");
            string[] trees = PhoneRun.Trees(output);

            Assert.Contains("NameSearchPage", trees[0]);
            Assert.Contains("BackDoorPage", trees[1]);
        }

        [Fact]
        public void PagesNothingOpensShowTheDetailAndTheAroundListHandedOn()
        {
            string output = PhoneRun.Accepted("appbar 搜索", "type SearchInfoTextBox 长河", "key SearchInfoTextBox Enter", "wait 2000",
                "tap-element 长河饭庄", "wait 3000", "tap 240 355", "wait 1000",
                "navigate WithoutGuidPOIDetailPage", "wait 500", "tree", "tap-element 分享", "back", "wait 300",
                "navigate AroundResultListPage", "wait 500", "tree", "appbar 切换显示", "wait 300", "tree");
            string[] trees = PhoneRun.Trees(output);

            Assert.Contains("TextBlock #HeaderText \"长河饭庄\"", trees[0]);
            Assert.Contains("phone: SmsComposeTask To= Body=名称:长河饭庄", output);
            Assert.Contains("AroundResultListPage", trees[1]);
            Assert.Contains("Pivot #DetailPivot (collapsed)", trees[2]);
        }
    }
}
