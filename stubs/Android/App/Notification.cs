// Stand-in for the notifications, alarms, pending intents and task stacks of Android.App.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;

namespace Android.App
{
	public sealed class Notification : Java.Lang.Object
	{
		public int Id { get; internal set; }
		public string Title { get; internal set; }
		public string Text { get; internal set; }
		public bool AutoCancel { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }
	}

	public sealed class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification notification)
		{
			DeviceHost.Post(() =>
			{
				DeviceHost.Notifications.RemoveAll(n => n.Id == id);
				notification.Id = id;
				DeviceHost.Notifications.Add(notification);
				DeviceHost.Changed();
			});
		}
	}

	public sealed class AlarmManager : Java.Lang.Object
	{
		// No alarm is ever set.
		public void Cancel(PendingIntent operation) { }
	}

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x08000000 }

	public sealed class PendingIntent : Java.Lang.Object
	{
		private readonly Intent[] _intents;
		private readonly bool _service;

		internal PendingIntent(Intent[] intents, bool service) { _intents = intents; _service = service; }

		/// <summary>
		/// requestCode and flags are ignored, so each call gives a new PendingIntent. On Android a
		/// matching request code yields the same one, and UpdateCurrent replaces its extras.
		/// </summary>
		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(new[] { intent }, true);

		public void Send()
		{
			foreach (var intent in _intents)
				if (_service)
					DeviceHost.App.StartService(intent);
				else
					DeviceHost.App.StartActivity(intent);
		}
	}

	public sealed class TaskStackBuilder : Java.Lang.Object
	{
		private readonly Context _context;
		private readonly List<Intent> _intents = new List<Intent>();

		private TaskStackBuilder(Context context) { _context = context; }
		public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

		public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
		{
			int at = _intents.Count;
			for (var attr = sourceActivityClass.Type.GetCustomAttribute<ActivityAttribute>(); attr != null && attr.ParentActivity != null;
				attr = attr.ParentActivity.GetCustomAttribute<ActivityAttribute>())
				_intents.Insert(at, new Intent(_context, attr.ParentActivity));
			return this;
		}

		public TaskStackBuilder AddNextIntent(Intent nextIntent)
		{
			_intents.Add(nextIntent);
			return this;
		}

		public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags)
		{
			var intents = _intents.Select(i => new Intent(i)).ToArray();
			intents[0].AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
			return new PendingIntent(intents, false);
		}
	}
}
