/*
 * Listens for the boot-completed broadcast and, on each one, asks LpApplication to update geofence
 * zones and set up geofencing again.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Gms.Location;
using Java.Lang;
using Android.Support.V4.Content;
using Frontend;

namespace Geofence.Plugin {
	[BroadcastReceiver]
	[IntentFilter(new[] { Intent.ActionBootCompleted })]
	public class GeofenceBootReceiver : BroadcastReceiver {
		public override void OnReceive(Context context, Intent intent) {
			LpApplication.UpdateGeofenceZonesAndInitGeofencing();
		}
	}
}
