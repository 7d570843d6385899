// Stand-in for Android.Locations, Android.Net and Android.Net.Wifi of Xamarin.Android; the connection is DeviceHost.Network.
using Android.App;

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		/// <summary>
		/// The provider is ignored: GPS and network both give DeviceHost.LocationEnabled, where
		/// Android reports each provider separately.
		/// </summary>
		public bool IsProviderEnabled(string provider) => DeviceHost.LocationEnabled;
	}

	public class Location : Java.Lang.Object { }
}

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object
	{
		private readonly string _text;

		private Uri(string text) { _text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public override string ToString() => _text;
	}

	public enum ConnectivityType { Mobile = 0, Wifi = 1 }

	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo => DeviceHost.Network == "off" ? null : new NetworkInfo(DeviceHost.Network == "wifi" ? ConnectivityType.Wifi : ConnectivityType.Mobile);
		public NetworkInfo GetNetworkInfo(ConnectivityType networkType) => new NetworkInfo(networkType);
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type) { Type = type; }
		public ConnectivityType Type { get; private set; }
		public bool IsConnectedOrConnecting => DeviceHost.Network == (Type == ConnectivityType.Wifi ? "wifi" : "mobile");
	}
}

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		public bool IsWifiEnabled => DeviceHost.Network == "wifi";
	}
}
