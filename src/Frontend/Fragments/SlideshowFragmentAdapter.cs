/*
 * Supplies six numbered SlideshowFragment pages to a pager and switches a supplied button on or
 * off by which page is requested.
 */
using Android.Widget;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Frontend.Fragments {
	public class SlideshowFragmentAdapter : FragmentPagerAdapter {



		public override int Count {
			get {
				return _count;
			}
		}

		private readonly Button _bottomButton;

		private int _count;

		public SlideshowFragmentAdapter (FragmentManager fm, Button bottomButton) : base (fm) {
			_bottomButton = bottomButton;
			_count = 6;
		}

		public override Fragment GetItem (int position) {
			// With six pages, requesting position 5 enables the button; requesting any earlier
			// position disables it again.
			_bottomButton.Enabled = position >= _count - 1;
			return new SlideshowFragment (position);
		}
	}
}
