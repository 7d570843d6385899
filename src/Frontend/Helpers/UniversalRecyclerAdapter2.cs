/*
 * Provides a generic RecyclerView adapter in which a subclass supplies a flat list of AdapterItem
 * entries, each pairing a data object with an item type. That type is also the view type:
 * OnCreateViewHolder inflates the layout mapped to it in ItemViewTypes, and OnBindViewHolder
 * passes the entry to the subclass's ProceedWithItem. The list is built once in the constructor
 * and rebuilt wholesale by Update. View holders cache child views by id and track one bitmap
 * loader task per ImageView id for images loaded through the shared FastBitmapCache.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary.LogFolder;
using Java.Lang;

namespace Frontend.Helpers
{
    public abstract class UniversalRecyclerAdapter2<T> : Android.Support.V7.Widget.RecyclerView.Adapter, View.IOnClickListener
    {
        protected int _rawLayoutId;

        protected FastBitmapCache BitmapCache;
        protected IList<AdapterItem> _items;
        protected object ElementsPackId;

        protected Dictionary<int, int> ItemViewTypes;

        protected UniversalRecyclerAdapter2(Dictionary<int, int> itemViewTypes, object elementsPackId = null)
        {
            ItemViewTypes = itemViewTypes;
            ElementsPackId = elementsPackId;
            // A fifth of the maximum heap in kilobytes, e.g. 262144 KB gives 52428.
            int maxMemory = (int) (Runtime.GetRuntime().MaxMemory()/1024);
            int cacheSize = maxMemory/5;
            BitmapCache = new FastBitmapCache(cacheSize);
            // The constructor calls the subclass override, which therefore runs before the
            // subclass's own constructor body and cannot rely on fields set there.
            _items = GetAdapterItemList();
        }

        public void Update(int position = -1)
        {
            _items = GetAdapterItemList();
            // NotifyDataSetChanged makes every visible row rebind, since the new list is not
            // compared with the old one.
            NotifyDataSetChanged();
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                // Out-of-range positions yield -1 instead of throwing.
                return _items[position].ItemType;
            }
            catch (ArgumentOutOfRangeException)
            {
                return -1;
            }
        }

        protected abstract IList<AdapterItem> GetAdapterItemList();

        protected abstract void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, T dataItem);

        /// <summary>
        /// If this holder already has a load running for the same object, nothing is done.
        /// Otherwise any older load for this ImageView is cancelled first, so a recycled holder
        /// never shows a stale bitmap. The task is removed only when the load reports success and
        /// is still the one registered for the view.
        /// </summary>
        protected async void LoadImageAsynchronously(ImageView imageView, int objectId, AdapterViewHolder cardViewHolder, byte[] imageBytes,
            string cacheId, int desiredWidth = 0, int desiredHeight = 0)
        {
            if (cardViewHolder.GetBitmapLoaderTask(imageView) != null
                && cardViewHolder.GetBitmapLoaderTask(imageView).ObjectId == objectId)
            {
                return;
            }
            imageView.SetImageDrawable(null);
            if (cardViewHolder.GetBitmapLoaderTask(imageView) != null)
            {
                cardViewHolder.GetBitmapLoaderTask(imageView).Cancel();
                cardViewHolder.RemoveBitmapLoaderTask(imageView);
            }
            // The token goes to LoadBitmap and is kept in the task, so the Cancel call above can
            // stop a load still in progress for a recycled holder.
            var cancellationTokenSource = new CancellationTokenSource();
            BitmapLoaderTask task = new BitmapLoaderTask(objectId,
                BitmapCache.LoadBitmap(cacheId, imageView, imageBytes, desiredWidth, desiredHeight, cancellationTokenSource.Token),
                cancellationTokenSource);
            cardViewHolder.PutBitmapLoaderTask(imageView, task);
            try
            {
                if (await task.AsyncTask && cardViewHolder.GetBitmapLoaderTask(imageView) == task)
                {
                    cardViewHolder.RemoveBitmapLoaderTask(imageView);
                }
            }
            catch (OperationCanceledException e)
            {
                LpLogger.LOG_D("Load bitmap operation cancelled " + e);
            }
        }

        public override int ItemCount
        {
            get
            {
                return _items.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            AdapterViewHolder adapterViewHolder = viewHolder as AdapterViewHolder;
            try
            {
                // The item type and data come from the same entry; out-of-range positions are
                // skipped, leaving the holder as it was.
                ProceedWithItem(adapterViewHolder, _items[position].ItemType, _items[position].DataItem);
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Android.Util.Log.Debug("[SZ]", "OnCreateViewHolder " + viewType);
            // ItemViewTypes must map every item type the subclass produces to a layout id; a
            // missing entry makes the dictionary lookup throw.
            View itemRootView = LayoutInflater.From(parent.Context).Inflate(ItemViewTypes[viewType], parent, false);
            return new AdapterViewHolder(itemRootView);
        }

        /// <summary>
        /// Does nothing by default; subclasses that register the adapter as a view's click listener
        /// override it.
        /// </summary>
        public virtual void OnClick(View v)
        {
        }

        public class AdapterViewHolder : RecyclerView.ViewHolder
        {
            /// <summary>
            /// Views found by resource id, kept for the holder's lifetime; a null lookup result is
            /// cached too.
            /// </summary>
            private readonly Dictionary<int, View> _cachedViews;
            private readonly Dictionary<int, BitmapLoaderTask> _imageLoaders;
            public BitmapLoaderTask BitmapLoaderTask;

            public AdapterViewHolder(View itemRootView) : base(itemRootView)
            {
                _cachedViews = new Dictionary<int, View>();
                _imageLoaders = new Dictionary<int, BitmapLoaderTask>();
            }

            public K FindViewById<K>(int resourceId) where K : View
            {
                if (_cachedViews.ContainsKey(resourceId))
                    return (K) _cachedViews[resourceId];
                K result = ItemView.FindViewById<K>(resourceId);
                _cachedViews.Add(resourceId, result);
                return result;
            }


            public void PutBitmapLoaderTask(ImageView imageView, BitmapLoaderTask task)
            {
                // Dictionary.Add throws on a duplicate id, which is why LoadImageAsynchronously
                // removes an existing task before putting a new one.
                _imageLoaders.Add(imageView.Id, task);
            }

            public BitmapLoaderTask GetBitmapLoaderTask(ImageView imageView)
            {
                BitmapLoaderTask task;
                _imageLoaders.TryGetValue(imageView.Id, out task);
                return task;
            }

            public void RemoveBitmapLoaderTask(ImageView imageView)
            {
                _imageLoaders.Remove(imageView.Id);
            }
        }

        /// <summary>
        /// Immutable pair of a data object and its item type.
        /// </summary>
        public class AdapterItem
        {
            private T _dataItem;
            private int _itemType;

            public AdapterItem(T dataItem, int itemType)
            {
                _dataItem = dataItem;
                _itemType = itemType;
            }

            public T DataItem
            {
                get { return _dataItem; }
            }

            public int ItemType
            {
                get { return _itemType; }
            }
        }
    }
}
