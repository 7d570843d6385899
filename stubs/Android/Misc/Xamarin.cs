// Stand-in for Xamarin Insights and the Facebook SDK binding: calls are recorded.
using Android.App;

namespace Xamarin
{
	public static class Insights
	{
		public static bool IsInitialized { get; private set; }

		public static void Initialize(string apiKey, Android.Content.Context appContext)
		{
			IsInitialized = true;
			DeviceHost.Record("insights: initialized");
		}
	}
}

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public static void SdkInitialize(Android.Content.Context applicationContext) => DeviceHost.Record("facebook sdk: initialized");
	}
}
