using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Frontend.Fragments
{
    /// <summary>
    /// One slideshow page; its art is not part of the app yet, so it shows its number.
    /// </summary>
    public class SlideshowFragment : Fragment
    {
        private readonly int _position;

        public SlideshowFragment(int position)
        {
            _position = position;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var page = (TextView)inflater.Inflate(Resource.Layout.slideshow_fragment, container, false);
            page.Text = (_position + 1).ToString();
            return page;
        }
    }
}
