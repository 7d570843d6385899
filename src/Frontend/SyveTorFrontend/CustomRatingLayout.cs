/*
 * Builds a row of five star glyphs from the icon font and keeps a float rating that the stars
 * mirror. A tap on the n-th star sets the rating to n and then notifies RatingBarChange
 * subscribers. Setting Rating from code only redraws the stars.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Frontend.Helpers;

namespace Frontend.SyveTorFrontend
{
    /// <summary>
    /// Five icon-font stars; tapping one sets that rating and raises RatingBarChange.
    /// </summary>
    public class CustomRatingLayout : LinearLayout
    {
        private const int StarsCount = 5;
        private EventHandler _ratingBarChange;
        private float _rating;

        public CustomRatingLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var typeface = FontsLoader.LoadTypeface(context, FontsLoader.IconFontFilename);
            for (int i = 1; i <= StarsCount; i++)
            {
                var star = new TextView(context) { Id = Resource.Id.rating_star };
                star.SetTypeface(typeface, TypefaceStyle.Normal);
                // This per-iteration copy is needed because the lambdas would otherwise share i,
                // which is 6 when the loop ends, so every star would set 6.
                var rating = i;
                star.Click += (sender, args) =>
                {
                    Rating = rating;
                    _ratingBarChange?.Invoke(this, EventArgs.Empty);
                };
                AddView(star);
            }
            Rating = 0;
        }

        public event EventHandler RatingBarChange
        {
            add { _ratingBarChange += value; }
            remove { _ratingBarChange -= value; }
        }

        public float Rating
        {
            get { return _rating; }
            set
            {
                _rating = value;
                for (int i = 0; i < StarsCount; i++)
                    ((TextView)GetChildAt(i)).Text = i < value ? FontsLoader.IconFontSymbols.StarFull : FontsLoader.IconFontSymbols.StarEmpty;
            }
        }

        public bool isRatingChangeHandlerSet()
        {
            return _ratingBarChange != null;
        }
    }
}
