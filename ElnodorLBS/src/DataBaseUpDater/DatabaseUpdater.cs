/*
 * Base for schema upgrades of a local LINQ to SQL database. Subclasses supply m_dbUpdater, the
 * target version m_newDBVerson, and the AddColumn and AddIndex steps; CheckVersion then runs the
 * updater when the versions differ.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Data.Linq;
using Elnodor.LBS.Favorites;

namespace Elnodor.LBS.DataBaseUpDater
{
    public abstract class DatabaseUpdater
    {
        protected DatabaseSchemaUpdater m_dbUpdater;
        protected int m_newDBVerson;
        public abstract void AddColumn(string columnPropertyName);
        public abstract void AddIndex(string indexName);

        /// <summary>
        /// Any difference from the target, lower or higher, stores the new version and calls
        /// Execute; equal versions execute nothing.
        /// </summary>
        public void CheckVersion()
        {
            var dbVersion = m_dbUpdater.DatabaseSchemaVersion;
            if (dbVersion != m_newDBVerson)
            {
                m_dbUpdater.DatabaseSchemaVersion = m_newDBVerson;
                Execute();
            }
        }
        public void Execute()
        {
            m_dbUpdater.Execute();
        }


    }
}
