// Stand-in for the Android Support Library v4 binding.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		public Bundle Arguments { get; set; }
		public FragmentActivity Activity { get; internal set; }
		public string Tag { get; internal set; }
		public Android.Views.View View { get; internal set; }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnStart() { }

		/// <summary>
		/// Adding a fragment runs OnCreate, OnCreateView and OnStart at once with null bundles,
		/// while Android also runs OnAttach, OnActivityCreated and OnResume.
		/// </summary>
		internal virtual void Attach() { OnCreate(null); View = OnCreateView(LayoutInflater.From(Activity), null, null); OnStart(); }
	}

	public class DialogFragment : Fragment
	{
		public const int StyleNoTitle = 1;

		public Dialog Dialog { get; private set; }
		public bool Cancelable { get; set; } = true;
		public void SetStyle(int style, int theme) { }
		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
		public virtual void OnDismiss(IDialogInterface dialog) => Activity.SupportFragmentManager.Fragments.Remove(this);

		public override void OnStart()
		{
			if (Dialog != null)
				Dialog.Show();
		}

		public void Dismiss()
		{
			if (Dialog != null)
				Dialog.Dismiss();
		}

		internal override void Attach()
		{
			OnCreate(null);
			Dialog = OnCreateDialog(null);
			Dialog.SetCancelable(Cancelable);
			Dialog.DismissEvent += (sender, args) => OnDismiss(Dialog);
			View = OnCreateView(LayoutInflater.From(Activity), null, null);
			if (View != null)
				Dialog.SetContentView(View);
			OnStart();
		}
	}

	public class FragmentActivity : Activity
	{
		private FragmentManager _fragmentManager;
		public FragmentManager SupportFragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));
	}

	public class FragmentManager : Java.Lang.Object
	{
		private readonly FragmentActivity _activity;
		internal readonly List<Fragment> Fragments = new List<Fragment>();

		internal FragmentManager(FragmentActivity activity) { _activity = activity; }
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		internal void Add(Fragment fragment, string tag)
		{
			fragment.Activity = _activity;
			fragment.Tag = tag;
			Fragments.Add(fragment);
			fragment.Attach();
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		private readonly FragmentManager _manager;
		private readonly List<KeyValuePair<Fragment, string>> _added = new List<KeyValuePair<Fragment, string>>();

		internal FragmentTransaction(FragmentManager manager) { _manager = manager; }
		public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
		public int CommitAllowingStateLoss() => Commit();

		public FragmentTransaction Add(Fragment fragment, string tag)
		{
			_added.Add(new KeyValuePair<Fragment, string>(fragment, tag));
			return this;
		}

		/// <summary>
		/// This returns 0, while Android returns the back stack entry's identifier, or a negative
		/// number when the transaction was not added to the back stack.
		/// </summary>
		public int Commit()
		{
			DeviceHost.Post(() => _added.ForEach(added => _manager.Add(added.Key, added.Value)));
			return 0;
		}
	}

	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		protected FragmentPagerAdapter(FragmentManager fm) { }
		public abstract Fragment GetItem(int position);
	}

	public class NotificationCompat : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			private readonly Notification _notification = new Notification();

			public Builder(Context context) { }
			public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
			public Builder SetContentText(string text) { _notification.Text = text; return this; }
			public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
			public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
			/// <summary>
			/// Style, icons and color are dropped, and Build returns the same Notification on each
			/// call, while Android builds a new one.
			/// </summary>
			public Builder SetStyle(Style style) => this;
			public Builder SetLargeIcon(Bitmap icon) => this;
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetColor(int argb) => this;
			public Notification Build() => _notification;
		}

		public abstract class Style : Java.Lang.Object { }

		public class BigTextStyle : Style
		{
			public BigTextStyle BigText(string cs) => this;
		}
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
	}
}

namespace Android.Support.V4.Content
{
	public abstract class WakefulBroadcastReceiver : BroadcastReceiver
	{
		/// <summary>
		/// No wake lock is held here, so CompleteWakefulIntent is always true, while Android gives
		/// false when no wake lock matches the intent.
		/// </summary>
		public static ComponentName StartWakefulService(Context context, Intent intent) => context.StartService(intent);
		public static bool CompleteWakefulIntent(Intent intent) => true;
	}
}

namespace Android.Support.V4.Util
{
	public class LruCache : Java.Lang.Object
	{
		private readonly int _maxSize;
		private readonly List<KeyValuePair<Java.Lang.Object, Java.Lang.Object>> _entries = new List<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>();
		private int _size;

		public LruCache(int maxSize) { _maxSize = maxSize; }
		protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;

		/// <summary>
		/// A miss gives null with no call to Create, unlike Android's LruCache.
		/// </summary>
		public Java.Lang.Object Get(Java.Lang.Object key)
		{
			lock (_entries)
			{
				var value = Remove(key);
				if (value != null)
					Put(key, value);
				return value;
			}
		}

		public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
		{
			lock (_entries)
			{
				var previous = Remove(key);
				_entries.Add(new KeyValuePair<Java.Lang.Object, Java.Lang.Object>(key, value));
				_size += SizeOf(key, value);
				while (_size > _maxSize && _entries.Count > 0)
					Remove(_entries[0].Key);
				return previous;
			}
		}

		private Java.Lang.Object Remove(Java.Lang.Object key)
		{
			int at = _entries.FindIndex(e => e.Key.Equals(key));
			if (at < 0)
				return null;
			var entry = _entries[at];
			_entries.RemoveAt(at);
			_size -= SizeOf(entry.Key, entry.Value);
			return entry.Value;
		}
	}
}

namespace Android.Support.V4.Widget
{
	// Children after the first are drawers, shown only while open.
	public class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		protected internal override void OnFinishInflate() => CloseDrawers();
		/// <summary>
		/// Any view just changes visibility here, while Android throws for a view that is not a
		/// drawer.
		/// </summary>
		public void OpenDrawer(Android.Views.View drawerView) => drawerView.Visibility = ViewStates.Visible;
		public void CloseDrawer(Android.Views.View drawerView) => drawerView.Visibility = ViewStates.Gone;
		public bool IsDrawerOpen(Android.Views.View drawer) => drawer.Visibility == ViewStates.Visible;
		internal override LayoutParams NewParams(int width, int height) => new MarginLayoutParams(width, height);

		public void CloseDrawers()
		{
			for (int i = 1; i < ChildCount; i++)
				CloseDrawer(GetChildAt(i));
		}
	}
}
