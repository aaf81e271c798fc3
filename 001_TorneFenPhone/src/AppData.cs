/*
 * Persists app data in isolated storage in two ways: typed objects serialized to files under a
 * data-cache directory, and small keyed values in the application settings store. AddList wraps a
 * list in CacheData and passes it to AddFile, and GetList reads it back through GetFile, so both
 * sides must use the same filename and element type. The path helpers create their directory the
 * first time they are asked and remember that in static flags. ClearLocalFile resets those flags
 * after wiping the store, so the next path request creates the directory again. Write and read
 * failures are swallowed, which leaves callers with no file or a null result.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Coding4Fun.Toolkit.Storage;
using System.Diagnostics;
using System.IO;

namespace TorneFen.Phone
{
    // AppSettings and AppData
    public sealed class AppData
    {
        public const string DataCacheDirectory = "DataCache";
        public const string ImageCacheDirectory = "ImageCache";
        /// <summary>
        /// Set by the path helpers once CreateDirectory has run, so later calls skip the storage
        /// check; only ClearLocalFile resets them to false.
        /// </summary>
        private static bool _isExistDataCache;
        private static bool _isExistImageCache;
        /// <summary>
        /// 默认数据缓存目录 + 传入的文件名
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>目录+文件名</returns>
        private static string GetDataCachePath(string filename)
        {
            // Only the first call in a run, or the first after ClearLocalFile, opens the store to
            // make sure the directory exists.
            if (!_isExistDataCache)
                _isExistDataCache = CreateDirectory(DataCacheDirectory);

            // For example "news.dat" becomes DataCache, then the platform directory separator,
            // then news.dat.
            return string.Format("{0}{1}{2}", DataCacheDirectory, Path.DirectorySeparatorChar, filename);
        }

        private static string GetImageCachePath(string filename)
        {
            // Works like GetDataCachePath, but for the image cache directory and with its own
            // existence flag.
            if (!_isExistImageCache)
                _isExistImageCache = CreateDirectory(ImageCacheDirectory);
            return string.Format("{0}{1}{2}", ImageCacheDirectory, Path.DirectorySeparatorChar, filename);
        }

        /// <summary>
        /// 以文件格式保存数据
        /// </summary>
        /// <typeparam name="TEntity">被保存的实体</typeparam>
        /// <param name="filename">文件名</param>
        /// <param name="entity">实体</param>
        public static void AddFile<TEntity>(string filename, TEntity entity)
        {
            try
            {
                // A null or empty name or a null entity writes nothing and tells the caller
                // nothing; exceptions from saving are also dropped by the empty catch.
                if (string.IsNullOrEmpty(filename) || entity == null)
                    return;

                Serializer.Save<TEntity>(GetDataCachePath(filename), entity, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 使用数据缓存类型，保存列表到IsolatedStorage
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="filename"></param>
        /// <param name="list"></param>
        public static void AddList<TEntity>(string filename, List<TEntity> list)
        {
            // A null or empty list is not saved at all, so an earlier file under the same name
            // stays in place.
            if (list.IsEmpty()) return;
            // Wrapping the list in CacheData gives it a class type with a parameterless
            // constructor, which GetFile's constraint needs when GetList reads it back.
            var data = new CacheData<TEntity>()
            {
                ListData = list
            };
            AddFile(filename, data);
        }

        public static List<TEntity> GetList<TEntity>(string filename)
        {
            var data = GetFile<CacheData<TEntity>>(filename);
            // A missing file, a failed read and an empty stored list all come back as null, never
            // as an empty list.
            return data == null || data.ListData.IsEmpty() ? null : data.ListData;
        }

        public static TEntity GetFile<TEntity>(string filename) where TEntity : class,new()
        {
            try
            {
                var watch = new Stopwatch();
                watch.Start();

                // Any exception while opening or deserializing becomes a null return through the
                // catch below.
                var entity = Serializer.Open<TEntity>(GetDataCachePath(filename), true);

                watch.Stop();
                return entity;
            }
            catch
            {
                return null;
            }
        }

        #region 属性保存

        /// <summary>
        /// 可以保存可序列化对象
        /// </summary>
        /// <typeparam name="T">propercity</typeparam>
        /// <param name="key">关键词</param>
        /// <param name="value">保存的值</param>
        public static void Add<T>(string key, T value)
        {
            try
            {
                // Overwrites an existing key or adds a new one, then saves the whole settings
                // store; any error is ignored.
                if (Setting.Contains(key))
                {
                    Setting[key] = value;
                }
                else
                {
                    Setting.Add(key, value);
                }
                Setting.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 尝试从IsolatedStorageSettings中获取值
        /// </summary>
        /// <typeparam name="T">目标对象</typeparam>
        /// <param name="key">键值</param>
        /// <param name="value">返回事例值</param>
        /// <returns>是否返回成功</returns>
        public static bool TryGet<T>(string key, out T value)
        {
            // Returns false and leaves value at its default when the key is missing.
            return Setting.TryGetValue(key, out value);
        }

        #endregion

        /// <summary>
        /// Serialized container for AddList and GetList: the file holds this object, not the bare
        /// list.
        /// </summary>
        public class CacheData<TEntity>
        {
            public List<TEntity> ListData { get; set; }
        }

        public static IsolatedStorageSettings Setting { get; private set; }
        public AppData()
        {
        }

        static readonly object _padlock = new object();

        static AppData()
        {
            // The static constructor binds Setting to the application's settings once, before any
            // static member is used.
            Setting = IsolatedStorageSettings.ApplicationSettings;
        }

        #region 文件操作

        public static long LocalFreeSpace()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Converts free bytes to whole kilobytes by integer division; for example 5,000
                // bytes gives 4.
                return store.AvailableFreeSpace/1024;
            }
        }

        public static void ClearLocalFile()
        {
            using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Deletes the whole user store, not only the cache directories, so both existence
                // flags are cleared and the next path request creates the directory again.
                isoFile.Remove();
                _isExistDataCache = _isExistImageCache = false;
            }
        }

        public static void ClearDataCache()
        {
            using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isoFile.DirectoryExists(DataCacheDirectory))
                {
                    try
                    {
                        // Only files directly inside the data cache directory are listed and
                        // deleted. The first delete that throws ends the loop silently.
                        var fileNames = isoFile.GetFileNames("DataCache/*");
                        foreach (var fileName in fileNames)
                        {
                            isoFile.DeleteFile(string.Format("{0}{1}{2}", DataCacheDirectory,
                                                                Path.DirectorySeparatorChar, fileName));
                        }
                    }
                    catch
                    {

                    }
                }


            }
        }

        /// <summary>
        /// Returns true whether the directory already existed or was just created; a failure to
        /// create throws instead of returning false.
        /// </summary>
        public static bool CreateDirectory(string dir)
        {
            using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isoFile.DirectoryExists(dir))
                    return true;

                isoFile.CreateDirectory(dir);
            }
            return true;
        }


        #endregion
    }
}
