using System;
using System.Data.Linq;
using System.IO.IsolatedStorage;
using System.Linq;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using Elnodor.LBS.FeedBack;
using Elnodor.LBS.Favorites;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;
using Microsoft.Phone.Data.Linq;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The location library's components that keep the user's things in the isolated store:
    /// favourites and their groups, feedback, tracks; each read back by a new component,
    /// as after a restart.
    /// </summary>
    [Collection("IsolatedStore")]
    public class LocalComponentTests : IClassFixture<LbsProtocolTests.ServerFixture>
    {
        private readonly ushort m_port;
        private readonly Map m_map = new Map(new Screen());
        private readonly TextBlockTextGenerator m_text = new TextBlockTextGenerator();

        public LocalComponentTests(LbsProtocolTests.ServerFixture fixture)
        {
            m_port = fixture.Port;
        }

        private static void Reset(DataContext context)
        {
            if (context.DatabaseExists())
            {
                context.DeleteDatabase();
            }
        }

        [Fact]
        public void FavouritesAndTheirGroupsAreKeptAddedChangedAndDeleted()
        {
            Reset(new FavoriteDataContext(FavoriteDataContext.s_connectString));
            Reset(new FavoriteDataGroupContext(FavoriteDataGroupContext.s_connectString));
            new FavoriteComponent(m_map, m_text).Add(new FavoriteItem
            {
                Content = "长河饭庄", FavoriteType = FavoriteType.Foods, Longitude = 1137797305, Latitude = 384461580, FavoriteGroupName = "餐饮",
            });

            // A new database gets the version FavoriteComponent's updater sets.
            Assert.Equal(1, new FavoriteDataContext(FavoriteDataContext.s_connectString).CreateDatabaseSchemaUpdater().DatabaseSchemaVersion);

            // After a restart the favourite is there; it is changed, then deleted.
            var favorites = new FavoriteComponent(m_map, m_text);
            FavoriteItem item = favorites.FavoriteItems.Single();
            Assert.Equal(new object[] { "长河饭庄", FavoriteType.Foods, 1137797305, "餐饮" }, new object[] { item.Content, item.FavoriteType, item.Longitude, item.FavoriteGroupName });
            item.Content = "长河老饭庄";
            favorites.Modify(item);
            Assert.Equal("长河老饭庄", new FavoriteComponent(m_map, m_text).FavoriteItems.Single().Content);

            // The first groups: the fixed three and those of the favourites' types.
            var groups = new FavoriteGroupComponent(favorites);
            Assert.Equal(new[] { "家", "公司", "电子眼", "餐饮" }, groups.FavoriteItems.Select(g => g.GroupName));
            groups.Add(new FavoriteGroupItem { GroupName = "同学" });
            FavoriteGroupItem renamed = groups.FavoriteItems.Single(g => g.GroupName == "公司");
            renamed.GroupName = "单位";
            groups.Update(renamed);
            groups.Delete(groups.FavoriteItems.Single(g => g.GroupName == "电子眼"));
            Assert.Equal(new[] { "单位", "同学", "家", "餐饮" }.OrderBy(n => n), new FavoriteGroupComponent(favorites).FavoriteItems.Select(g => g.GroupName).OrderBy(n => n));

            favorites.Delete(item);
            Assert.Empty(new FavoriteComponent(m_map, m_text).FavoriteItems);
        }

        [Fact]
        public void FeedbackSentIsGotBackAndKeptLocally()
        {
            Reset(new FeedBackDataContext(FeedBackDataContext.s_connectString));
            string uuid = Guid.NewGuid().ToString();
            var feedback = new FeedBackComponent("127.0.0.1", m_port, "YOUR_APP_KEY", uuid, 5);

            var sent = LbsProtocolTests.Call<FeedbackSendProtocol.Args, FeedbackSendProtocol.Result<bool>>(cb => feedback.AsyncSendMessage("地图上缺少镜湖公园的入口 & 出口", cb));
            Assert.Equal(ProtocolResultType.Success, sent.ResultType);
            var got = LbsProtocolTests.Call<FeedbackGetProtocol.Args, FeedbackGetProtocol.Result>(cb => feedback.AsyncGetMessage(cb));
            // Kept as the feedback page keeps what it gets, the last first.
            for (int i = got.Content.Length - 1; i >= 0; i--)
            {
                feedback.Add(got.Content[i]);
            }

            FeedBackItem kept = new FeedBackComponent("127.0.0.1", m_port, "YOUR_APP_KEY", uuid, 5).FeedBackItems.Single();
            Assert.Equal("地图上缺少镜湖公园的入口 & 出口", kept.Content);
            Assert.True(kept.IsSelf);
            // The next get asks only for what came after it.
            Assert.Empty(LbsProtocolTests.Call<FeedbackGetProtocol.Args, FeedbackGetProtocol.Result>(cb => feedback.AsyncGetMessage(cb)).Content);
        }

        [Fact]
        public void RecordedTrackKeepsTheFixesBetweenBeginAndEndAndIsRenamedAndDeleted()
        {
            const string DIR = "TrackTests";
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string name in store.DirectoryExists(DIR) ? store.GetFileNames(DIR + "/*") : new string[0])
                {
                    store.DeleteFile(DIR + "/" + name);
                }
                var track = new TrackComponent(m_map, DIR);
                var start = new DateTime(2012, 5, 6, 7, 8, 9);
                // Distances from the start as the GPS reports them, fed before, while and after
                // recording: each point keeps the way from the reading before it.
                track.Add(1137736305, 384461580, 55);
                track.Begin(start);
                track.Add(1137797305, 384461580, 120);
                track.Add(1137858305, 384459925, 185);
                track.Add(1137891578, 384453301, 250);
                track.End();
                track.Add(1137950000, 384453301, 320);

                // The map thins the track by the way between its points, 61000 units for the
                // first step east.
                Assert.Equal(61000f, TrackPoint.CalculateDistance(new TrackPoint { Longitude = 1137797305, Latitude = 384461580 },
                    new TrackPoint { Longitude = 1137736305, Latitude = 384461580 }));

                // Three points and 195 m, in the file's name as the list reads it back.
                Assert.Equal(new[] { "足迹." + start.Ticks + ".195.3.navtrack" }, store.GetFileNames(DIR + "/*"));
                var again = new TrackComponent(m_map, DIR);
                TrackItem saved = again.TrackItemCollection.Single();
                Assert.Equal(start, saved.DateTime);
                Assert.Equal(195, saved.Distance);

                // Renamed before its points are read, then shown on the map: after a restart it
                // is listed once, under its year.
                again.EditTrackItemName(saved, "晨跑");
                again.DrawTrackItem(saved);
                TrackInCategory year = new TrackByCategory(new TrackComponent(m_map, DIR)).Single();
                Assert.Equal("2012", year.Key);
                Assert.Equal("晨跑", year.Single().Name);
                again.Delete(saved);
                Assert.Empty(new TrackComponent(m_map, DIR).TrackItemCollection);
            }
        }
    }
}
