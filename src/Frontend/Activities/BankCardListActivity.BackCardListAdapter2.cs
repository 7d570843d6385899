using System.Collections.Generic;
using BackendLibrary;

namespace Frontend.Activities
{
    public partial class BankCardListActivity
    {
        private partial class BackCardListAdapter2
        {
            /// <summary>
            /// Null gives the header and card rows. A card is half the screen wide, with the shape of
            /// a bank card.
            /// </summary>
            public BackCardListAdapter2(Dictionary<int, int> itemViewTypes) : base(itemViewTypes ?? new Dictionary<int, int>
            {
                { Resource.Id.CreditCardChooseListItem, Resource.Layout.item_credit_card_choose },
                { Resource.Id.CreditCardListItem, Resource.Layout.item_credit_card }
            })
            {
                _cardWidth = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx() / 2;
                _cardHeight = (int)(_cardWidth * 0.63);
            }
        }
    }
}
