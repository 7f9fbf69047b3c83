/*
 * Keeps app-wide settings in static properties and moves them to and from the application's
 * isolated-storage settings under fixed keys. LoadAppInfo fills every property. The first time, it
 * generates and persists a device UUID, and it falls back to built-in defaults for any city or map
 * entry not yet saved. SaveAppInfo writes the current values back and commits them. It only
 * overwrites keys and never removes them, so a property left null keeps whatever was stored
 * before.
 */
using static Elnodor.LBS.CityCode;
using System.IO.IsolatedStorage;
using Elnodor.WindowsPhone.Net;
using static Elnodor.WindowsPhone.Map;
using Elnodor.WindowsPhone;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public static class AppInfo
    {
        const string CITY_CODE_KEY = "AppInfo.CityCodeKey";
        const string CITY_NAME_KEY = "AppInfo.CityNameKey";
        const string MAP_INFO_KEY = "AppInfo.MapInfoKey";
        const string UUID_KEY = "AppInfo.UUID";
        const string SEARCH_CITY_KEY = "AppInfo.SearchCityKey";
        const string BUS_CITY_KEY = "AppInfo.BusCityKey";
        public const string APPKEY = "YOUR_APP_KEY";
        public const int APP_VERSION = 5;
        public const int APP_VIEW_VERSION = 10;

        public static Admin CityCode
        {
            get;
            set;
        }

        public static CityInfo SearchCityInfo
        {
            get;
            set;
        }

        public static CityInfo BusCityInfo
        {
            get;
            set;
        }

        public static MapInfo MapInfo
        {
            get;
            set;
        }

        public static string UUID
        {
            get;
            private set;
        }

        /// <summary>
        /// Read once from the app manifest through WMAppMainifestReader, when the class's static
        /// members are first used.
        /// </summary>
        public static readonly string SOFT_VERSION=WMAppMainifestReader.GetVersion();

        public static void SaveAppInfo()
        {
            // CityCode is stored as two separate strings rather than as one object, and
            // LoadAppInfo needs both keys present to rebuild it.
            if (CityCode != null)
            {
                IsolatedStorageSettings.ApplicationSettings[CITY_CODE_KEY] = CityCode.Code;
                IsolatedStorageSettings.ApplicationSettings[CITY_NAME_KEY] = CityCode.Name;
            }

            if (SearchCityInfo != null)
            {
                IsolatedStorageSettings.ApplicationSettings[SEARCH_CITY_KEY] = SearchCityInfo;
            }

            if (BusCityInfo != null)
            {
                IsolatedStorageSettings.ApplicationSettings[BUS_CITY_KEY] = BusCityInfo;
            }

            var mapInfo = MapInfo.ScreenInfo;

            // A map view is saved only if both center coordinates are positive and the scale is no
            // larger than 10,000,000; otherwise the map entry stored earlier stays as it was.
            if (mapInfo.CenterLong > 0 && mapInfo.CenterLat > 0 && mapInfo.MapScale <= 10000000)
            {
                IsolatedStorageSettings.ApplicationSettings[MAP_INFO_KEY] = MapInfo;
            }
            // This one Save commits every assignment above.
            IsolatedStorageSettings.ApplicationSettings.Save();
        }


        

         public static void LoadAppInfo()
        {
            IsolatedStorageSettings iss = IsolatedStorageSettings.ApplicationSettings;

            string uuid;
            // The UUID is created once and saved at once, so it stays the same across launches
            // even if SaveAppInfo is never called.
            if (!iss.TryGetValue(UUID_KEY, out uuid))
            {
                uuid = Elnodor.WindowsPhone.UUID.NewUUID().ToString();
                iss.Add(UUID_KEY, uuid);
                iss.Save();
            }

            UUID = uuid;

            string code;
            string name;
            // If either the code or the name is missing, both fall back to the built-in default
            // city.
            if (!iss.TryGetValue(CITY_CODE_KEY, out code) ||
                !iss.TryGetValue(CITY_NAME_KEY, out name)
               )
            {
                var city = new City { Name = "沈阳市", Code = "210100" };
                CityCode = city;
            }
            else
            {
                var city = new City { Name = name, Code = code };
                CityCode = city;
            }


            CityInfo searchCityInfo;
            // The search city and the bus city each fall back to the same built-in city when their
            // own key is absent.
            if (!iss.TryGetValue(SEARCH_CITY_KEY, out searchCityInfo))
            {
                SearchCityInfo = new CityInfo { Name = "北京市", Code = "110000" };
            }
            else
            {

                SearchCityInfo = searchCityInfo;
            }

            CityInfo busCityInfo;
            if (!iss.TryGetValue(BUS_CITY_KEY, out busCityInfo))
            {
                BusCityInfo = new CityInfo { Name = "北京市", Code = "110000" };
            }
            else
            {

                BusCityInfo = busCityInfo;
            }

            Elnodor.WindowsPhone.Map.MapInfo mapInfo;
            // With no saved map view, the default center and scale are written into the value
            // TryGetValue left behind. The coordinates are kept scaled by 10,000,000, and the
            // scale is set to 2000.
            if (!iss.TryGetValue(MAP_INFO_KEY, out mapInfo))
            {
                mapInfo.ScreenInfo.CenterLong = 113.792485100544 * 10000000;
                mapInfo.ScreenInfo.CenterLat = 38.44566130176 * 10000000;
                mapInfo.ScreenInfo.MapScale = 2000;
            }
            MapInfo = mapInfo;
        }
    }
}
