// Part of the stand-in for LINQ to SQL (phone SDK), for this project's phone host: the contents of
// one "isostore:/X.sdf" database, kept as JSON in the file X.sdf of the isolated store: the schema
// version and, per table, its columns, the last identity value and the rows.
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace System.Data.Linq
{
    /// <summary>
    /// Holds one database as a JSON object in the isolated store: Read loads the whole file, Write
    /// recreates it, and GetTable throws for an unknown table. The options let NaN and Infinity
    /// values round-trip as named literals.
    /// </summary>
    internal sealed class DatabaseFile
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        public int Version { get; set; }
        public Dictionary<string, TableData> Tables { get; set; } = new Dictionary<string, TableData>();

        internal sealed class TableData
        {
            public List<string> Columns { get; set; } = new List<string>();
            public int Identity { get; set; }
            public List<Dictionary<string, JsonElement>> Rows { get; set; } = new List<Dictionary<string, JsonElement>>();
        }

        public TableData GetTable(string name)
        {
            TableData table;
            if (!Tables.TryGetValue(name, out table))
            {
                throw new InvalidOperationException("The specified table does not exist. [ " + name + " ]");
            }
            return table;
        }

        public static bool Exists(string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(fileName);
            }
        }

        public static void Delete(string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile(fileName);
            }
        }

        public static DatabaseFile Read(string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(fileName, FileMode.Open, FileAccess.Read))
            {
                return JsonSerializer.Deserialize<DatabaseFile>(stream, Options);
            }
        }

        public void Write(string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(fileName))
            {
                JsonSerializer.Serialize(stream, this, Options);
            }
        }
    }
}
