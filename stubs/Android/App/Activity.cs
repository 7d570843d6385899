// Stand-in for the Android.App components of Xamarin.Android.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	// DeviceHost makes the lifecycle calls; Finish takes effect later on the UI thread.
	public class Activity : ContextWrapper
	{
		private string _title;
		internal int State;
		internal bool WasStopped;

		public Activity()
		{
			Window = new Window(this);
		}

		public Intent Intent { get; set; }
		public Window Window { get; private set; }
		public bool IsFinishing { get; private set; }

		public string Title
		{
			get { return _title ?? ""; }
			set { _title = value; DeviceHost.Changed(); }
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnRestart() { }
		protected internal virtual void OnStart() { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnPause() { }
		protected internal virtual void OnStop() { }
		protected internal virtual void OnDestroy() { }
		protected internal virtual void OnNewIntent(Intent intent) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual void OnBackPressed() => Finish();
		public void RunOnUiThread(Action action) => DeviceHost.RunOnUi(action);
		public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

		public void SetContentView(int layoutResID)
		{
			Window.Content.RemoveAllViews();
			LayoutInflater.From(this).Inflate(layoutResID, Window.Content, true);
		}

		public virtual void Finish() { IsFinishing = true; DeviceHost.Post(() => DeviceHost.Destroy(this, true)); }

		public void FinishAffinity() { IsFinishing = true; DeviceHost.Post(DeviceHost.ClearTask); }
	}

	public class Application : ContextWrapper
	{
		public Application() { DeviceHost.App = this; }
		protected Application(IntPtr javaReference, JniHandleOwnership transfer) { DeviceHost.App = this; }
		public static Context Context => DeviceHost.App;
		public virtual void OnCreate() { }
	}

	public abstract class Service : ContextWrapper
	{
		public virtual void OnCreate() { }
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public abstract IBinder OnBind(Intent intent);
		public virtual void OnDestroy() { }
	}

	public abstract class IntentService : Service
	{
		private Task _work = Task.CompletedTask;

		protected IntentService() { }
		/// <summary>
		/// The name is ignored here; Android uses it to name the worker thread.
		/// </summary>
		protected IntentService(string name) { }
		protected abstract void OnHandleIntent(Intent intent);
		public override IBinder OnBind(Intent intent) => null;

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			Interlocked.Increment(ref DeviceHost.Busy);
			lock (this)
				_work = _work.ContinueWith(t =>
				{
					// Here an exception is only written to standard error and the next intent
					// still runs, whereas on Android it would end the app's process. This service
					// is also never stopped, so OnDestroy does not run, unlike an Android
					// IntentService, which stops itself once its queue is empty.
					try
					{
						OnHandleIntent(intent);
					}
					catch (Exception e)
					{
						Console.Error.WriteLine(GetType().Name + " crashed: " + e);
					}
					finally
					{
						Interlocked.Decrement(ref DeviceHost.Busy);
					}
				}, TaskScheduler.Default);
			return StartCommandResult.NotSticky;
		}
	}

	public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

	[Flags]
	public enum StartCommandFlags { }

	public enum Result { Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public Type ParentActivity { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Name { get; set; }
		public string Icon { get; set; }
		public bool Debuggable { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name) { Name = name; }
		public string Name { get; private set; }
		public string Value { get; set; }
	}
}
