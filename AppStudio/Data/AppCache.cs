using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;

namespace AppStudio.Data
{
    /// <summary>
    /// Keeps items as JSON in an isolated-storage file named by the key, e.g. the feed in "maincache".
    /// </summary>
    public static class AppCache
    {
        public static IEnumerable<T> GetItems<T>(string key)
        {
            return Read<List<T>>(key);
        }

        public static T GetItem<T>(string key)
        {
            return Read<T>(key);
        }

        public static void AddItems<T>(string key, IEnumerable<T> items)
        {
            var iso = IsolatedStorageFile.GetUserStoreForApplication();
            using (var writer = new StreamWriter(iso.CreateFile(key)))
            {
                writer.Write(JsonConvert.SerializeObject(items));
            }
        }

        /// <summary>
        /// What is stored under the key, or the type's default when nothing is.
        /// </summary>
        private static T Read<T>(string key)
        {
            var iso = IsolatedStorageFile.GetUserStoreForApplication();
            if (string.IsNullOrEmpty(key) || !iso.FileExists(key))
            {
                return default(T);
            }
            using (var reader = new StreamReader(iso.OpenFile(key, FileMode.Open)))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }
    }
}
