// Stand-in for the layouts, images and lists of Android.Widget.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public RelativeLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		/// <summary>
		/// The defStyle argument is dropped here and only context and attrs reach the base, while
		/// Android applies the given default style.
		/// </summary>
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public Drawable Drawable { get; private set; }
		public void SetImageBitmap(Bitmap bm) => SetImageDrawable(new BitmapDrawable(Resources.Instance, bm));

		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; DeviceHost.Changed(); }

		public void SetImageResource(int resId)
		{
			try
			{
				SetImageDrawable(Resources.Instance.GetDrawable(resId));
			}
			catch (Resources.NotFoundException)
			{
				SetImageDrawable(null);
			}
		}

		internal override void Apply(LayoutAttributes attrs)
		{
			base.Apply(attrs);
			if (attrs["src"] != null)
				SetImageResource(DeviceHost.Lookup("drawable", attrs["src"].Substring(attrs["src"].IndexOf('/') + 1)));
		}
	}

	public class ProgressBar : View
	{
		private int _progress;

		public ProgressBar(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		/// <summary>
		/// The value is stored as given, with no clamping, whereas Android's ProgressBar keeps
		/// progress within its min and max.
		/// </summary>
		public int Progress { get { return _progress; } set { _progress = value; DeviceHost.Changed(); } }
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public class ArrayAdapter<T> : BaseAdapter
	{
		private readonly IList<T> _objects;
		private readonly int _resource;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			_resource = textViewResourceId;
			_objects = objects;
		}

		public Context Context { get; private set; }
		public override int Count => _objects.Count;
		public T GetItem(int position) => _objects[position];

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? (_resource == 0 ? new TextView(Context) : LayoutInflater.From(Context).Inflate(_resource, parent, false));
			((TextView)view).Text = Convert.ToString(_objects[position]);
			return view;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public event EventHandler<ItemClickEventArgs> ItemClick;

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick != null)
				ItemClick(this, new ItemClickEventArgs { Position = position });
			return ItemClick != null;
		}

		public class ItemClickEventArgs : EventArgs
		{
			/// <summary>
			/// These args carry only Position, while Xamarin.Android's also carry the parent, the
			/// view and the id.
			/// </summary>
			public int Position { get; internal set; }
		}
	}

	public class ListView : AdapterView
	{
		private BaseAdapter _adapter;
		private bool _layoutRequested;

		public ListView(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public BaseAdapter Adapter { get { return _adapter; } set { _adapter = value; RequestLayout(); } }

		internal void RequestLayout()
		{
			if (_layoutRequested)
				return;
			_layoutRequested = true;
			// Every adapter row is built in one posted pass, whether on screen or not, whereas
			// Android's ListView makes views only for the rows it shows.
			DeviceHost.Post(() =>
			{
				_layoutRequested = false;
				var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
				RemoveAllViews();
				for (int i = 0; i < _adapter.Count; i++)
					AddView(_adapter.GetView(i, i < old.Count ? old[i] : null, this));
			});
		}
	}
}
