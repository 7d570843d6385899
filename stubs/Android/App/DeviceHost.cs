// Stand-in for the phone: its UI thread, the activities, what is on screen, the app's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public static class DeviceHost
	{
		private static readonly Queue<Action> Queue = new Queue<Action>();
		private static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
		private static Dictionary<string, int> _ids;
		private static Dictionary<int, string> _names;
		private static Assembly _app;
		private static string _appBase;
		private static int _nextId = 0x7F7F0000, _startId;

		public static string DataDir = Path.Combine(Path.GetTempPath(), "device-data");
		public static string PackageName = "com.syvetor.partner.briritia";
		// --set name=value; wins over values/*.xml.
		public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
		public static bool LocationEnabled = true;
		// The phone's connection: "wifi" (Wi-Fi on and connected), "mobile" (Wi-Fi off, mobile data on) or "off".
		public static string Network = "wifi";
		public static Application App;
		// The last is on top.
		public static readonly List<Activity> Activities = new List<Activity>();
		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<Notification> Notifications = new List<Notification>();
		// Analytics, Insights, Facebook, opened links; lock it to read.
		public static readonly List<string> Records = new List<string>();
		// Grows with every change.
		public static int Version;
		public static int Busy;

		public static Thread UiThread { get; private set; }
		public static Activity Top => Activities.LastOrDefault();
		public static string ResDir => Path.Combine(AppBase, "Resources");
		public static string FilesDir => Directory.CreateDirectory(Path.Combine(DataDir, "files")).FullName;
		public static bool IsIdle { get { lock (Queue) return Queue.Count == 0 && Busy == 0; } }
		public static void Changed() => Interlocked.Increment(ref Version);

		public static Assembly AppAssembly
		{
			get { return _app ?? (_app = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetCustomAttribute<ResourceDesignerAttribute>()?.IsApplication == true)); }
			set { _app = value; }
		}

		// Holds Resources/ and Assets/.
		public static string AppBase
		{
			get { return _appBase ?? (_appBase = string.IsNullOrEmpty(AppAssembly?.Location) ? AppContext.BaseDirectory : Path.GetDirectoryName(AppAssembly.Location)); }
			set { _appBase = value; }
		}

		public static void Record(string line)
		{
			lock (Records)
				Records.Add(line);
			Changed();
		}

		public static void Post(Action action)
		{
			lock (Queue)
			{
				Queue.Enqueue(action);
				Monitor.PulseAll(Queue);
			}
		}

		// The calling thread becomes the UI thread; an item's exception propagates (a crash).
		public static bool RunOne(int timeoutMs)
		{
			if (UiThread != Thread.CurrentThread)
				SynchronizationContext.SetSynchronizationContext(new UiContext());
			UiThread = Thread.CurrentThread;
			Action action;
			lock (Queue)
			{
				if (Queue.Count == 0 && timeoutMs != 0)
					Monitor.Wait(Queue, timeoutMs);
				if (Queue.Count == 0)
					return false;
				action = Queue.Dequeue();
			}
			action();
			return true;
		}

		internal static void RunOnUi(Action action)
		{
			if (Thread.CurrentThread == UiThread)
				action();
			else
				Post(action);
		}

		private sealed class UiContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => DeviceHost.Post(() => d(state));
		}

		public static void Back()
		{
			if (Dialogs.Count == 0)
				Top?.OnBackPressed();
			else if (Dialogs.Last().Cancelable)
				Dialogs.Last().Cancel();
		}

		// The home item, else up to the declared parent.
		public static void Up()
		{
			var activity = Top;
			if (activity == null || activity.OnOptionsItemSelected(new MenuItemImpl(Resource.Id.Home)))
				return;
			var parent = activity.GetType().GetCustomAttribute<ActivityAttribute>()?.ParentActivity;
			if (parent == null)
				return;
			activity.StartActivity(new Intent(activity, parent).AddFlags(ActivityFlags.ClearTop));
			activity.Finish();
		}

		public static bool Type(TextView view, string text) => view.Type(text);
		public static bool Backspace(TextView view) => view.Backspace();
		public static void Push(string text) => App.SendBroadcast(new Intent(PushSharp.Client.PushClient.ActionReceive).PutExtra("message", text));
		public static bool EnterGeofence(string regionId) => Geofence.Plugin.CrossGeofence.Enter(regionId);

		// A reboot drops the regions Play services monitored; then the boot broadcast.
		public static void Boot()
		{
			File.Delete(Geofence.Plugin.CrossGeofence.Kept);
			App.SendBroadcast(new Intent(Intent.ActionBootCompleted));
		}

		public static void Open(Notification notification)
		{
			if (notification.AutoCancel)
				Notifications.Remove(notification);
			Changed();
			notification.ContentIntent?.Send();
		}

		internal static void Launch(Intent intent)
		{
			var type = intent.ComponentType;
			var flags = intent.Flags;
			// Only ClearTask, SingleTop and ClearTop of the intent flags are honored here, and all
			// activities share one stack. A flag such as NewTask opens no separate task, as it can
			// on Android.
			if (flags.HasFlag(ActivityFlags.ClearTask))
				ClearTask();
			var attr = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
			bool singleTop = attr.LaunchMode == LaunchMode.SingleTop || flags.HasFlag(ActivityFlags.SingleTop);
			var target = attr.LaunchMode == LaunchMode.SingleTask || flags.HasFlag(ActivityFlags.ClearTop) ? Activities.LastOrDefault(a => a.GetType() == type)
				: singleTop && Top?.GetType() == type ? Top : null;
			// As Android does, the screens above the target stop and go only once the target is resumed.
			var above = target == null ? new List<Activity>() : Activities.Skip(Activities.IndexOf(target) + 1).Reverse().ToList();
			if (target != null)
			{
				MoveTo(Top, 1);
				if (attr.LaunchMode == LaunchMode.Multiple && !singleTop)
					Destroy(target, false);
				else
				{
					MoveTo(target, 1);
					target.OnNewIntent(intent);
					MoveTo(target, 2);
					above.ForEach(a => Destroy(a, false));
					return;
				}
			}
			var below = Top;
			if (below != null)
				MoveTo(below, 1);
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			Activities.Add(activity);
			activity.OnCreate(null);
			if (activity.IsFinishing)
				Destroy(activity, true);
			else
				MoveTo(activity, 2);
			above.ForEach(a => Destroy(a, false));
			if (below == null || activity.IsFinishing)
				return;
			MoveTo(below, 0);
			if (below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
				Destroy(below, false);
		}

		// To created (0), started (1) or resumed (2).
		internal static void MoveTo(Activity a, int state)
		{
			if (a.State == 0 && state > 0)
			{
				if (a.WasStopped)
					a.OnRestart();
				a.OnStart();
				a.State = 1;
			}
			if (a.State == 1 && state == 2)
			{
				a.OnResume();
				a.State = 2;
			}
			if (a.State == 2 && state < 2)
			{
				a.OnPause();
				a.State = 1;
			}
			if (a.State == 1 && state == 0)
			{
				a.OnStop();
				a.State = 0;
				a.WasStopped = true;
			}
			Changed();
		}

		internal static void Destroy(Activity a, bool resumeBelow)
		{
			if (!Activities.Contains(a))
				return;
			bool wasTop = a == Top;
			if (a.State == 2)
				MoveTo(a, 1);
			Activities.Remove(a);
			if (resumeBelow && wasTop && Top != null)
				MoveTo(Top, 2);
			MoveTo(a, 0);
			Dialogs.Where(d => d.Context == a).ToList().ForEach(d => d.Dismiss());
			a.OnDestroy();
		}

		internal static void ClearTask()
		{
			while (Top != null)
				Destroy(Top, false);
		}

		internal static void StartService(Intent intent)
		{
			Post(() =>
			{
				Service service;
				if (!Services.TryGetValue(intent.ComponentType, out service))
				{
					Services[intent.ComponentType] = service = (Service)Activator.CreateInstance(intent.ComponentType);
					service.OnCreate();
				}
				// The start id comes from one counter shared by every service type, whereas on
				// Android each running service numbers its own starts from 1.
				service.OnStartCommand(intent, 0, ++_startId);
			});
		}

		internal static void Broadcast(Intent intent)
		{
			var receivers = intent.ComponentType != null ? new[] { intent.ComponentType } : AppAssembly.GetTypes()
				.Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute)) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
				.ToArray();
			foreach (var type in receivers)
				Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(App, intent));
		}

		// kind: id, layout, string, color, drawable, anim...
		public static int Lookup(string kind, string name)
		{
			lock (Queue)
				return Index().Item1.TryGetValue(kind + "/" + name, out int id) ? id : 0;
		}

		public static string NameOf(int id)
		{
			lock (Queue)
				return Index().Item2.TryGetValue(id, out string name) ? name : null;
		}

		// A name the app's Resource.Id lacks gets a new id.
		internal static int IdOf(string reference)
		{
			var name = reference.Substring(reference.IndexOf('/') + 1);
			var framework = typeof(Resource.Id).GetFields().FirstOrDefault(f => f.Name.ToLowerInvariant() == name.ToLowerInvariant());
			if (reference.Contains("android:") && framework != null)
				return (int)framework.GetValue(null);
			lock (Queue)
			{
				if (!Index().Item1.ContainsKey("id/" + name))
				{
					_names[_nextId] = "id/" + name;
					_ids["id/" + name] = _nextId++;
				}
				return _ids["id/" + name];
			}
		}

		private static Tuple<Dictionary<string, int>, Dictionary<int, string>> Index()
		{
			if (_ids == null)
			{
				_names = typeof(Resource.Id).GetFields().ToDictionary(f => (int)f.GetValue(null), f => "id/" + f.Name.ToLowerInvariant());
				_ids = new Dictionary<string, int>();
				var designer = AppAssembly?.GetCustomAttribute<ResourceDesignerAttribute>();
				foreach (var nested in designer == null ? new Type[0] : AppAssembly.GetType(designer.FullName).GetNestedTypes())
					foreach (var field in nested.GetFields().Where(f => f.IsStatic && f.FieldType == typeof(int)))
					{
						var key = (nested.Name == "Animation" ? "anim" : nested.Name == "Dimension" ? "dimen" : nested.Name.ToLowerInvariant()) + "/" + field.Name;
						_ids[key] = (int)field.GetValue(null);
						_names[_ids[key]] = key;
					}
			}
			return Tuple.Create(_ids, _names);
		}

		internal static string FindFile(string folder, string name)
		{
			// Folders are tried shortest name first, and the device configuration is not
			// consulted, so values wins over values-v21 and drawable over drawable-hdpi. Android
			// instead picks the folder whose qualifiers best fit the device.
			return !Directory.Exists(ResDir) ? null : Directory.GetDirectories(ResDir, folder + "*").OrderBy(d => d.Length).SelectMany(Directory.GetFiles)
				.FirstOrDefault(f => Path.GetFileName(f).Split('.')[0].ToLowerInvariant() == name.ToLowerInvariant());
		}
	}
}
