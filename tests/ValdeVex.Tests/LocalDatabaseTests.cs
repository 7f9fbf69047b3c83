using System;
using System.Linq;
using Elnodor.LBS.DataBaseUpDater;
using Elnodor.LBS.Favorites;
using Elnodor.LBS.History;
using Microsoft.Phone.Data.Linq;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// Favourites and history kept in the isolated store through 004's data contexts (fixed
    /// file names: keep every test that opens them in this collection).
    /// </summary>
    [Collection("IsolatedStore")]
    public class LocalDatabaseTests
    {
        [Fact]
        public void NewFavoriteDatabaseIsUpdatedToVersionOneAndReopensWithItsItems()
        {
            // As FavoriteComponent.Load does it: a new database gets its version, an existing one
            // only the column a version below 1 lacks.
            var context = new FavoriteDataContext(FavoriteDataContext.s_connectString);
            if (context.DatabaseExists())
            {
                context.DeleteDatabase();
            }
            Assert.False(context.DatabaseExists());
            context.CreateDatabase();
            new FavoriteDBUpdater(context, 1).CheckVersion();
            context.FavoriteItems.InsertOnSubmit(new FavoriteItem
            {
                Content = "天安门", FavoriteType = FavoriteType.Friend, Longitude = 1072836813, Latitude = 367869582,
                FavoriteGroupName = "好友地址",
            });
            context.SubmitChanges();
            context.Dispose();

            context = new FavoriteDataContext(FavoriteDataContext.s_connectString);
            Assert.True(context.DatabaseExists());
            var updater = new FavoriteDBUpdater(context, 1);
            updater.AddColumn("FavoriteGroupName");
            updater.Execute();

            Assert.Equal(1, context.CreateDatabaseSchemaUpdater().DatabaseSchemaVersion);
            FavoriteItem item = (from i in context.FavoriteItems select i).Single();
            Assert.Equal(1, item.Id);
            Assert.Equal(FavoriteType.Friend, item.FavoriteType);
            Assert.Equal("好友地址", item.FavoriteGroupName);
        }

        [Fact]
        public void HistoryRowsGetIdsAndPersistChangesAcrossContexts()
        {
            var first = new HistoryDataContext(HistoryDataContext.s_connectString);
            if (first.DatabaseExists())
            {
                first.DeleteDatabase();
            }
            first.CreateDatabase();
            var time = new DateTime(2012, 3, 4, 5, 6, 7);
            first.HistoryItems.InsertOnSubmit(new HistoryItem { Name = "A", Longitude = 10, Latitude = 20, HistoryTime = time });
            first.HistoryItems.InsertOnSubmit(new HistoryItem { Name = "B", Longitude = 30, Latitude = 40, HistoryTime = time });
            first.SubmitChanges();

            var second = new HistoryDataContext(HistoryDataContext.s_connectString);
            HistoryItem[] items = second.HistoryItems.OrderBy(i => i.Id).ToArray();
            Assert.Equal(new[] { 1, 2 }, items.Select(i => i.Id));
            Assert.Equal(new[] { "A", "B" }, items.Select(i => i.Name));
            Assert.Equal(time, items[0].HistoryTime);
            Assert.Same(items[0], second.HistoryItems.First(i => i.Id == 1));
            items[0].Name = "A2";
            second.HistoryItems.DeleteOnSubmit(items[1]);
            second.SubmitChanges();

            HistoryItem left = new HistoryDataContext(HistoryDataContext.s_connectString).HistoryItems.Single();
            Assert.Equal("A2", left.Name);
            Assert.Equal(20, left.Latitude);
        }
    }
}
