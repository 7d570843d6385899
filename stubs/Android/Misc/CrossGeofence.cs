// Stand-in for the CrossGeofence plugin (Geofence.Plugin).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Geofence.Plugin.Abstractions;

namespace Geofence.Plugin.Abstractions
{
	public interface IGeofence
	{
		void StartMonitoring(IList<GeofenceCircularRegion> regions);
		void StopMonitoringAllRegions();
	}

	public interface IGeofenceListener
	{
		void OnMonitoringStarted(string identifier);
		void OnMonitoringStopped();
		void OnMonitoringStopped(string identifier);
		void OnError(string error);
		void OnRegionStateChanged(GeofenceResult result);
	}

	public class GeofenceCircularRegion
	{
		public GeofenceCircularRegion(string id, double latitude, double longitude, double radius, bool notifyOnEntry = true,
			bool notifyOnExit = true, bool notifyOnStay = false, bool showNotification = true, bool persistent = true)
		{
			// Only the id and the entry flag are kept; latitude, longitude, radius and the other
			// flags are dropped. A region is entered only through Enter, by its id.
			Id = id;
			NotifyOnEntry = notifyOnEntry;
		}

		public string Id { get; private set; }
		public bool NotifyOnEntry { get; private set; }
	}

	public enum GeofenceTransition { Entered }

	public class GeofenceResult
	{
		public GeofenceTransition Transition { get; set; }
		public string RegionId { get; set; }
	}
}

namespace Geofence.Plugin
{
	public static class CrossGeofence
	{
		private static Monitor _current;

		public static bool IsInitialized => GeofenceListener != null;
		public static IGeofence Current => _current;
		public static IGeofenceListener GeofenceListener { get; private set; }

		public static void Initialize<T>() where T : IGeofenceListener, new() { GeofenceListener = new T(); _current = _current ?? new Monitor(); }

		// Play services keeps the entry regions for the phone: they outlive the app's process, not a reboot.
		internal static string Kept => Path.Combine(DeviceHost.DataDir, "geofences");

		// Play services' event, the {package}.ACTION_RECEIVE_GEOFENCE broadcast: the plugin's receiver would pass it to the
		// listener, the app's own receiver (in its place) passes it to the static handler. It comes once.
		internal static bool Enter(string regionId)
		{
			if (!File.Exists(Kept) || !File.ReadAllLines(Kept).Contains(regionId))
				return false;
			DeviceHost.App.SendBroadcast(new Intent(DeviceHost.PackageName + ".ACTION_RECEIVE_GEOFENCE")
				.PutExtra(Android.Gms.Location.GeofencingEvent.TransitionKey, Android.Gms.Location.Geofence.GeofenceTransitionEnter)
				.PutExtra(Android.Gms.Location.GeofencingEvent.IdsKey, regionId));
			return true;
		}

		private sealed class Monitor : IGeofence
		{
			internal readonly Dictionary<string, GeofenceCircularRegion> Map = new Dictionary<string, GeofenceCircularRegion>();

			public void StartMonitoring(IList<GeofenceCircularRegion> regions)
			{
				foreach (var region in regions)
				{
					Map[region.Id] = region;
					GeofenceListener.OnMonitoringStarted(region.Id);
				}
				Keep();
			}

			public void StopMonitoringAllRegions() { Map.Clear(); Keep(); GeofenceListener.OnMonitoringStopped(); }

			private void Keep() => File.WriteAllLines(Kept, Map.Values.Where(r => r.NotifyOnEntry).Select(r => r.Id));
		}
	}
}
