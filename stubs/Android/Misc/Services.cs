// Stand-in for Android.Locations and Android.Net of Xamarin.Android.
using Android.App;

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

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
}
