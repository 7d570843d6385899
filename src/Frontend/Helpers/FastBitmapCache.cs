using System;
using System.Collections.Generic;
using System.Linq;

using Android.Support.V4.Util;

using Java.IO;

using Android.Graphics;
using Android.Util;

using BackendLibrary;

using Frontend;
using Frontend.Helpers;
using System.Threading.Tasks;
using System.Threading;
using Android.Widget;
using Java.Lang;

//Bitmap cache with Bitmap scaling
namespace Frontend.Helpers
{
	/// <summary>
	/// LRU cache keyed by bitmap id; its capacity is measured in kilobytes, because SizeOf reports
	/// each bitmap's size in kilobytes.
	/// </summary>
	public class FastBitmapCache : Android.Support.V4.Util.LruCache
	{
		private Dictionary<int, Bitmap> _templatesForInBitmap;

		public FastBitmapCache(int size) : base(size)
		{
			_templatesForInBitmap = new Dictionary<int, Bitmap>();

			Log.Debug("[SZ]", "FastBitmapCahe of size " + size.ToString() + "kb created");
		}

		protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
		{
			// Return memory allocated by our chached bitmaps
			if (value is Bitmap) {
				// Assumes 4 bytes per pixel. For example, 200x150 gives 200*150*4/1024 = 117 KB,
				// with the result truncated.
				return (value as Bitmap).Height * (value as Bitmap).Width * 4 / 1024; // in kilobytes
			}

			return base.SizeOf (key, value);
		}
			
		/// <summary>
		/// Null bytes clear the view and return early. A cached bitmap is reused without decoding.
		/// Cancellation is checked only after a cached or decoded bitmap is available, so a bitmap
		/// decoded for a cancelled request is still cached.
		/// </summary>
		public async Task<bool> LoadBitmap(string bitmapId, ImageView imageView, byte[] imageBytes, int desiredWidth, int desiredHeight, CancellationToken ct)
		{
			Java.Lang.String bitmapIdJava = new Java.Lang.String(bitmapId);

			if(imageBytes == null) 
			{ 
				imageView.SetImageDrawable(null);

				imageView.AnimateAlphaAppearance();

				return true;
			}

			// check the cache if the image has been loaded
			Bitmap cachedBitmap = (Bitmap) Get (bitmapIdJava);

			if(cachedBitmap != null) 
			{ 
				ct.ThrowIfCancellationRequested();

				imageView.SetImageBitmap(cachedBitmap);

				imageView.AnimateAlphaAppearance();

				return true;
			}

			// Decoding uses the desired size, but the cache key is only bitmapId. Two calls with
			// the same id but different sizes therefore share whichever bitmap was cached first.
			var newBitmap = await LoadScaledDownBitmapForDisplayAsync(imageBytes, desiredWidth, desiredHeight);

			// store the image in the cache; bytes that do not decode give null, which clears the view
			if (newBitmap != null)
				Put(bitmapIdJava, newBitmap);

			ct.ThrowIfCancellationRequested();

			imageView.SetImageBitmap(newBitmap);

			imageView.AnimateAlphaAppearance();

			return true;
		}
			
		/// <summary>Load scaled down bitmap from bytes in as efficient a way as possible.</summary>
		/// <remarks>Loads a scaled down bitmap into a Task. As small as possible given requested dimensions.</remarks>
		/// <param name="imageBytes">Image bytes</param>
		/// <param name="desiredWidth">Desired width in pixels to scale bitmap when decoded.</param>
		/// <param name="desiredHeight">Desired height in pixels to scale bitmap when decoded.</param>
		/// <returns>Bitmap image.</returns>
		public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync (byte[] imageBytes, int desiredWidth, int desiredHeight)
		{
            var options = new BitmapFactory.Options ();
			
			// If either dimension is zero, sampling is skipped and the image is decoded at full
			// size.
			if (desiredHeight != 0 && desiredWidth != 0) {
				// First decode with InJustDecodeBounds=true to check dimensions of bitmap
				options.InJustDecodeBounds = true;

				// With InJustDecodeBounds set, only OutWidth and OutHeight are filled in; no
				// pixels are allocated.
				await BitmapFactory.DecodeByteArrayAsync (imageBytes, 0, imageBytes.Length, options);

				options.InSampleSize = CalculateInSampleSize (options, desiredWidth, desiredHeight);
			}

			// Now decode the bitmap to RAM
			options.InJustDecodeBounds = false;

            return await BitmapFactory.DecodeByteArrayAsync (imageBytes, 0, imageBytes.Length, options);
		}

		// As part of decoding always downscale the bitmap if it is bigger than the required width and height
		protected int CalculateInSampleSize (BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			// The sample size stays a power of 2, and doubling stops once either half-dimension
			// would drop to the requested size or below. For example, 4000x3000 requested at
			// 500x500 gives halves of 2000 and 1500; doubling goes 1, 2, then stops at 4 because
			// 1500/4 = 375 is not above 500. The decoded bitmap is then 1000x750.
			if (height > reqHeight || width > reqWidth) {
				// Calculate the largest inSampleSize value that is a power of 2 that keeps either
				// height or width bigger than the requested height and width.
				var halfHeight = height / 2;
				var halfWidth = width / 2;

				while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth) {
					inSampleSize *= 2;
				}
			}

			return inSampleSize;
		}
	}
}
