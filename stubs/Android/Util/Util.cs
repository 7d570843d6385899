// Stand-in for Android.Util of Xamarin.Android.
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Debug(string tag, string msg) => Write("D", tag, msg);

		private static int Write(string level, string tag, string msg)
		{
			// Output goes to standard error, not logcat, and the call returns 0, not bytes
			// written.
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			return 0;
		}
	}

	public enum ComplexUnitType { Dip = 1 }

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; } = 1080;
		public float Density { get; set; } = 3f;
		public float ScaledDensity { get; set; } = 3f;
	}

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
			=> unit == ComplexUnitType.Dip ? value * metrics.Density : value;
	}

	public interface IAttributeSet
	{
	}
}
