/*
 * Holds app-wide static settings (default city, default car serial, small-picture flag, a
 * free-space baseline) and checks the network. City, serial and flag are read from AppData on the
 * first get and then kept in static fields. Each setter saves to AppData before updating its
 * field, so later gets in the same run use memory only. The network helpers read the live platform
 * state on every call.
 */
using System;
using TorneFen.Phone.Model;
using Microsoft.Phone.Net.NetworkInformation;

namespace TorneFen.Phone
{
    /// <summary>
    /// 应用程序配置
    /// </summary>
    /// <remarks>可用于统一发布的时配置，例如开启或关闭调试模式</remarks>
    public class AppConfig
    {
        public static Feed.Product CurrentProduct { get; set; }

        public static string CurrentChannel { get; set; }
        #region 超级

        /// <summary>
        /// 小图模式
        /// </summary>
        private const string SmallPictureKey = "SmallPictureKey";

        /// <summary>
        /// Null until DefaultCity is first read; after that it holds the loaded or assigned city
        /// for the rest of the run.
        /// </summary>
        private static City _defaultCity = null;
        public static City DefaultCity
        {
            get { return _defaultCity ?? (_defaultCity = GetDefaultCity()); }
            set
            {
                // The runtime type name of value is the storage key, so value must not be null;
                // the save happens before the field changes.
                AppData.AddFile(value.GetType().Name, value);
                _defaultCity = value;
            }
        }

        private static CarSerial _defaultCarSerial;

        public static CarSerial DefaultCarSerial
        {
            get { return _defaultCarSerial ?? (_defaultCarSerial = GetDefaultCarSerial()); }
            set
            {
                AppData.AddFile(value.GetType().Name, value);
                _defaultCarSerial = value;
            }
        }

        /// <summary>
        /// A missing file or any read error gives a new empty CarSerial instead of null, so the
        /// lazy getter always caches an object.
        /// </summary>
        private static CarSerial GetDefaultCarSerial()
        {

            var carSerial = new CarSerial();
            try
            {
                carSerial = AppData.GetFile<CarSerial>(carSerial.GetType().Name) ?? new CarSerial();
            }
            catch (Exception)
            {
                carSerial = new CarSerial();
            }
            return carSerial;
        }

        /// <summary>
        /// Any exception while reading, or a loaded city whose CityID is 0, falls back to
        /// City.DefaultCity().
        /// </summary>
        private static City GetDefaultCity()
        {
            City city = new City();
            try
            {
                city = AppData.GetFile<City>(city.GetType().Name);
                if (city.CityID == 0)
                {
                    city= City.DefaultCity();
                } 
            }
            catch (Exception)
            {
                 city= City.DefaultCity();
            }
            return city;
        }

        /// <summary>
        /// Null means not read yet; once read, the flag is reused until the setter replaces it.
        /// </summary>
        private static bool? _loadSmallPicture;
        public static bool LoadSmallPicture
        {
            get
            {
                if (_loadSmallPicture == null)
                {
                    bool value;
                    // A missing or unreadable key counts as false: TryGet must succeed and the
                    // stored value must be true.
                    _loadSmallPicture = AppData.TryGet<bool>(SmallPictureKey, out value) && value;
                }
                return _loadSmallPicture.Value;
            }
            set
            {
                _loadSmallPicture = value;
                AppData.Add(SmallPictureKey, value);
            }
        }

        /// <summary>
        /// 记录当前的剩余
        /// </summary>
        private const string DefaultFreeSpaceKey = "DefaultFreeSpaceKey";

        /// <summary>
        /// Overwrites any earlier baseline with the current local free space.
        /// </summary>
        public static void InitialSpace()
        {
            var freeSpace = AppData.LocalFreeSpace();
            AppData.Add(DefaultFreeSpaceKey, freeSpace);
        }

        public static long CheckSpace()
        {
            long space = 0;
            //历史保留空间
            if (!AppData.TryGet(DefaultFreeSpaceKey, out space)) 
            	InitialSpace();
            return space;
        }

        public static bool HasAvailableNetwork()
        {
            return DeviceNetworkInformation.IsNetworkAvailable;
        }

        public static bool IsWiFiNetwork()
        {
            // True only on Wi-Fi; cellular, other interfaces and no connection all give false.
            return NetworkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
        }

        #endregion
    }
}
