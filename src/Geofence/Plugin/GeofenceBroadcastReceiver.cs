/*
 * Receives the app's geofence broadcast and passes its extras and action on to
 * GeofenceTransitionsIntentService1, started as a wakeful service so a wake lock is held while it
 * starts. Two empty exception types for geofence errors sit alongside.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Content.PM;
using Frontend;

namespace Geofence.Plugin {
	[IntentFilter(new[] { "com.syvetor.partner.briritia.ACTION_RECEIVE_GEOFENCE" })]
	[BroadcastReceiver]
	public class GeofenceBroadcastReceiver : WakefulBroadcastReceiver {


		public override void OnReceive(Context context, Intent intent) {
			var service = new Intent(context, typeof(GeofenceTransitionsIntentService1));
			service.AddFlags(ActivityFlags.IncludeStoppedPackages);

			service.ReplaceExtras(intent.Extras);
			service.SetAction(intent.Action);


			StartWakefulService(context, service);
			ResultCode = Result.Ok;
		}
	}

	public class LpGeofenceTransitionException : System.Exception {

	}

	public class LpGeofencePositionChangedException : System.Exception {

	}
}
