using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Frontend.Customviews;
using Frontend.Helpers;
using Xunit;

namespace Frontend.Unit.Tests
{
    /// <summary>
    /// The app's helpers in-process on the Android stand-in.
    /// </summary>
    public class HelpersTests
    {
        /// <summary>
        /// All the tests share this one Application as their context.
        /// </summary>
        private static readonly Context Phone = new Application();

        // A PNG's signature and size.
        private static byte[] Png(int width, int height) => Convert.FromHexString("89504E470D0A1A0A0000000000000000" + width.ToString("X8") + height.ToString("X8"));

        /// <summary>
        /// The cast expects the view to hold a BitmapDrawable, which is what a loaded bitmap is
        /// shown as.
        /// </summary>
        private static Bitmap Shown(ImageView view) => ((BitmapDrawable)view.Drawable).Bitmap;

        [Fact]
        public void FontTypeNamesTheAssetAndFontsLoaderLoadsItOnceOrGivesTheDefault()
        {
            Assert.Equal("Roboto-BoldItalic.ttf", FontType.GetByMarkupRepresentation("standard").GetAssetsFileName(true, true));
            string regular = FontType.GetByMarkupRepresentation(null).GetAssetsFileName(false, false);
            Assert.Equal("Roboto-Regular.ttf", regular);
            // The icon font is not the default, and a second load returns the same instance.
            // Loading the regular font's name instead returns Typeface.Default.
            Typeface icons = FontsLoader.LoadTypeface(Phone, "icon_fonts.ttf");
            Assert.NotSame(Typeface.Default, icons);
            Assert.Same(icons, FontsLoader.LoadTypeface(Phone, "icon_fonts.ttf"));
            Assert.Same(Typeface.Default, FontsLoader.LoadTypeface(Phone, regular));
        }

        [Fact]
        public async Task FastBitmapCacheSamplesDownAndKeepsBitmapsByIdWithinItsKilobytes()
        {
            var cache = new FastBitmapCache(5000);
            var view = new ImageView(Phone);
            var none = CancellationToken.None;
            // The 4000×3000 header sampled down for 500×500 gives 1000×750, a factor of 4. At 4
            // bytes a pixel that is 3,000,000 bytes, about 2929 KB of the 5000.
            await cache.LoadBitmap("a", view, Png(4000, 3000), 500, 500, none);
            Assert.Equal((1000, 750), (Shown(view).Width, Shown(view).Height)); // 2929 KB
            // Id "a" is cached, so the 8×8 bytes are not used and the 1000-wide bitmap is shown
            // again.
            await cache.LoadBitmap("a", view, Png(8, 8), 0, 0, none);
            Assert.Equal(1000, Shown(view).Width);
            // With no target size, "b" is 1000×750, another 2929 KB. Together with "a" this is
            // over 5000, so "a" is dropped and the next "a" decodes as 8×8.
            await cache.LoadBitmap("b", view, Png(1000, 750), 0, 0, none);
            await cache.LoadBitmap("a", view, Png(8, 8), 0, 0, none);
            Assert.Equal(8, Shown(view).Width);
        }

        [Fact]
        public void BitmapWorkerTaskShowsAndCachesOnlyForTheViewStillWaitingForIt()
        {
            var cache = new FastBitmapCache(5000);
            var view = new ImageView(Phone);
            var stale = new BitmapWorkerTask(view, Png(400, 300), cache, new Java.Lang.String("old"), 100, 100);
            var task = new BitmapWorkerTask(view, Png(400, 300), cache, new Java.Lang.String("new"), 100, 100);
            // Only the "new" task is attached to the view through AsyncDrawable.
            view.SetImageDrawable(new AsyncDrawable(Phone.Resources, null, task));
            // The stale task runs but neither shows nor caches its bitmap.
            stale.Execute();
            Assert.Null(cache.Get(new Java.Lang.String("old")));
            task.Execute();
            // For 100×100, a factor of 2 gives 200×150, while 4 would give a height of 75, below
            // 100.
            Assert.Equal((200, 150), (Shown(view).Width, Shown(view).Height));
            Assert.Same(Shown(view), cache.Get(new Java.Lang.String("new")));
        }

        [Fact]
        public void NavigationButtonsShowTheGivenButtonsAndCollapseToZeroHeightWithNone()
        {
            var view = new NavigationButtonsView(Phone) { LayoutParameters = new ViewGroup.LayoutParams(-1, 120) };
            Button left = view.FindViewById<Button>(Resource.Id.left_navi_button), right = view.FindViewById<Button>(Resource.Id.right_navi_button);
            // The button texts are shown in upper case.
            view.SetButtons("back", null, "next", null);
            Assert.Equal("BACK NEXT", left.Text + " " + right.Text);
            // With no buttons the view's height drops to 0.
            view.SetButtons(null, null);
            Assert.Equal(0, view.LayoutParameters.Height);
            // One accent button brings back the height of 120 and hides the left button.
            view.SetOneAccentButton("next", null);
            Assert.Equal((120, ViewStates.Gone), (view.LayoutParameters.Height, left.Visibility));
            // The long accent button hides the right button and shows its text on
            // single_navi_button.
            view.SetOneLongAccentButton("pay", null);
            Assert.Equal(ViewStates.Gone, right.Visibility);
            Assert.Equal("PAY", view.FindViewById<Button>(Resource.Id.single_navi_button).Text);
        }
    }
}
