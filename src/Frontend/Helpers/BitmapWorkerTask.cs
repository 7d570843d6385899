using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Java.Lang;
using Android.Graphics.Drawables;

namespace Frontend.Helpers {
	/// <summary>
	/// Decodes image bytes into a bitmap scaled near the requested size, then shows and caches it.
	/// The view is held weakly so a pending decode does not keep a detached ImageView alive.
	/// </summary>
	public class BitmapWorkerTask {
		private WeakReference<ImageView> _imageViewReference;
		private byte[] _imageBytes;
		private FastBitmapCache fastBitmapCache;
		private Java.Lang.String cacheBitmapId;

		private int _desiredWidth;
		private int _desiredHeight;

		private Task<Bitmap> _task;

		public BitmapWorkerTask(ImageView imageView, byte[] imageBytes, FastBitmapCache fastBitmapCache, Java.Lang.String cacheBitmapId, int desiredWidth, int desiredHeight) {
			_imageViewReference = new WeakReference<ImageView>(imageView);
			_imageBytes = imageBytes;
			this.fastBitmapCache = fastBitmapCache;
			this.cacheBitmapId = cacheBitmapId;

			_desiredWidth = desiredWidth;
			_desiredHeight = desiredHeight;
		}

		public async void Execute() {
			_task = LoadScaledDownBitmapForDisplayAsync();
			Bitmap bitmap = await _task;
			OnPostExecute(bitmap);
		}

		/// <summary>
		///  Decode and sample down a bitmap from the image bytes to the requested width and height.
		/// </summary>
		/// <returns>The scaled down bitmap.</returns>
		public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync() {

			// First decode with inJustDecodeBounds=true to check dimensions

			var options = new BitmapFactory.Options {
				InJustDecodeBounds = true
			};

			// Bounds-only pass: with InJustDecodeBounds set, only the options' size fields are
			// filled, so the returned value is ignored.
			await BitmapFactory.DecodeByteArrayAsync(_imageBytes, 0, _imageBytes.Length, options);



			// Calculate inSampleSize
			options.InSampleSize = LpFrontend.CalculateInSampleSize(options, _desiredWidth, _desiredHeight);

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;

			return await BitmapFactory.DecodeByteArrayAsync(_imageBytes, 0, _imageBytes.Length, options);
		}

		protected void OnPostExecute(Bitmap bitmap) {
			if (IsCancelled) {
				bitmap = null;
			}

			if (_imageViewReference == null) return;


			ImageView imageView;

			_imageViewReference.TryGetTarget(out imageView);

			if (imageView == null) return;

			// The bitmap is cached and shown only if the view's AsyncDrawable still points to this
			// task. A recycled view rebound to another task keeps that task's image.
			if (bitmap != null) {
				var imageViewBitmapWorkerTask = GetBitmapWorkerTask(imageView);
				if (this == imageViewBitmapWorkerTask) {
					fastBitmapCache.Put(cacheBitmapId, bitmap);

					imageView.SetImageBitmap(bitmap);
				}
			} else if (this == GetBitmapWorkerTask(imageView)) {
				// A cancelled or failed decode clears the view it still waits on rather than leaving
				// a stale image; a view rebound to another task keeps that task's image.
				imageView.SetImageDrawable(null);
			}

		}

		private BitmapWorkerTask GetBitmapWorkerTask(ImageView imageView) {
			if (imageView != null) {
				var drawable = imageView.Drawable;
				var asyncDrawable = drawable as AsyncDrawable;
				if (asyncDrawable != null) {
					return asyncDrawable.BitmapWorkerTask;
				}
			}

			// Views without an AsyncDrawable yield null, so a finished decode is neither shown,
			// cached nor cleared for them.
			return null;
		}

		public bool IsCancelled {
			get;
			set;
		}

		public byte[] ImageBytes {
			get { return _imageBytes; }
			set { _imageBytes = value; }
		}

		/// <summary>
		/// Call only after Execute, since _task is assigned there.
		/// </summary>
		public void Cancel(bool cancel) {
			// A task still decoding cannot be disposed; its result is dropped as cancelled instead.
			if (_task.IsCompleted)
				_task.Dispose();
			IsCancelled = cancel;
		}
	}
}
