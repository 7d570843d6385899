using System;
using Android.App;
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
        public int PartnerId => Convert.ToInt32(GetString(Resource.String.partner_id));
        public string ServerUrl => GetString(Resource.String.server_url);
        public string CryptoKey => GetString(Resource.String.crypto_key);
        public string CryptoIv => GetString(Resource.String.crypto_iv);
        public string ConnectivityCheckUrl => GetString(Resource.String.connectivity_check_url);
        public string StoragePath => Application.Context.FilesDir.AbsolutePath;

        // The phone is taken to be on Wi-Fi, with mobile data off.
        public bool IsCellularDataEnabled() => false;
        public bool IsWiFiEnabled() => true;
        public bool IsConnectedViaWiFi() => true;

        public int GetScreenWidthPx() => Application.Context.Resources.DisplayMetrics.WidthPixels;

        private static string GetString(int id) => Application.Context.Resources.GetString(id);
    }
}
