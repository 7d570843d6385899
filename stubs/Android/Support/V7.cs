// Stand-in for the Android Support Library v7 and Design bindings.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : FragmentActivity
	{
		private ActionBar _actionBar;
		public ActionBar SupportActionBar => _actionBar ?? (_actionBar = new ActionBar { Title = Title });
	}

	public class ActionBar : Java.Lang.Object
	{
		private string _title;

		public string Title { get { return _title; } set { _title = value; DeviceHost.Changed(); } }
		/// <summary>
		/// This is ignored here, so no up arrow is shown.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
	}
}

namespace Android.Support.V7.Widget
{
	// Lays out every position (later on the UI thread): a holder from the pool or CreateViewHolder, then OnBindViewHolder.
	public class RecyclerView : ViewGroup
	{
		private readonly List<ViewHolder> _holders = new List<ViewHolder>();
		private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
		private readonly RecycledViewPool _pool = new RecycledViewPool();
		private Adapter _adapter;
		private LayoutManager _layoutManager;
		private bool _layoutRequested;

		public RecyclerView(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public bool HasFixedSize { get; set; }
		public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
		public RecycledViewPool GetRecycledViewPool() => _pool;
		internal override ViewGroup.LayoutParams NewParams(int width, int height) => new LayoutParams(width, height);

		public void SetLayoutManager(LayoutManager layout) { _layoutManager = layout; RequestLayout(); }

		public void SetAdapter(Adapter adapter) { (_adapter = adapter).Owner = this; RequestLayout(); }

		internal void RequestLayout()
		{
			if (!_layoutRequested)
				DeviceHost.Post(Layout);
			_layoutRequested = true;
		}

		private void Layout()
		{
			_layoutRequested = false;
			if (_adapter == null || _layoutManager == null)
				return;
			_holders.ForEach(_pool.PutRecycledView);
			_holders.Clear();
			RemoveAllViews();
			for (int position = 0; position < _adapter.ItemCount; position++)
			{
				int type = _adapter.GetItemViewType(position);
				var holder = _pool.GetRecycledView(type) ?? _adapter.CreateViewHolder(this, type);
				holder.ItemId = _adapter.HasStableIds ? _adapter.GetItemId(position) : -1;
				_holders.Add(holder);
				_adapter.OnBindViewHolder(holder, position);
				AddView(holder.ItemView);
				// The offsets a decoration writes go into a new Rect and are dropped, while on
				// Android they pad the item.
				_decorations.ForEach(d => d.GetItemOffsets(new Rect(), holder.ItemView, this, new State(_adapter.ItemCount)));
			}
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal RecyclerView Owner;

			public abstract int ItemCount { get; }
			public bool HasStableIds { get; set; }
			public virtual int GetItemViewType(int position) => 0;
			public virtual long GetItemId(int position) => -1;
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public void NotifyDataSetChanged() => Relayout();
			/// <summary>
			/// Both notifications rebind every item with no animation, while Android animates a
			/// single removal.
			/// </summary>
			public void NotifyItemRemoved(int position) => Relayout();

			public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
			{
				var holder = OnCreateViewHolder(parent, viewType);
				holder.ItemViewType = viewType;
				return holder;
			}

			private void Relayout()
			{
				if (Owner != null)
					Owner.RequestLayout();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
			public Android.Views.View ItemView { get; private set; }
			public int ItemViewType { get; internal set; }
			public long ItemId { get; internal set; }
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public virtual void GetItemOffsets(Rect outRect, Android.Views.View view, RecyclerView parent, State state) => outRect.Set(0, 0, 0, 0);
		}

		public class State : Java.Lang.Object
		{
			internal State(int itemCount) { ItemCount = itemCount; }
			public int ItemCount { get; private set; }
		}

		public abstract class LayoutManager : Java.Lang.Object { }

		public class RecycledViewPool : Java.Lang.Object
		{
			private readonly Dictionary<int, List<ViewHolder>> _scrap = new Dictionary<int, List<ViewHolder>>();
			private readonly Dictionary<int, int> _max = new Dictionary<int, int>();

			public void SetMaxRecycledViews(int viewType, int max) => _max[viewType] = max;

			public void PutRecycledView(ViewHolder scrap)
			{
				var list = Scrap(scrap.ItemViewType);
				if (list.Count < (_max.ContainsKey(scrap.ItemViewType) ? _max[scrap.ItemViewType] : 5) && !list.Contains(scrap))
					list.Add(scrap);
			}

			public ViewHolder GetRecycledView(int viewType)
			{
				var list = Scrap(viewType);
				var holder = list.Count == 0 ? null : list[list.Count - 1];
				list.Remove(holder);
				return holder;
			}

			private List<ViewHolder> Scrap(int viewType)
			{
				if (!_scrap.ContainsKey(viewType))
					_scrap[viewType] = new List<ViewHolder>();
				return _scrap[viewType];
			}
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		/// <summary>
		/// The orientation and span settings here are ignored, and the layout manager only has to
		/// be set for layout to run.
		/// </summary>
		public LinearLayoutManager(Context context) { }
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager(Context context, int spanCount) : base(context) { }
		public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) { }

		public abstract class SpanSizeLookup : Java.Lang.Object
		{
			public abstract int GetSpanSize(int position);
		}
	}
}

namespace Android.Support.Design.Widget
{
	public class TextInputLayout : LinearLayout
	{
		private string _hint;
		private string _error;

		public TextInputLayout(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public string Hint { get { return _hint; } set { _hint = value; DeviceHost.Changed(); } }
		/// <summary>
		/// Setting Error leaves it hidden until ErrorEnabled is true, while Android's
		/// TextInputLayout turns errors on by itself when a non-empty error is set.
		/// </summary>
		public string Error { get { return ErrorEnabled ? _error : null; } set { _error = value; DeviceHost.Changed(); } }
		public bool ErrorEnabled { get; set; }
		public void SetHint(string hint) => Hint = hint;
		public void SetError(string error) => Error = error;
		public void SetErrorEnabled(bool enabled) => ErrorEnabled = enabled;
	}
}
