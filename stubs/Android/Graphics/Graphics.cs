// Stand-in for Android.Graphics and Android.Graphics.Drawables of Xamarin.Android.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;

namespace Android.Graphics
{
	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;

		public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
	}

	public struct Color
	{
		private readonly int _argb;

		public Color(int argb) { _argb = argb; }
		public static Color Transparent => new Color(0);
		public int ToArgb() => _argb;

		public static Color ParseColor(string colorString)
		{
			var hex = colorString.Trim().TrimStart('#');
			// Three- and four-digit forms are expanded here, though Android's Color.parseColor
			// rejects them. Color names such as red are not taken here, though Android accepts
			// them.
			if (hex.Length <= 4)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			return new Color((int)(Convert.ToUInt32(hex, 16) | (hex.Length == 6 ? 0xFF000000 : 0)));
		}
	}

	public enum TypefaceStyle { Normal = 0 }

	public sealed class Typeface : Java.Lang.Object
	{
		public static Typeface Default { get; } = new Typeface();

		public static Typeface CreateFromAsset(AssetManager mgr, string path)
			=> File.Exists(mgr.PathOf(path)) ? new Typeface() : throw new Java.Lang.RuntimeException("Font asset not found " + path);
	}

	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap(int width, int height) { Width = width; Height = height; }

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	// Decodes the size of a PNG, divided by the sample size; anything else gives null.
	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		// Done at once, so an await stays on the UI thread.
		public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options opts) => Task.FromResult(DecodeByteArray(data, offset, length, opts));

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts = null)
		{
			bool png = data != null && length >= 24 && data.Skip(offset).Take(8).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			// Any sample size divides here; Android rounds it down to a power of two, so 3 acts as
			// 2 there.
			int sample = opts == null ? 1 : Math.Max(1, opts.InSampleSize);
			int width = png ? Math.Max(1, BigEndian(data, offset + 16) / sample) : -1;
			int height = png ? Math.Max(1, BigEndian(data, offset + 20) / sample) : -1;
			if (opts != null)
			{
				opts.OutWidth = width;
				opts.OutHeight = height;
			}
			return png && (opts == null || !opts.InJustDecodeBounds) ? new Bitmap(width, height) : null;
		}

		public static Bitmap DecodeResource(Resources res, int id)
		{
			try
			{
				var drawable = res.GetDrawable(id) as Drawables.BitmapDrawable;
				return drawable == null ? null : drawable.Bitmap;
			}
			catch (Resources.NotFoundException)
			{
				return null;
			}
		}

		private static int BigEndian(byte[] data, int at) => (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		protected internal Drawable() { }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; private set; }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; private set; }
	}
}
