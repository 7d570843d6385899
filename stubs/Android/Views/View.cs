// Stand-in for the views of Android.Views (Xamarin.Android): they keep their state and raise their events.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum SoftInput { StateHidden = 2, AdjustResize = 0x10, AdjustPan = 0x20 }

	public interface IViewParent { }

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;
		private readonly Dictionary<int, Java.Lang.Object> _tags = new Dictionary<int, Java.Lang.Object>();
		private ViewStates _visibility;
		private bool _enabled = true;
		private IOnClickListener _listener;

		protected View(IntPtr javaReference, JniHandleOwnership transfer) : this(null) { }

		// Layout attributes apply before the subclass constructor runs, as on Android.
		public View(Context context, IAttributeSet attrs = null)
		{
			Context = context;
			Id = NoId;
			Focusable = true;
			if (attrs is LayoutAttributes)
				Apply((LayoutAttributes)attrs);
		}

		public interface IOnClickListener
		{
			void OnClick(View v);
		}

		public event EventHandler Click;
		public int Id { get; set; }
		public Context Context { get; private set; }
		public IViewParent Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public TouchDelegate TouchDelegate { get; set; }
		public bool Focusable { get; set; }
		public ViewStates Visibility { get { return _visibility; } set { _visibility = value; DeviceHost.Changed(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; DeviceHost.Changed(); } }
		protected internal virtual void OnFinishInflate() { }
		public void SetTag(int key, Java.Lang.Object tag) => _tags[key] = tag;
		public Java.Lang.Object GetTag(int key) => _tags.ContainsKey(key) ? _tags[key] : null;
		public void SetOnClickListener(IOnClickListener l) => _listener = l;
		/// <summary>
		/// This is ignored here, so no background is set.
		/// </summary>
		public void SetBackgroundResource(int resid) { }
		// Nothing is measured.
		public void GetHitRect(Rect outRect) => outRect.Set(0, 0, 0, 0);
		public void StartAnimation(Animation animation) => animation.Start();
		/// <summary>
		/// Android's FindViewById returns null for NoId, while here NoId matches the first view
		/// without an id.
		/// </summary>
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		internal virtual View Find(int id) => Id == id ? this : null;

		public bool Post(Action action)
		{
			DeviceHost.Post(action);
			return true;
		}

		internal virtual void Apply(LayoutAttributes attrs)
		{
			if (attrs["id"] != null)
				Id = DeviceHost.IdOf(attrs["id"]);
			if (attrs["visibility"] != null)
				_visibility = attrs["visibility"] == "gone" ? ViewStates.Gone : attrs["visibility"] == "invisible" ? ViewStates.Invisible : 0;
			_enabled = attrs["enabled"] != "false";
		}

		public virtual bool PerformClick()
		{
			if (_listener != null)
				_listener.OnClick(this);
			if (Click != null)
				Click(this, EventArgs.Empty);
			// The listener and Click are kept apart here and both run, while in Xamarin.Android
			// Click is built on the single click listener, so one replaces the other.
			return _listener != null || Click != null;
		}
	}

	public class ViewGroup : View, IViewParent
	{
		private readonly List<View> _children = new List<View>();

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public ViewGroup(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public int ChildCount => _children.Count;
		public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
		public void AddView(View child) => AddView(child, -1, null);
		internal virtual LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

		/// <summary>
		/// Android throws when the child already has a parent, while this stub checks nothing and
		/// just sets the new parent.
		/// </summary>
		public void AddView(View child, int index, LayoutParams @params)
		{
			child.LayoutParameters = @params ?? child.LayoutParameters ?? NewParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			child.Parent = this;
			_children.Insert(index < 0 ? _children.Count : index, child);
			DeviceHost.Changed();
		}

		public void RemoveAllViews() { _children.ForEach(child => child.Parent = null); _children.Clear(); DeviceHost.Changed(); }

		internal override View Find(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in _children)
				if (child.Find(id) != null)
					return child.Find(id);
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class TouchDelegate : Java.Lang.Object
	{
		/// <summary>
		/// The bounds and delegate view are ignored, and touches are not forwarded.
		/// </summary>
		public TouchDelegate(Rect bounds, View delegateView) { }
	}

	public class Window : Java.Lang.Object
	{
		internal readonly Widget.FrameLayout Content;

		internal Window(Context context) { Content = new Widget.FrameLayout(context); }
		public View DecorView => Content;
		public void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) { }

		internal void SetContent(View view) { Content.RemoveAllViews(); Content.AddView(view); }
	}

	public interface IMenuItem
	{
		int ItemId { get; }
	}

	internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		internal MenuItemImpl(int itemId) { ItemId = itemId; }
		public int ItemId { get; private set; }
	}
}
