/*
 * Application startup initializes the backend, the Insights crash reporting and the Facebook SDK.
 * It also drives geofencing. UpdateGeofenceZonesAndInitGeofencing takes the zones from the
 * engine's geofencing module and registers them as circular regions with the CrossGeofence plugin.
 * It then starts a sticky service. CrossGeofenceListener receives the plugin's callbacks. On a
 * zone entry it records the zone, sends an analytics event and runs the geofence task in the
 * background. On an error it marks geofencing unavailable and stops all monitoring.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using BackendLibrary.Backend.EngineFolder;
using Android.Content;
using BackendLibrary.LogFolder;
using Xamarin;
using App = Android.App.Application;
using Geofence.Plugin;
using Geofence.Plugin.Abstractions;
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder.Geofencing;
using Android.Gms.Location;
using Android.Locations;
using BackendLibrary.config;
using BackendLibrary.Backend.TasksFolder;


namespace Frontend
{
    [Application(Name="frontend.LpApplication", Debuggable = false, Icon = "@drawable/ic_")]
	public class LpApplication : Application
	{
		/// <summary>
		/// Android needs this JNI constructor to build the managed wrapper for the Java application
		/// object.
		/// </summary>
		protected LpApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
			
        public override void OnCreate ()
        {
            base.OnCreate  ();
            // Backend setup sits outside any try, while failures in the two SDK setups below are
            // only logged and startup continues.
            BackendLibrary.LpBackend.Initialize(new LpPlatformConfiguration(), new LpFrontend());

			try{
				Insights.Initialize("YOUR_INSIGHTS_API_KEY", Application.Context);
			}catch(Exception e){
				LpLogger.LOG_E("Cannot init Insights", e);
			}



			try{
				// The Facebook SDK is initialized only on API level 9 and above.
				if(((int)Build.VERSION.SdkInt)>=9){
					global::Xamarin.Facebook.FacebookSdk.SdkInitialize(ApplicationContext);
				}
			}catch(Exception e){
				LpLogger.LOG_E("Cannot init facebook sdk", e);
			}
        }
			
        /// <summary>
        /// Work runs on the main thread, with or without an activity (after a reboot there is none).
        /// </summary>
        public static void UpdateGeofenceZonesAndInitGeofencing(){
				// Posting to the main looper runs the plugin calls on the UI thread, whichever
				// thread calls this method.
				new Handler(Looper.MainLooper).Post(()=>{
					try{
						var geofenceModule = Engine.GeofencingModule;
						// With no zones the method returns before anything is stopped, so regions
						// registered earlier stay monitored.
						if(geofenceModule == null || geofenceModule.GeofenceZones == null || geofenceModule.GeofenceZones.Count == 0) return;
						// All existing regions are stopped before re-initializing, so the new list
						// replaces the old one instead of adding to it.
						if(CrossGeofence.IsInitialized){
							CrossGeofence.Current.StopMonitoringAllRegions ();
						}
						CrossGeofence.Initialize<CrossGeofenceListener>();
						var regions = new List<GeofenceCircularRegion>();
						foreach (GeofenceZone zone in geofenceModule.GeofenceZones){
							// At most 100 regions are registered, which matches Android's per-app
							// geofence limit. Zones after the first 100 in enumeration order are
							// dropped.
							if(regions.Count >= 100) break;
							// The zone id becomes the region id, which comes back as RegionId on a
							// transition and is handed to GeofenceTriggeredTask.
							regions.Add(new GeofenceCircularRegion(zone.Id.ToString(), 
								zone.Latitude, 
								zone.Longitude, 
								zone.Radius, 
								true, false, false, false, true));
						}
						var locationManager = (LocationManager)Application.Context.GetSystemService (global::Android.Content.Context.LocationService);
						bool gpsIsOn = locationManager.IsProviderEnabled (LocationManager.GpsProvider);
						bool netIsOn = locationManager.IsProviderEnabled (LocationManager.NetworkProvider);
						// At this point the old regions are already stopped and the plugin
						// re-initialized. Returning here therefore leaves no region monitored
						// until a later call.
						if(!gpsIsOn && !netIsOn){
							LpLogger.LOG_W("Geofence is off");
							return;
						}

						CrossGeofence.Current.StartMonitoring(regions);
						StartService();
					}catch(Exception e){
						LpLogger.LOG_E("Cannot update geofence zones", e);
					}
				});
        }
        /// <summary>
        /// This holds the region id of the most recent entry, set in OnStaticRegionStateChanged,
        /// and stays empty until the first entry.
        /// </summary>
        public static string LastZoneId = "";
        public static void StartService(){
			Application.Context.StartService (new Intent (Application.Context, typeof(GeofenceService)));
			// On API 19 and above, any alarm set with a PendingIntent that matches this service
			// intent is cancelled.
			if (((int)Build.VERSION.SdkInt) >= 19) {
				var pendingIntent = PendingIntent.GetService (Application.Context, 0, new Intent (Application.Context, typeof(GeofenceService)), 0);
				var alarmManager = (AlarmManager)Application.Context.GetSystemService (global::Android.Content.Context.AlarmService);
				alarmManager.Cancel (pendingIntent);
			}
        }
	}
    [global::Android.App.Service]
    public class GeofenceService : Service
    {
        public GeofenceService() : base() { }
        public override void OnCreate() { base.OnCreate(); }
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky tells the system to recreate the service after killing it for memory.
            return StartCommandResult.Sticky;
        }
        public override global::Android.OS.IBinder OnBind(Intent intent) { return null; }
        public override void OnDestroy() { base.OnDestroy(); }
    }

    public class CrossGeofenceListener : IGeofenceListener
    {
        public bool IsGeofencinAvailable;

        public CrossGeofenceListener()
            : base()
        {
            IsGeofencinAvailable = true;
        }


        public void OnMonitoringStarted(string region)
        {
            IsGeofencinAvailable = true;
            LpLogger.LOG_D("OnMonitoringStarted: " + region);
        }

        public void OnMonitoringStopped()
        {
            
        }

        public void OnMonitoringStopped(string identifier)
        {
            
        }

        /// <summary>
        /// The method is static so it can run without a listener instance. The registered listener
        /// is fetched from the plugin, and the cast gives null if the registered listener is of
        /// another type.
        /// </summary>
        public static void OnStaticError(string error)
        {
            try
            {
                var listener = CrossGeofence.GeofenceListener as CrossGeofenceListener;
                if (listener!=null) listener.IsGeofencinAvailable = false;
                LpLogger.LOG_W(String.Format("[GFNC] {0} - {1}: {2}", "CrossGeofence", "Error", error));

				// Monitoring of every region stops on any reported error.
				if (CrossGeofence.IsInitialized)
                {
					CrossGeofence.Current.StopMonitoringAllRegions ();
                }
            }
            catch (Exception e)
            {
                // If handling the error throws, the same message is logged again, this time with
                // the exception.
                LpLogger.LOG_W(String.Format("[GFNC] {0} - {1}: {2}", "CrossGeofence", "Error", error), e);
            }
        }

        public void OnError(string error)
        {
            IsGeofencinAvailable = false;
            OnStaticError(error);
        }

        /// <summary>
        /// Both instance callbacks mark geofencing available or unavailable and then delegate to
        /// the static handlers.
        /// </summary>
        public async void OnRegionStateChanged(GeofenceResult result)
        {
            IsGeofencinAvailable = true;
            OnStaticRegionStateChanged(result);
        }

        public static void OnStaticRegionStateChanged(GeofenceResult result)
        {
            try
            {
                // Only entries are handled; exits and other transitions return at once.
                if (result.Transition != GeofenceTransition.Entered) return;
                // Insights is initialized here if OnCreate's initialization did not complete.
                if(!Insights.IsInitialized){
                    Insights.Initialize("YOUR_INSIGHTS_API_KEY", LpApplication.Context);
                }
                LpGoogleAnalyticsTracker.SendGeoEvent("GEOFENCING", "ZONE_ENTERED", result.RegionId);
                LpApplication.LastZoneId = result.RegionId;
                GeofenceTriggeredTask geofenceTriggeredTask = new GeofenceTriggeredTask(result.RegionId);
                // The task runs DoGeofenceActions on the thread pool. An exception thrown inside
                // it is not caught by the surrounding catch.
                new global::System.Threading.Tasks.Task(() => { geofenceTriggeredTask.DoGeofenceActions(); }).Start();
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("GLOBAL Geofence error for because of exception", e);

            }

        }
    }
}
