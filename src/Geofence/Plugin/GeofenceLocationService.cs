/*
 * Declares an Android service that is also a Play Services location listener; creating it and
 * location updates do nothing, and binding returns null.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Gms.Location;
using Java.Lang;
using Android.Support.V4.Content;

namespace Geofence.Plugin {
	[Service]
	public class GeofenceLocationService : Service, Android.Gms.Location.ILocationListener {
		public override void OnCreate() {
		}

		public override IBinder OnBind(Intent intent) {
			return null;
		}

		public void OnLocationChanged(Location location) {
		}
	}
}
