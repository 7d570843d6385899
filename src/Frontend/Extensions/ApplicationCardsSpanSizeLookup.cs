using Android.Support.V7.Widget;
using Frontend.Helpers;

namespace Frontend.Extensions
{
    /// <summary>
    /// Two columns: simple cards take one, every other row both.
    /// </summary>
    public class ApplicationCardsSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private readonly ApplicationCardsAdapter _adapter;

        public ApplicationCardsSpanSizeLookup(ApplicationCardsAdapter adapter)
        {
            _adapter = adapter;
        }

        public override int GetSpanSize(int position)
        {
            return _adapter.GetItemViewType(position) == Resource.Id.v2_element_simple_card ? 1 : 2;
        }
    }
}
