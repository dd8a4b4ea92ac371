// Stand-in for Silverlight's System.IO.IsolatedStorage.IsolatedStorageSettings: a key-value store with
// Silverlight's rules (Add throws on a key already there, a missing key throws on read) that Save persists
// in the application's isolated storage, each value with its type so that it reads back as it was stored.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings _applicationSettings;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return _applicationSettings ?? (_applicationSettings = Load()); }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key) { return _values.ContainsKey(key); }

        public void Add(string key, object value) { _values.Add(key, value); }

        public bool Remove(string key) { return _values.Remove(key); }

        public void Save()
        {
            var stored = new JObject();
            foreach (var pair in _values)
            {
                // Values are written as Json.NET JSON tagged with their type name, where
                // Silverlight writes them with DataContractSerializer, so a value reads back only
                // if Json.NET can round-trip it.
                stored[pair.Key] = pair.Value == null ? null : new JObject
                {
                    ["type"] = pair.Value.GetType().AssemblyQualifiedName,
                    ["value"] = JToken.FromObject(pair.Value)
                };
            }
            using (var file = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName))
            using (var writer = new StreamWriter(file))
            {
                writer.Write(stored.ToString());
            }
        }

        private static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName))
            {
                return settings;
            }
            using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
            {
                foreach (var pair in JObject.Parse(reader.ReadToEnd()))
                {
                    settings._values[pair.Key] = pair.Value.Type == JTokenType.Null ? null
                        : pair.Value["value"].ToObject(Type.GetType((string)pair.Value["type"]));
                }
            }
            return settings;
        }
    }
}
