// Stand-in for Android.Content of Xamarin.Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm", ConnectivityService = "connectivity", LayoutInflaterService = "layout_inflater", LocationService = "location", NotificationService = "notification", WifiService = "wifi";

		private static readonly Dictionary<string, Java.Lang.Object> SystemServices = new Dictionary<string, Java.Lang.Object>
		{
			{ AlarmService, new AlarmManager() }, { ConnectivityService, new Android.Net.ConnectivityManager() }, { LocationService, new Android.Locations.LocationManager() },
			{ NotificationService, new NotificationManager() }, { WifiService, new Android.Net.Wifi.WifiManager() }
		};

		public Resources Resources => Resources.Instance;
		public AssetManager Assets => AssetManager.Instance;
		public string PackageName => DeviceHost.PackageName;
		public Context ApplicationContext => DeviceHost.App;
		public Java.IO.File FilesDir => new Java.IO.File(DeviceHost.FilesDir);
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
		public void SendBroadcast(Intent intent) => DeviceHost.Broadcast(intent);

		public Java.Lang.Object GetSystemService(string name)
		{
			Java.Lang.Object service;
			return name == LayoutInflaterService ? LayoutInflater.From(this) : SystemServices.TryGetValue(name, out service) ? service : null;
		}

		// An intent for no activity (a link to view) goes to DeviceHost.Records.
		public void StartActivity(Intent intent)
		{
			if (intent.ComponentType != null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
				DeviceHost.Post(() => DeviceHost.Launch(intent));
			else
				DeviceHost.Record("activity: " + intent.Action + " " + intent.Data);
		}

		public ComponentName StartService(Intent service)
		{
			DeviceHost.StartService(service);
			// This is always a new, empty ComponentName. Android returns the started service's
			// component, or null when no such service exists.
			return new ComponentName();
		}
	}

	public class ContextWrapper : Context { }

	public sealed class ComponentName : Java.Lang.Object { }

	[Flags]
	public enum ActivityFlags { IncludeStoppedPackages = 0x20, ClearTask = 0x8000, ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
		public const string ActionView = "android.intent.action.VIEW";

		internal Type ComponentType;

		public Intent(string action) { Action = action; }
		public Intent(Context packageContext, Type type) { ComponentType = type; }

		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		public Intent(Intent o) { Action = o.Action; Data = o.Data; Flags = o.Flags; ComponentType = o.ComponentType; ReplaceExtras(o.Extras); }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; private set; }
		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetClass(Context packageContext, Type type) { ComponentType = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent ReplaceExtras(Bundle extras) { Extras = extras == null ? null : new Bundle(extras); return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, double value) => Put(name, value);
		public string GetStringExtra(string name) => Extras == null ? null : Extras.GetString(name);
		public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
		public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
		public double GetDoubleExtra(string name, double defaultValue) => Extras == null ? defaultValue : Extras.GetDouble(name, defaultValue);

		private Intent Put(string name, object value)
		{
			(Extras ?? (Extras = new Bundle())).Put(name, value);
			return this;
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
		public Result ResultCode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	public enum FileCreationMode { Private = 0 }

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		bool Commit();
	}

	// shared_prefs/{name}.xml in the app's data folder.
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		private static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
		private readonly string _file;

		private SharedPreferences(string name)
		{
			_file = Path.Combine(DeviceHost.DataDir, "shared_prefs", name + ".xml");
			if (File.Exists(_file))
				_values = XElement.Load(_file).Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
		}

		internal static SharedPreferences Get(string name)
		{
			lock (Opened)
			{
				SharedPreferences prefs;
				if (!Opened.TryGetValue(name, out prefs))
					Opened[name] = prefs = new SharedPreferences(name);
				return prefs;
			}
		}

		/// <summary>
		/// Edits go straight into the shared values, so GetString sees them before Commit. On
		/// Android the editor holds changes until commit or apply.
		/// </summary>
		public ISharedPreferencesEditor Edit() => this;

		public string GetString(string key, string defValue)
		{
			lock (_values)
				return _values.ContainsKey(key) ? _values[key] : defValue;
		}

		public ISharedPreferencesEditor PutString(string key, string value)
		{
			lock (_values)
				_values[key] = value;
			return this;
		}

		public bool Commit()
		{
			lock (_values)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_file));
				new XElement("map", _values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value))).Save(_file);
			}
			// This is true whenever the file was written; a failed write throws here, where
			// Android's commit returns false.
			return true;
		}
	}

	public interface IDialogInterface
	{
	}


	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2 }

	public enum ScreenOrientation { Portrait = 1 }
}
