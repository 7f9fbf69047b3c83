// Stand-in for the phone SDK's Microsoft.Phone.Data.Linq.DatabaseSchemaUpdater, for this project's
// phone host: reads the schema version of an existing database file; a new version and added
// columns are written by Execute.
using System;
using System.Collections.Generic;
using System.Data.Linq;

namespace Microsoft.Phone.Data.Linq
{
    /// <summary>
    /// Reads the file's version when made; AddColumn queues columns under the entity type's name,
    /// and Execute rereads the file, stores the version, appends each queued column and rewrites
    /// it.
    /// </summary>
    public sealed class DatabaseSchemaUpdater
    {
        private readonly DataContext m_context;
        private readonly List<KeyValuePair<string, string>> m_addedColumns = new List<KeyValuePair<string, string>>();

        internal DatabaseSchemaUpdater(DataContext context)
        {
            m_context = context;
            DatabaseSchemaVersion = DatabaseFile.Read(context.FileName).Version;
        }

        public int DatabaseSchemaVersion { get; set; }

        public void AddColumn<T>(string columnPropertyName)
        {
            m_addedColumns.Add(new KeyValuePair<string, string>(typeof(T).Name, columnPropertyName));
        }

        public void Execute()
        {
            DatabaseFile database = DatabaseFile.Read(m_context.FileName);
            database.Version = DatabaseSchemaVersion;
            foreach (KeyValuePair<string, string> column in m_addedColumns)
            {
                List<string> columns = database.GetTable(column.Key).Columns;
                if (columns.Contains(column.Value))
                {
                    throw new InvalidOperationException("The column already exists. [ Column name = " + column.Value + " ]");
                }
                columns.Add(column.Value);
            }
            m_addedColumns.Clear();
            database.Write(m_context.FileName);
        }
    }
}
