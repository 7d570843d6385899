// Stand-in for Google Play services: geofencing events, and analytics recorded on the device.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Gms.Location
{
	public interface ILocationListener
	{
		void OnLocationChanged(Android.Locations.Location location);
	}

	public interface IGeofence
	{
		string RequestId { get; }
	}

	public static class Geofence
	{
		public const int GeofenceTransitionEnter = 1;
	}

	public sealed class GeofencingEvent : Java.Lang.Object
	{
		internal const string TransitionKey = "com.google.android.location.intent.extra.transition";
		internal const string IdsKey = "com.google.android.location.intent.extra.geofence_list";

		/// <summary>
		/// HasError is always false and ErrorCode is always 0, whatever the intent holds. Play
		/// services reports an error carried in the intent.
		/// </summary>
		public bool HasError => false;
		public int ErrorCode => 0;
		public int GeofenceTransition { get; private set; }
		public IList<IGeofence> TriggeringGeofences { get; private set; }

		public static GeofencingEvent FromIntent(Intent intent) => new GeofencingEvent
		{
			GeofenceTransition = intent.GetIntExtra(TransitionKey, -1),
			TriggeringGeofences = (intent.GetStringExtra(IdsKey) ?? "").Split(',').Where(id => id != "").Select(id => (IGeofence)new Fence { RequestId = id }).ToList()
		};

		private sealed class Fence : Java.Lang.Object, IGeofence
		{
			public string RequestId { get; set; }
		}
	}
}

namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
		private static readonly GoogleAnalytics Instance = new GoogleAnalytics();

		public static GoogleAnalytics GetInstance(Context context) => Instance;
		public Tracker NewTracker(string trackingId) => new Tracker(trackingId);
	}

	public sealed class Tracker : Java.Lang.Object
	{
		private readonly string _trackingId;
		private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

		internal Tracker(string trackingId) { _trackingId = trackingId; }
		public void Set(string key, string value) => _fields[key] = value;
		public void SetScreenName(string screenName) => Set("screen", screenName);
		/// <summary>
		/// The hit is recorded on the device, not sent to Google Analytics. Fields given to Set
		/// stay for every later hit, as in the library.
		/// </summary>
		public void Send(IDictionary<string, string> hit) => DeviceHost.Record("analytics " + _trackingId + ": " + string.Join(" ", _fields.Concat(hit).Select(f => f.Key + "=" + f.Value)));
	}

	public static class HitBuilders
	{
		public abstract class HitBuilder : Java.Lang.Object
		{
			internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
			public IDictionary<string, string> Build() => new Dictionary<string, string>(Fields);
		}

		public class EventBuilder : HitBuilder
		{
			public EventBuilder() { Fields["hit"] = "event"; }
			public EventBuilder SetCategory(string category) => Set("category", category);
			public EventBuilder SetAction(string action) => Set("action", action);
			public EventBuilder SetLabel(string label) => Set("label", label);
			public EventBuilder SetValue(long value) => Set("value", value.ToString());

			private EventBuilder Set(string key, string value)
			{
				Fields[key] = value;
				return this;
			}
		}

		public class ScreenViewBuilder : HitBuilder
		{
			public ScreenViewBuilder() { Fields["hit"] = "screenview"; }
		}
	}
}
