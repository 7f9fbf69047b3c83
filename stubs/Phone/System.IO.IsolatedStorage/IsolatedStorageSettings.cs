// Stand-in for the phone SDK's System.IO.IsolatedStorage.IsolatedStorageSettings, for this project's
// phone host: the app's key/value settings, kept in the file "__ApplicationSettings" of the
// isolated store (each value with its type name, as JSON of its public properties and fields, as
// the phone's serializer keeps them) and read back on first use.
using System.Collections.Generic;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FILE_NAME = "__ApplicationSettings";

        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        private static IsolatedStorageSettings s_applicationSettings;

        private readonly Dictionary<string, object> m_settings = new Dictionary<string, object>();

        /// <summary>One stored setting: its value's type and the value as JSON.</summary>
        private sealed class Entry
        {
            public string Type { get; set; }
            public JsonElement Value { get; set; }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (s_applicationSettings == null)
                {
                    s_applicationSettings = new IsolatedStorageSettings();
                    s_applicationSettings.Load();
                }
                return s_applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return m_settings[key]; }
            set { m_settings[key] = value; }
        }

        public void Add(string key, object value)
        {
            m_settings.Add(key, value);
        }

        public bool Contains(string key)
        {
            return m_settings.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return m_settings.Remove(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (m_settings.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Settings reach the file only when Save is called. Nothing here saves them when the
        /// application closes, as the phone saves its settings then.
        /// </summary>
        public void Save()
        {
            Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
            foreach (KeyValuePair<string, object> pair in m_settings)
            {
                Type type = pair.Value == null ? typeof(object) : pair.Value.GetType();
                entries[pair.Key] = new Entry
                {
                    Type = type.AssemblyQualifiedName,
                    Value = JsonSerializer.SerializeToElement(pair.Value, type, s_options),
                };
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FILE_NAME))
            {
                JsonSerializer.Serialize(stream, entries);
            }
        }

        private void Load()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FILE_NAME))
                {
                    return;
                }
                Dictionary<string, Entry> entries;
                using (Stream stream = store.OpenFile(FILE_NAME, FileMode.Open))
                {
                    entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(stream);
                }
                foreach (KeyValuePair<string, Entry> pair in entries)
                {
                    Type type = Type.GetType(pair.Value.Type) ?? FindType(pair.Value.Type);
                    if (type != null)
                    {
                        m_settings[pair.Key] = pair.Value.Value.Deserialize(type, s_options);
                    }
                }
            }
        }

        /// <summary>Looks a type up by its full name in the loaded assemblies.</summary>
        private static Type FindType(string assemblyQualifiedName)
        {
            string fullName = assemblyQualifiedName.Split(',')[0];
            foreach (Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
