using System;
using System.IO;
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
        /// The element trees the script printed, in order.
        /// </summary>
        private static string[] Trees(string output)
        {
            return output.Split("> tree").Skip(1).ToArray();
        }

        /// <summary>
        /// Shown (not collapsed) lines of a tree that hold the text.
        /// </summary>
        private static int Shown(string tree, string text)
        {
            return tree.Split('\n').Count(line => line.Contains("\"" + text + "\"") && !line.Contains("(collapsed)"));
        }

        [Fact]
        public void NameSearchPagesResultsShowsOneOnTheMapOpensItsDetailKeepsHistoryAndTakesTheCity()
        {
            // 40 more places named 长河 than a page (32) holds, with the data's five.
            var server = new Server(null);
            Poi model = server.Data.Pois[0];
            server.Data.Pois = server.Data.Pois.Concat(Enumerable.Range(1, 40).Select(i => new Poi
            {
                Id = 2000 + i, Name = "长河分店" + i, Type = model.Type, Act = model.Act,
                Pt = new[] { model.Pt[0] + i * 100, model.Pt[1] }, Addr = model.Addr, Post = model.Post, Tel = model.Tel,
            })).ToArray();
            int port = server.Start(0);
            string folder = Directory.CreateTempSubdirectory("valdevex-search").FullName;
            try
            {
                string output = PhoneRun.Run(folder, port, "wait 500", "tap-element 接受", "wait 3000",
                    "appbar 搜索", "type SearchInfoTextBox 长河", "key SearchInfoTextBox Enter", "wait 1500", "tree",
                    "tap-element 更多", "wait 1500", "tree",
                    "tap-element 长河饭庄", "wait 2000", "tree", "tap 240 355", "wait 1000", "tree",
                    "back", "back", "back", "back", "wait 300", "appbar 搜索", "wait 300", "tree", "tap-element 长河",
                    "tap-element CitySearchButton", "wait 300", "tap-element 江苏省", "tap-element 南京市", "wait 300",
                    "key SearchInfoTextBox Enter", "wait 1500", "tree");
                string[] trees = Trees(output);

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
            finally
            {
                server.Stop();
                Directory.Delete(folder, true);
            }
        }
    }
}
