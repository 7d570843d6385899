/*
 * Gives every RecyclerView item the same inset of 4 dp on each side, converted to pixels once with
 * the screen density. For example, at density 2 the inset is 8 px, so neighbouring cards sit 16 px
 * apart.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

namespace Frontend.Extensions
{
    /// <summary>
    /// 4 dp around every card, so neighbours are 8 dp apart.
    /// </summary>
    public class ApplicationCardsItemDecorator : RecyclerView.ItemDecoration
    {
        private readonly int _padding;

        public ApplicationCardsItemDecorator(Context context)
        {
            _padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, context.Resources.DisplayMetrics);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Set(_padding, _padding, _padding, _padding);
        }
    }
}
