using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.RegularExpressions;
using Elnodor.LBS.DataBaseUpDater;
using Elnodor.LBS.Favorites;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Text;
using LbsServer;
using Microsoft.Phone.Data.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The favourites page with its groups and history, the pack-away page and the favourite's
    /// detail, from the start through PhoneHost: a favourite as the app's own component keeps it
    /// (written in this process's store, then copied into the phone's), the places whose details
    /// were opened.
    /// </summary>
    [Collection("IsolatedStore")]
    public class FavouritesPageTests
    {
        private static readonly string[] s_kept = { "Favorite1229.sdf" };

        [Fact]
        public void FavouriteRegroupedThroughPackAwayOpensItsDetailGroupDeleted()
        {
            // A database upgraded by two columns at once is written with its new version.
            new FavoriteDataContext(FavoriteDataContext.s_connectString).DeleteDatabase();
            using (var context = new FavoriteDataContext(FavoriteDataContext.s_connectString))
            {
                context.CreateDatabase();
                var updater = new FavoriteDBUpdater(context, 1);
                updater.AddColumn("Website");
                updater.AddColumn("Rating");
                updater.CheckVersion();
                Assert.Equal(1, context.CreateDatabaseSchemaUpdater().DatabaseSchemaVersion);
            }
            new FavoriteDataContext(FavoriteDataContext.s_connectString).DeleteDatabase();
            var map = new Map(new Screen());
            var text = new TextBlockTextGenerator();
            new FavoriteComponent(map, text).Add(new FavoriteItem
            {
                Content = "长河饭庄", FavoriteGroupName = "公司", Address = "长河路1号", PhoneNumber = "010-62345678", Longitude = 1137797305, Latitude = 384461580,
            });

            PhoneRun.WithStore(new Server(), (folder, port) =>
            {
                PhoneRun.Run(folder, port, "wait 500", "tap-element 接受", "wait 1000");
                string appFiles = Directory.GetDirectories(folder, "AppFiles", SearchOption.AllDirectories).Single();
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    foreach (string name in s_kept)
                    {
                        using (Stream from = store.OpenFile(name, FileMode.Open))
                        using (Stream to = File.Create(Path.Combine(appFiles, name)))
                        {
                            from.CopyTo(to);
                        }
                    }
                }

                string output = PhoneRun.Run(folder, port,
                    "wait 1500", "appbar 收藏夹", "wait 300", "tree",
                    // A new group; the favourite renamed and moved into it on the pack-away page.
                    "appbar 增加分组", "type groupTextBox 朋友们", "tap-element addGroupButton",
                    "hold-element 长河饭庄 编辑", "wait 300", "type txtBoxName 总店", "select TypeListPicker 3", "appbar 保存", "wait 300", "tree",
                    // On the map its bubble stands at the centre; a tap on it opens the detail.
                    "tap-element 长河饭庄总店", "wait 2000", "tap 240 343", "wait 500", "tree", "tap-element 分享",
                    "back", "wait 500", "answer OK", "hold-element 朋友们 删除分组", "wait 300", "tree");
                string[] trees = output.Split("> tree");

                Assert.Contains("TextBlock \"公司\"", trees[1]);
                Assert.Contains("Button \"长河饭庄\"", trees[1]);

                Assert.Contains("TextBlock \"朋友们\"", trees[2]);
                Assert.Contains("Button \"长河饭庄总店\"", trees[2]);
                Assert.DoesNotContain("TextBlock \"公司\"", trees[2]);

                Assert.Contains("FavoriteDetailPage", trees[3]);
                Assert.Contains("TextBlock #HeaderText \"长河饭庄总店\"", trees[3]);
                Assert.Contains("phone: SmsComposeTask To= Body=名称:长河饭庄总店", output);

                Assert.Contains("FavoritePage", trees[4]);
                Assert.DoesNotContain("长河饭庄总店", trees[4]);
                Assert.DoesNotContain("朋友们", trees[4]);
            });
        }

        [Fact]
        public void PlacesWhoseDetailsOpenedListedInHistoryNewestFirstOnceEachAfterARestartAndSteppedOnTheMap()
        {
            // From the name search's list: a place on the map, its bubble, its detail; back to the list.
            Func<string, string[]> open = name => new[] { "tap-element " + name, "wait 2000", "tap 240 355", "wait 1000", "back", "wait 500", "back", "wait 500" };
            string[] history = { "appbar 收藏夹", "wait 500", "select FavoritePivot 1", "tree" };
            PhoneRun.WithStore(new Server(), (folder, port) =>
            {
                string first = PhoneRun.Run(folder, port, new[] { "wait 500", "tap-element 接受", "wait 3000",
                    "appbar 搜索", "wait 500", "type SearchInfoTextBox 长河", "key SearchInfoTextBox Enter", "wait 2000" }
                    .Concat(open("长河饭庄")).Concat(open("长河银行ATM")).Concat(open("长河饭庄"))
                    .Concat(new[] { "back", "wait 500", "back", "wait 500" }).Concat(history).ToArray());
                // After a restart, the list and then, on the map, the back and forward buttons.
                string[] shots = { Path.Combine(folder, "back.png"), Path.Combine(folder, "forward.png") };
                string again = PhoneRun.Run(folder, port, new[] { "wait 1500" }.Concat(history).Concat(new[] { "appbar 切换显示", "wait 1500",
                    "tap 30 680", "wait 1500", "screenshot " + shots[0], "tap 120 680", "wait 1500", "screenshot " + shots[1] }).ToArray());

                foreach (string tree in new[] { PhoneRun.Trees(first)[0], PhoneRun.Trees(again)[0] })
                {
                    string listed = tree.Substring(tree.IndexOf("TextBlock \"今天\""));
                    Assert.Matches("(?s)TextBlock \"长河饭庄\".*TextBlock \"长河银行ATM\"", listed);
                    Assert.Single(Regex.Matches(listed, "TextBlock \"长河饭庄\""));
                }
                // Each step shows a place's bubble, the second at the other place.
                List<Color>[] steps = shots.Select(StartTests.ReadPng).ToArray();
                Assert.All(steps, screen => Assert.Contains(new Color(27, 161, 226), screen));
                Assert.NotEqual(steps[0], steps[1]);
            });
        }
    }

    /// <summary>
    /// Feedback, settings, the version and update pages, sharing and my location, each from the
    /// start through PhoneHost against LbsServer.
    /// </summary>
    public class PageJobTests
    {
        [Fact]
        public void FeedbackPageSendsTypedMessageAndListsItAgain()
        {
            string output = PhoneRun.Accepted(
                "appbar 反馈意见", "wait 1000", "type FeedbackTextBox 地图上缺少镜湖公园的入口", "appbar 发送", "wait 1500", "tree",
                "back", "wait 300", "appbar 反馈意见", "wait 1000", "tree");
            string[] trees = output.Split("> tree");

            Assert.Contains("TextBlock \"地图上缺少镜湖公园的入口\"", trees[1]);
            Assert.Contains("PhoneTextBox #FeedbackTextBox\n", trees[1]);
            Assert.Contains("TextBlock \"地图上缺少镜湖公园的入口\"", trees[2]);
        }

        [Fact]
        public void SettingsTurnTheMapDarkAndSetTheRouteTypes()
        {
            string shot = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            try
            {
                string output = PhoneRun.Accepted(new[]
                {
                    "appbar 设置", "wait 300", "select StylePicker 1", "select RGPicker 2", "select BusRGTypePicker 2", "back", "wait 2000",
                    "screenshot " + shot, "appbar 设置", "wait 300", "tree", "back", "wait 500",
                }.Concat(BusRouteTests.PickBothPoints).Concat(new[] { "tap-element CarButton", "wait 2000", "tree" }).ToArray());
                string[] trees = output.Split("> tree");

                Assert.True(StartTests.RoadPixels(shot, ColorSchemes.NightSchemes) > 300, "no night roads drawn");
                Assert.Contains("ListPicker #StylePicker \"地图色\" (selected 1)", trees[1]);
                Assert.Contains("ListPicker #RGPicker \"路线计算条件\" (selected 2)", trees[1]);
                Assert.Contains("ListPicker #BusRGTypePicker \"公交计算条件\" (selected 2)", trees[1]);
                // The car route is first worked out avoiding highways, as set.
                Assert.Contains("Button #AvoidHighWayRouteButton \"避开高速\" (collapsed)", trees[2]);
                Assert.Contains("Button #CommendCarRouteButton \"推荐路线\"\n", trees[2]);
            }
            finally
            {
                File.Delete(shot);
            }
        }

        [Fact]
        public void VersionPageLinksAndRecommendationAndMenuShareGoToBrowserAndSms()
        {
            string output = PhoneRun.Accepted(
                "appbar 分享软件", "appbar 帮助", "wait 300", "tap-element @悠悠地图", "tap-element 隐私政策", "tap-element 推荐给好友");

            Assert.Contains("phone: SmsComposeTask To= Body=我正在用悠悠手机地图", output);
            Assert.Contains("phone: WebBrowserTask Uri=http://www.mapapp.example/weibo", output);
            Assert.Contains("phone: WebBrowserTask Uri=http://www.mapapp.example/privacy-policy", output);
            // The recommendation ends with the manifest's product id.
            Assert.Matches(@"phone: SmsComposeTask To= Body=我正在用悠悠地图.*appid=\{2E7B8704-57A5-4D8A-A172-B1F09EE392C9\}", output);
        }

        [Fact]
        public void ForcedUpgradeOpensTheUpdatePageAndBackLeavesTheApp()
        {
            var server = new Server();
            server.Data.App = new Release
            {
                Version = "2.0.0.0", Code = 6, Name = "悠悠地图", Url = "http://www.mapapp.example/download?type=map", Level = 7, TipFrequency = 0,
                Title = "发现新版本", Description = "新版本更新了地图数据格式，请升级后使用。",
            };
            string output = PhoneRun.Fresh(server, "wait 1500", "tree", "tap-element 进入卖场", "back", "tree");

            Assert.Contains("UpdatePage", output);
            Assert.Contains("TextBlock \"新版本更新了地图数据格式，请升级后使用。\"", output);
            Assert.Contains("phone: WebBrowserTask Uri=http://www.mapapp.example/download?type=map", output);
            // The back key left the app: the script's last line never ran.
            Assert.Single(output.Split("> tree"), part => part.Contains("UpdatePage"));
            Assert.EndsWith("> back", output.TrimEnd());
        }

        [Fact]
        public void MyLocationAfterConsentThenGpsButtonModesTurnTheMapWithTheCompass()
        {
            string[] shots = Enumerable.Range(0, 5).Select(i => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png")).ToArray();
            try
            {
                string output = PhoneRun.Accepted(
                    "screenshot " + shots[0], "answer OK", "tap 40 550", "wait 500", "gps 41.7145 123.4680 300", "wait 1500", "screenshot " + shots[1],
                    "gps 41.7150 123.4680 1000", "wait 1500", "screenshot " + shots[4],
                    "compass 90", "wait 1500", "screenshot " + shots[2], "tap 40 550", "wait 1500", "screenshot " + shots[3]);
                List<Color>[] screens = shots.Select(StartTests.ReadPng).ToArray();

                Assert.Contains("phone: MessageBox [是否允许悠悠地图获取并使用您的位置？]", output);
                // The fix's accuracy circle, its shade as wide as the accuracy: 1000 m against 300 m.
                Assert.Equal(0, ShadeWidth(screens[0]));
                Assert.InRange((double)ShadeWidth(screens[4]) / ShadeWidth(screens[1]), 3, 4);
                // Heading up: the compass turns the east-west highway upright; north up: level again.
                Assert.True(HighwayIsLevel(screens[1]));
                Assert.False(HighwayIsLevel(screens[2]));
                Assert.True(HighwayIsLevel(screens[3]));
            }
            finally
            {
                foreach (string shot in shots)
                {
                    File.Delete(shot);
                }
            }
        }

        /// <summary>
        /// How far apart across the screen the accuracy circle's grey shade over the map's ground lies.
        /// </summary>
        private static int ShadeWidth(List<Color> screen)
        {
            var shaded = Enumerable.Range(0, screen.Count).Where(i => screen[i].R > 200 && screen[i].R < 230 && Math.Abs(screen[i].R - screen[i].B) < 10).ToList();
            return shaded.Count == 0 ? 0 : shaded.Max(i => i % 480) - shaded.Min(i => i % 480);
        }

        /// <summary>
        /// Whether the highway's orange pixels (also under the accuracy circle's shade) spread wider
        /// than high.
        /// </summary>
        private static bool HighwayIsLevel(List<Color> screen)
        {
            var points = Enumerable.Range(0, screen.Count).Where(i => screen[i].R > 150 && screen[i].G > 80 && screen[i].G < 175 && screen[i].B < 80).ToList();
            Assert.NotEmpty(points);
            return points.Max(i => i % 480) - points.Min(i => i % 480) > points.Max(i => i / 480) - points.Min(i => i / 480);
        }
    }
}
