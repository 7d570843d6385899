/*
 * Supplies the backend's platform settings: fixed values from string resources, the storage path
 * and live network and device queries. Every property is read again from Application.Context on
 * each access; nothing is cached.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using BackendLibrary.config;

namespace Frontend
{
    /// <summary>
    /// Settings from Resources/values/strings.xml.
    /// </summary>
    public class LpPlatformConfiguration : IPlatformConfiguration
    {
        public static string ApplicationName => GetString(Resource.String.app_name);

        public bool IsDebugConfiguration => false;
        /// <summary>
        /// Convert.ToInt32 throws if the resource text is not a whole number.
        /// </summary>
        public int PartnerId => Convert.ToInt32(GetString(Resource.String.partner_id));
        public string ServerUrl => GetString(Resource.String.server_url);
        public string CryptoKey => GetString(Resource.String.crypto_key);
        public string CryptoIv => GetString(Resource.String.crypto_iv);
        public string ConnectivityCheckUrl => GetString(Resource.String.connectivity_check_url);
        public string StoragePath => Application.Context.FilesDir.AbsolutePath;

        /// <summary>
        /// GetNetworkInfo can return null, and the comparison with true then gives false.
        /// </summary>
        public bool IsCellularDataEnabled() => Connectivity.GetNetworkInfo(ConnectivityType.Mobile)?.IsConnectedOrConnecting == true;
        public bool IsWiFiEnabled() => ((WifiManager)Application.Context.GetSystemService(Context.WifiService)).IsWifiEnabled;
        /// <summary>
        /// ActiveNetworkInfo is null with no network, so this is false then.
        /// </summary>
        public bool IsConnectedViaWiFi() => Connectivity.ActiveNetworkInfo?.Type == ConnectivityType.Wifi;
        public string GetManufacturer() => Build.Manufacturer;

        public int GetScreenWidthPx() => Application.Context.Resources.DisplayMetrics.WidthPixels;

        private static ConnectivityManager Connectivity => (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);

        private static string GetString(int id) => Application.Context.Resources.GetString(id);
    }
}
