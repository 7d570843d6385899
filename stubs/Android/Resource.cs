// Stand-in for the framework resource ids of Xamarin.Android (android.R, bound as Android.Resource).
namespace Android
{
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
			public const int List = 16908298;
			public const int Message = 16908299;
			public const int Title = 16908310;
			public const int Button1 = 16908313;
		}
	}
}
