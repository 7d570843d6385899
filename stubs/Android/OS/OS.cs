// Stand-in for Android.OS of Xamarin.Android.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object
	{
		private readonly Dictionary<string, object> _map;

		public Bundle() { _map = new Dictionary<string, object>(); }
		public Bundle(Bundle bundle) { _map = new Dictionary<string, object>(bundle._map); }
		public bool ContainsKey(string key) => _map.ContainsKey(key);
		public void PutInt(string key, int value) => _map[key] = value;
		public void PutLong(string key, long value) => _map[key] = value;
		public string GetString(string key) => Get(key, (string)null);
		public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public long GetLong(string key, long defaultValue = 0) => Get(key, defaultValue);
		public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
		public double GetDouble(string key, double defaultValue = 0) => Get(key, defaultValue);
		internal void Put(string key, object value) => _map[key] = value;

		public Java.Lang.Object Get(string key)
		{
			object value;
			if (!_map.TryGetValue(key, out value) || value == null)
				return null;
			return value is string ? new Java.Lang.String((string)value) : (Java.Lang.Object)new Java.Lang.Boxed(value);
		}

		// A value of another type gives the default, as on Android.
		private T Get<T>(string key, T defaultValue)
		{
			object value;
			return _map.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}

	public interface IBinder { }

	public enum BuildVersionCodes { Lollipop = 21, M = 23 }

	public static class Build
	{
		public static string Tags => "release-keys";
		public static string Manufacturer => "Google";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
		}
	}

	// One thread has a looper: the device's UI thread.
	public class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
	}

	public class Handler : Java.Lang.Object
	{
		private int _generation;

		public Handler() { }
		/// <summary>
		/// The looper is ignored; every callback still runs through DeviceHost.Post.
		/// </summary>
		public Handler(Looper looper) { }

		public bool Post(Action action) => PostDelayed(action, 0);
		/// <summary>
		/// The token is ignored, so every pending callback of this handler is dropped. Android does
		/// that only for a null token.
		/// </summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) => _generation++;

		public bool PostDelayed(Action action, long delayMillis)
		{
			int generation = _generation;
			Action run = () =>
			{
				if (generation == _generation)
					action();
			};
			if (delayMillis <= 0)
				DeviceHost.Post(run);
			else
				Task.Delay((int)delayMillis).ContinueWith(t => DeviceHost.Post(run));
			return true;
		}
	}
}
