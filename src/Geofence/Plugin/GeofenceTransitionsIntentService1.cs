using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Support.V4.Content;
using Frontend;
using Geofence.Plugin.Abstractions;

namespace Geofence.Plugin
{
    /// <summary>
    /// Gets the geofencing event from GeofenceBroadcastReceiver and hands it to the static
    /// CrossGeofenceListener handlers, which need no listener instance (the process may be new).
    /// </summary>
    [Service]
    public class GeofenceTransitionsIntentService1 : IntentService
    {
        public GeofenceTransitionsIntentService1() : base("GeofenceTransitionsIntentService1")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            var geofencingEvent = GeofencingEvent.FromIntent(intent);
            if (geofencingEvent.HasError)
                CrossGeofenceListener.OnStaticError(geofencingEvent.ErrorCode.ToString());
            else if (geofencingEvent.GeofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionEnter)
                foreach (var geofence in geofencingEvent.TriggeringGeofences)
                    CrossGeofenceListener.OnStaticRegionStateChanged(new GeofenceResult { Transition = GeofenceTransition.Entered, RegionId = geofence.RequestId });
            WakefulBroadcastReceiver.CompleteWakefulIntent(intent);
        }
    }
}
