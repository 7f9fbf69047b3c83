/*
 * Prepares schema changes for the favorites database. The constructor takes a schema updater from
 * the data context and stores the target version. AddColumn queues a FavoriteItem column only
 * while the stored schema version is below that target. A private helper maps favorite types to
 * group name strings.
 */
using System;
using Microsoft.Phone.Data.Linq;
using Elnodor.LBS.Favorites;

namespace Elnodor.LBS.DataBaseUpDater
{
    public class FavoriteDBUpdater : DatabaseUpdater
    {
        private FavoriteDataContext m_dataContext;

        public FavoriteDBUpdater(FavoriteDataContext dataContext, int newDBVersion)
        {
            m_dbUpdater = dataContext.CreateDatabaseSchemaUpdater();
            m_newDBVerson = newDBVersion;
            m_dataContext = dataContext;
        }
        public override void AddColumn(string columnName)
        {
            int dbVersion = m_dbUpdater.DatabaseSchemaVersion;
            // A column is added only for databases older than the target. For example, stored
            // version 1 with target 2 adds it, while stored version 2 skips it.
            if (dbVersion < m_newDBVerson)
            {
                m_dbUpdater.AddColumn<FavoriteItem>(columnName);
            }
        }
        public override void AddIndex(string indexName)
        {
            throw new System.NotImplementedException();
        }


        private string ConvertFavorityTypeToFavoriteGroupName(FavoriteType type)
        {
            switch (type)
            {
                case FavoriteType.Home:
                    return "家";
                case FavoriteType.Foods:
                    return "餐饮";
                case FavoriteType.Friend:
                    return "好友地址";
                case FavoriteType.Game:
                    return "游乐场所";
                case FavoriteType.Other:
                    return "其他兴趣点";
                case FavoriteType.TeleEye:
                    return "电子眼";
                // Any type without a mapped name throws ArgumentException instead of returning a
                // fallback name.
                default:
                    throw new System.ArgumentException("ConvertFavorityTypeToFavoriteGroupName");
            }
        }

    }
}
