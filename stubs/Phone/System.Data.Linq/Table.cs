// Stand-in for LINQ to SQL's System.Data.Linq.Table<T> (phone SDK), for this project's phone host:
// the rows of one entity type in a DataContext's database file. Enumerating (and LINQ over it)
// reads the committed rows and hands back one instance per primary key for the context's life;
// InsertOnSubmit/DeleteOnSubmit wait for SubmitChanges, which numbers IsDbGenerated keys. A query
// or submit fails, as the phone's database does, when the entity has a [Column] the table lacks.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;

namespace System.Data.Linq
{
    internal interface ITable
    {
        string Name { get; }
        List<string> ColumnNames();
        void Submit(DatabaseFile database);
    }

    public sealed class Table<TEntity> : IQueryable<TEntity>, ITable where TEntity : class
    {
        /// <summary>
        /// Only properties marked [Column] become columns here. A [Column] field is ignored, even
        /// though the attribute allows fields and LINQ to SQL maps them.
        /// </summary>
        private static readonly PropertyInfo[] s_columns = typeof(TEntity).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(p => p.GetCustomAttribute<ColumnAttribute>() != null).ToArray();
        private static readonly PropertyInfo s_key = s_columns
            .FirstOrDefault(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);

        private readonly DataContext m_context;
        private readonly Dictionary<object, TEntity> m_loaded = new Dictionary<object, TEntity>();
        private readonly List<TEntity> m_inserts = new List<TEntity>();
        private readonly List<TEntity> m_deletes = new List<TEntity>();
        private readonly IQueryable<TEntity> m_query;

        internal Table(DataContext context)
        {
            m_context = context;
            // LINQ over the table runs in memory through LINQ to Objects, on rows read afresh at
            // each enumeration. Any operator works this way. LINQ to SQL instead translates the
            // query to SQL and rejects operators it cannot translate.
            m_query = Rows().AsQueryable();
        }

        public string Name
        {
            get { return typeof(TEntity).Name; }
        }

        public void InsertOnSubmit(TEntity entity)
        {
            m_inserts.Add(entity);
        }

        public void DeleteOnSubmit(TEntity entity)
        {
            // Entities are tracked by reference, whatever their Equals says.
            int index = m_inserts.FindIndex(e => ReferenceEquals(e, entity));
            if (index >= 0)
            {
                m_inserts.RemoveAt(index);
                return;
            }
            if (!m_loaded.Values.Any(e => ReferenceEquals(e, entity)))
            {
                throw new InvalidOperationException("Cannot remove an entity that has not been attached.");
            }
            m_deletes.Add(entity);
        }

        #region IQueryable

        public Type ElementType
        {
            get { return typeof(TEntity); }
        }

        public Expression Expression
        {
            get { return m_query.Expression; }
        }

        public IQueryProvider Provider
        {
            get { return m_query.Provider; }
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return Rows().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ITable

        List<string> ITable.ColumnNames()
        {
            return s_columns.Select(p => p.Name).ToList();
        }

        void ITable.Submit(DatabaseFile database)
        {
            if (m_inserts.Count == 0 && m_deletes.Count == 0 && m_loaded.Count == 0)
            {
                return;
            }
            DatabaseFile.TableData table = database.GetTable(Name);
            CheckColumns(table);
            foreach (TEntity entity in m_deletes)
            {
                object key = s_key.GetValue(entity);
                table.Rows.RemoveAll(row => KeyOf(row).Equals(key));
                m_loaded.Remove(key);
            }
            m_deletes.Clear();
            foreach (KeyValuePair<object, TEntity> pair in m_loaded)
            {
                int index = table.Rows.FindIndex(row => KeyOf(row).Equals(pair.Key));
                if (index >= 0)
                {
                    table.Rows[index] = ToRow(pair.Value, table);
                }
            }
            foreach (TEntity entity in m_inserts)
            {
                if (s_key.GetCustomAttribute<ColumnAttribute>().IsDbGenerated)
                {
                    s_key.SetValue(entity, ++table.Identity);
                }
                table.Rows.Add(ToRow(entity, table));
                m_loaded[s_key.GetValue(entity)] = entity;
            }
            m_inserts.Clear();
        }

        #endregion

        private IEnumerable<TEntity> Rows()
        {
            DatabaseFile.TableData table = DatabaseFile.Read(m_context.FileName).GetTable(Name);
            CheckColumns(table);
            foreach (Dictionary<string, JsonElement> row in table.Rows)
            {
                object key = KeyOf(row);
                TEntity entity;
                if (!m_loaded.TryGetValue(key, out entity))
                {
                    entity = Activator.CreateInstance<TEntity>();
                    foreach (PropertyInfo column in s_columns)
                    {
                        column.SetValue(entity, row[column.Name].Deserialize(column.PropertyType, DatabaseFile.Options));
                    }
                    m_loaded.Add(key, entity);
                }
                yield return entity;
            }
        }

        private static object KeyOf(Dictionary<string, JsonElement> row)
        {
            return row[s_key.Name].Deserialize(s_key.PropertyType, DatabaseFile.Options);
        }

        private static Dictionary<string, JsonElement> ToRow(TEntity entity, DatabaseFile.TableData table)
        {
            Dictionary<string, JsonElement> row = new Dictionary<string, JsonElement>();
            foreach (PropertyInfo column in s_columns)
            {
                row[column.Name] = JsonSerializer.SerializeToElement(column.GetValue(entity), column.PropertyType, DatabaseFile.Options);
            }
            return row;
        }

        private static void CheckColumns(DatabaseFile.TableData table)
        {
            foreach (PropertyInfo column in s_columns)
            {
                if (!table.Columns.Contains(column.Name))
                {
                    throw new InvalidOperationException("The column name is not valid. [ Column name = " + column.Name + " ]");
                }
            }
        }
    }
}
