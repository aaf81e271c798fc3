// Stand-in for the Windows Phone System.IO.IsolatedStorage.IsolatedStorageSettings: key/value
// settings kept as one file in the real isolated store, each value with its type.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings _application;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        // Loaded from the store on first use.
        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return _application ?? (_application = Load()); }
        }

        /// <summary>Stand-in only: drops the in-memory settings so the next use reads the store again.</summary>
        public static void Reset()
        {
            _application = null;
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (_values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        // Each value is written as [type name, JSON], so it reads back with the type it had.
        public void Save()
        {
            var entries = new Dictionary<string, string[]>();
            foreach (var pair in _values)
                entries[pair.Key] = new[] { pair.Value == null ? null : pair.Value.GetType().AssemblyQualifiedName, JsonConvert.SerializeObject(pair.Value) };
            lock (_values)
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
                writer.Write(JsonConvert.SerializeObject(entries));
        }

        private static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return settings;
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    var entries = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(reader.ReadToEnd());
                    foreach (var pair in entries)
                        settings._values[pair.Key] = pair.Value[0] == null ? null : JsonConvert.DeserializeObject(pair.Value[1], Type.GetType(pair.Value[0], true));
                }
            }
            return settings;
        }
    }
}
