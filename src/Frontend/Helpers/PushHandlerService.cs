using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Graphics;

using PushSharp.Client;

using Frontend;
using Frontend.Activities;
using BackendLibrary;
using BackendLibrary.Frontend.Abstract;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;


namespace Frontend.Helpers
{
    /// <summary>
    /// The category must match the application package name, or GCM broadcasts are not delivered to
    /// this receiver.
    /// </summary>
    [IntentFilter (new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "ru.syvetor.partner.RUtelsato" })]
    [IntentFilter (new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "ru.syvetor.partner.RUtelsato" })]
    [IntentFilter (new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "ru.syvetor.partner.RUtelsato" })]
    [BroadcastReceiver (Permission = "com.google.android.c2dm.permission.SEND")]
    public class PushHandlerBroadcastReceiver : PushSharp.Client.PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        // Broadcast receiver that gets the GCM registration, retry and message intents
        // and hands them over to PushHandlerService.

        public const string TAG = "PushSharp-GCM";

		public static string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID" };
    }

    [Service]
    public class PushHandlerService : PushSharp.Client.PushHandlerServiceBase
    {
        public const string KEY = "message";
        public PushHandlerService() : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {
        }

        // Called by the framework when the registration attempt succeeds,
        // meaning that our own app servers and GCM now know about each other

        protected override void OnRegistered (Context context, string registrationId)
        {
            LpBackend.Instance.SetDeviceToken(registrationId);
        }

        // Called by the framework when the registration get terminated,
        // meaning that our own app servers and GCM are no more in communication

        protected override void OnUnRegistered (Context context, string registrationId)
        {
		    // An empty token marks the device as unregistered.
		    LpBackend.Instance.SetDeviceToken("");
        }

        // This method is called when a notification is received by the phone.

        protected override void OnMessage(Context context, Intent intent)
        {
            // A missing or absent "message" extra produces an empty message, which is still
            // logged, stored and shown.
            var message = "";

            if (intent != null && intent.Extras != null && intent.Extras.Get(KEY) != null)
            {
                message = intent.Extras.Get(KEY).ToString();
            }

            LpLogger.LOG_I("Push message came: " + message);

            ISharedPreferences states = this.GetSharedPreferences(context.PackageName, FileCreationMode.Private);
            ISharedPreferencesEditor editor = states.Edit();
            // Only the most recent message is kept under "last_msg"; each push overwrites the one
            // before it.
            editor.PutString("last_msg", message);
            editor.Commit();

            ScheduleNotification(LpPlatformConfiguration.ApplicationName, message);
    	}

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            LpLogger.LOG_W("GCM Error: " + errorId);
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
            LpLogger.LOG_E("GCM Error: " + errorId);
        }

        // Shows a status bar notification, or passes the message to the app if it is open
        private void ScheduleNotification(string title, string message)
        {
            // Backend is ready to receive notifications
            if (LpBackend.IsEngineRunning())
            {
                // No activity is shown - simple status bar notification
                if (LpFrontend.ActiveActivity == null)
                {
                    // When the engine is running but no activity is open, tapping the notification
                    // opens the main screen directly. When the engine is not running, it goes
                    // through StartApplication.
                    CreateNotification(title, message, typeof(MainScreenActivity));
                }
                else
                {
                    LpBackend.Instance.PushMessageReceivedWhileAppOpened(message);
                }
            }
            else
            {
                CreateNotification(title, message, typeof(StartApplication));
            }
        }

        // Creates status bar notification
        private void CreateNotification(string title, string message, Type activityToStart)
        {
            CreateNotificationCompat(title, message, activityToStart);
        }

        /// <summary>
        /// Creares compatible with Android previous versions Notification
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        private void CreateNotificationCompat(string title, string message, Type activityToStart)
        {
            NotificationCompat.Builder builder = new NotificationCompat.Builder(this)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true);

			NotificationCompat.BigTextStyle style = new NotificationCompat.BigTextStyle();
			style.BigText(message);
            builder.SetStyle(style);

			// The large icon and accent color are set only on Lollipop and later; older versions
			// get only the app icon as the small icon.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				builder.SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.Icon));
				//small icon here
				builder.SetSmallIcon(Resource.Drawable.PushIcon);
				//tint color only for lollipop (5.0+)
				builder.SetColor(this.Resources.GetColor(Resource.Color.primary).ToArgb());
			}
			else 
			{
				builder.SetSmallIcon(Resource.Drawable.Icon);
			}

            Intent notificationIntent = new Intent(this, activityToStart);
            notificationIntent.AddFlags(ActivityFlags.NewTask);
            notificationIntent.AddFlags(ActivityFlags.ClearTop);

            Android.App.TaskStackBuilder stackBuilder = Android.App.TaskStackBuilder.Create(this);
            stackBuilder.AddParentStack(Java.Lang.Class.FromType(activityToStart));
            stackBuilder.AddNextIntent(notificationIntent);

            // Request code 0 with UpdateCurrent means every notification shares one PendingIntent,
            // whose extras are replaced each time.
            PendingIntent pendingIntent = stackBuilder.GetPendingIntent(0, PendingIntentFlags.UpdateCurrent);

            builder.SetContentIntent(pendingIntent);

            NotificationManager notificationManager = GetSystemService(NotificationService) as NotificationManager;

            long seconds = LpDateTime.DateTimeTotalSeconds(LpDateTime.Now);

			// The id comes from the seconds count modulo 100000, so a push arriving in a different
			// second usually gets its own notification. Two pushes in the same second replace each
			// other. For example, 1234567 seconds gives 21313 + 34567 = 55880.
			int notificationId = (int)(21313 + seconds % 100000);

            notificationManager.Notify(notificationId, builder.Build());
        }

    }
}
