// Stand-in for Android.Views.Animations of Xamarin.Android: animations take no time on the device.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public long Duration { get; set; }

		internal void Start()
		{
			// AnimationEnd fires on the next posted turn whatever Duration is, and nothing moves
			// or fades.
			DeviceHost.Post(() =>
			{
				if (AnimationEnd != null)
					AnimationEnd(this, new AnimationEndEventArgs(this));
			});
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; private set; }
		}
	}

	public class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha) { }
	}

	public static class AnimationUtils
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			var name = DeviceHost.NameOf(id) ?? "";
			if (!name.StartsWith("anim/") || DeviceHost.FindFile("anim", name.Substring(5)) == null)
				throw new Resources.NotFoundException("Animation resource ID #0x" + id.ToString("x"));
			return new Animation();
		}
	}
}
