// Stand-in for LINQ to SQL's System.Data.Linq.DataContext (phone SDK), for this project's phone
// host: a database "isostore:/X.sdf" is the file X.sdf of the isolated store (see DatabaseFile).
// The constructor fills the derived context's Table<T> fields and properties; queries read the
// committed rows; SubmitChanges writes inserts, deletes and the current values of the entities
// this context has read.
using System.Collections.Generic;
using System.Reflection;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        private const string ISOSTORE = "isostore:";

        private readonly Dictionary<Type, ITable> m_tables = new Dictionary<Type, ITable>();

        /// <summary>The database's file name in the isolated store.</summary>
        internal string FileName { get; private set; }

        public DataContext(string fileOrConnection)
        {
            string name = fileOrConnection;
            int index = name.IndexOf(ISOSTORE, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                name = name.Substring(index + ISOSTORE.Length);
            }
            FileName = name.Split(';')[0].Trim().TrimStart('/');

            MethodInfo getTable = typeof(DataContext).GetMethod("GetTable");
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    field.SetValue(this, getTable.MakeGenericMethod(field.FieldType.GetGenericArguments()).Invoke(this, null));
                }
            }
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanWrite && property.PropertyType.IsGenericType
                    && property.PropertyType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    property.SetValue(this, getTable.MakeGenericMethod(property.PropertyType.GetGenericArguments()).Invoke(this, null));
                }
            }
        }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            ITable table;
            if (!m_tables.TryGetValue(typeof(TEntity), out table))
            {
                table = new Table<TEntity>(this);
                m_tables.Add(typeof(TEntity), table);
            }
            return (Table<TEntity>)table;
        }

        public bool DatabaseExists()
        {
            return DatabaseFile.Exists(FileName);
        }

        /// <summary>Creates the file with an empty table per Table member, at schema version 0.</summary>
        public void CreateDatabase()
        {
            if (DatabaseExists())
            {
                throw new InvalidOperationException("Database already exists: " + FileName);
            }
            DatabaseFile database = new DatabaseFile();
            foreach (ITable table in m_tables.Values)
            {
                database.Tables[table.Name] = new DatabaseFile.TableData { Columns = table.ColumnNames() };
            }
            database.Write(FileName);
        }

        public void DeleteDatabase()
        {
            DatabaseFile.Delete(FileName);
        }

        public void SubmitChanges()
        {
            DatabaseFile database = DatabaseFile.Read(FileName);
            foreach (ITable table in m_tables.Values)
            {
                table.Submit(database);
            }
            database.Write(FileName);
        }

        public void Dispose()
        {
        }
    }
}
