// Stand-in for the PushSharp GCM client.
using System;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
	public static class PushClient
	{
		public const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
		public const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";


		// GCM answers with a broadcast of the device's token.
		public static void Register(Context context, params string[] senderIds)
		{
			var prefs = context.GetSharedPreferences("gcm", FileCreationMode.Private);
			// The token is a random GUID kept in the gcm preferences. It is made once and
			// broadcast again on each call, and no server is contacted.
			if (prefs.GetString("token", null) == null)
				prefs.Edit().PutString("token", Guid.NewGuid().ToString("N")).Commit();
			context.SendBroadcast(new Intent(ActionRegistration).PutExtra("registration_id", prefs.GetString("token", null)));
		}
	}

	public abstract class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
	{
		public override void OnReceive(Context context, Intent intent) => context.StartService(new Intent(intent).SetClass(context, typeof(TService)));
	}

	public abstract class PushHandlerServiceBase : IntentService
	{
		protected PushHandlerServiceBase(params string[] senderIds) { }
		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);
		protected abstract void OnMessage(Context context, Intent intent);
		protected virtual bool OnRecoverableError(Context context, string errorId) => true;
		protected abstract void OnError(Context context, string errorId);

		protected override void OnHandleIntent(Intent intent)
		{
			if (intent.Action == PushClient.ActionRegistration)
				OnRegistered(this, intent.GetStringExtra("registration_id"));
			else if (intent.Action == PushClient.ActionReceive)
				OnMessage(this, intent);
		}
	}
}
