// Stand-in for the Coding4Fun toolkit's Storage.Serializer: objects saved as JSON files in the
// isolated store.
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;

namespace Coding4Fun.Toolkit.Storage
{
    public static class Serializer
    {
        // The flag the callers pass is accepted; files are always JSON here.
        public static void Save<T>(string path, T obj, bool useJson)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.OpenFile(path, FileMode.Create)))
                writer.Write(JsonConvert.SerializeObject(obj));
        }

        // A missing file throws, as opening it does.
        public static T Open<T>(string path, bool useJson) where T : class, new()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(store.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }
    }
}
