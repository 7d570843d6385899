/*
 * Adds a View extension that fades the view in from fully transparent to fully opaque.
 */
using Android.Views;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Android.Content;
using Android.Graphics.Drawables;
using BackendLibrary.Utils.i18n;
using BackendLibrary;
using Android.OS;
using Android.Views.Animations;

namespace Frontend.Helpers {
	public static class LpExtensions {

		public static void AnimateAlphaAppearance(this View view) {
			// Duration is in milliseconds, so the fade lasts 300 ms.
			view.StartAnimation(new AlphaAnimation(0, 1) { Duration = 300 });
		}



	}
}
