/*
 * Lists the saved bank cards from LpBackend.Instance.PaymentProcessingModel.BankCards in a
 * two-column grid under a full-width prompt row, and rebuilds the list on every start and content
 * update. Each card view and its cross icon carry the card's BankCardId as a tag and share the
 * adapter as click listener. OnClick reads the tag back, looks the card up among the current items
 * and asks the backend either to pay with it or to delete it. The bottom button switches to paying
 * with another card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public partial class BankCardListActivity : BaseActivity
    {
        private RecyclerView _bankCardList;
        private BackCardListAdapter2 _bankCardListAdapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.BankCardListPage);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = I18N.PAYMENT;
            _showPointsAction = false;
            NavigationButtons = FindViewById<Customviews.NavigationButtonsView>(Resource.Id.navigationButtons);

            _bankCardList = FindViewById<RecyclerView>(Resource.Id.bankCardList);
            _bankCardListAdapter = new BackCardListAdapter2(null);
            // Stable ids come from GetItemId: 1 for the prompt row and 2 + BankCardId * 10 for a
            // card, so card 3 gets 32 and no non-negative card id collides with the prompt.
            _bankCardListAdapter.HasStableIds = true;

            _bankCardList.HasFixedSize = true;
            GridLayoutManager manager = new GridLayoutManager(this, 2);
            // Position 0, the prompt row that GetAdapterItemList always puts first, spans both
            // columns; every card takes one.
            manager.SetSpanSizeLookup(new MySpanLookup());
            _bankCardList.SetLayoutManager(manager);
            _bankCardList.SetAdapter(_bankCardListAdapter);

            NavigationButtons.SetOneLongAccentButton(
                I18N.USE_OTHER_CREDIT_CARD.ToUpper(),
                (sender, args) => LpBackend.Instance.OnClickedUseOtherBankCardForPayment());
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Rebuilding here makes the list reflect the backend's current cards whenever the
            // screen becomes visible.
            _bankCardListAdapter.Update();
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            _bankCardListAdapter.Update();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private class MySpanLookup : GridLayoutManager.SpanSizeLookup
        {
            public override int GetSpanSize(int position)
            {
                if (position == 0)
                    return 2;
                return 1;
            }
        }

        private partial class BackCardListAdapter2 : UniversalRecyclerAdapter2<BackendLibrary.Backend.PaymentProcessing.Internal.BankCard>
        {
            /// <summary>
            /// Key under which the card's BankCardId is attached to views with SetTag and read back
            /// with GetTag.
            /// </summary>
            private const int BankCardIdTagKey = 2131099736;

            private int _cardWidth;
            private int _cardHeight;

            /// <summary>
            /// Out-of-range positions and item types other than the two known ones return -1.
            /// </summary>
            public override long GetItemId(int position)
            {
                try
                {
                    var adapterItem = _items[position];
                    if (adapterItem.ItemType == Resource.Id.CreditCardChooseListItem)
                        return 1;
                    if (adapterItem.ItemType == Resource.Id.CreditCardListItem)
                        return 2 + adapterItem.DataItem.BankCardId * 10;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return -1;
                }
                return -1;
            }

            /// <summary>
            /// The prompt row always comes first, so the backend's card at index i sits at adapter
            /// position i + 1.
            /// </summary>
            protected override IList<AdapterItem> GetAdapterItemList()
            {
                var result = new List<AdapterItem>();
                result.Add(new AdapterItem(null, Resource.Id.CreditCardChooseListItem));
                foreach (BackendLibrary.Backend.PaymentProcessing.Internal.BankCard bankCard in LpBackend.Instance.PaymentProcessingModel.BankCards)
                    result.Add(new AdapterItem(bankCard, Resource.Id.CreditCardListItem));
                return result;
            }

            protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, BackendLibrary.Backend.PaymentProcessing.Internal.BankCard dataItem)
            {
                if (itemType == Resource.Id.CreditCardChooseListItem)
                    viewHolder.FindViewById<TextView>(Resource.Id.CreditCardChooseListItem).Text = I18N.CHOOSE_CREDIT_CARD_FOR_PAYMENT;
                if (itemType == Resource.Id.CreditCardListItem)
                {
                    View card = viewHolder.FindViewById<View>(Resource.Id.internalView);
                    // The card's width and height are written into its existing LinearLayout
                    // parameters, so the cast requires the inner view's parent to be a
                    // LinearLayout.
                    LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams) card.LayoutParameters;
                    layoutParams.Width = _cardWidth;
                    layoutParams.Height = _cardHeight;
                    TextView number = viewHolder.FindViewById<TextView>(Resource.Id.cardNumberInput);
                    TextView deleteButton = viewHolder.FindViewById<TextView>(Resource.Id.deleteIcon);
                    ImageView logo = viewHolder.FindViewById<ImageView>(Resource.Id.logo);
                    number.Text = dataItem.CardMask;
                    deleteButton.SetTypeface(FontsLoader.LoadTypeface(deleteButton.Context, FontsLoader.IconFontFilename), TypefaceStyle.Normal);
                    deleteButton.Text = FontsLoader.IconFontSymbols.Cross;
                    // The card type is derived from the masked number; a type other than Visa,
                    // MasterCard or Maestro leaves the logo untouched.
                    switch (BackendLibrary.LpBackendUtils.GetCardType(dataItem.CardMask))
                    {
                        case BackendLibrary.LpBackendUtils.CardType.Visa:
                            logo.SetImageResource(Resource.Drawable.ic_visa_card);
                            break;
                        case BackendLibrary.LpBackendUtils.CardType.MasterCard:
                            logo.SetImageResource(Resource.Drawable.ic_mastercard);
                            break;
                        case BackendLibrary.LpBackendUtils.CardType.Maestro:
                            logo.SetImageResource(Resource.Drawable.ic_maestro);
                            break;
                    }
                    // Both views carry the same id under BankCardIdTagKey so OnClick can recover
                    // the card whichever of them was tapped.
                    deleteButton.SetTag(BankCardIdTagKey, dataItem.BankCardId);
                    card.SetTag(BankCardIdTagKey, dataItem.BankCardId);
                    deleteButton.SetOnClickListener(this);
                    card.SetOnClickListener(this);
                }
            }

            public override void OnClick(View v)
            {
                // The tag stored while binding is converted back to an int; both clickable views
                // had it set, so it is present for them.
                int dataItemId = (int) v.GetTag(BankCardIdTagKey);
                BackendLibrary.Backend.PaymentProcessing.Internal.BankCard bankCard = FindDataItemById(dataItemId);
                // The shared listener tells the two views apart by their resource id: the card
                // body selects the card for payment, the cross icon asks to delete it.
                switch (v.Id)
                {
                    case Resource.Id.internalView:
                    {
                        LpBackend.Instance.OnSelectBankCardForPayment(bankCard);
                        break;
                    }
                    case Resource.Id.deleteIcon:
                    {
                        LpBackend.Instance.OnClickedDeleteBankCardButton(bankCard);
                        break;
                    }
                }
            }

            /// <summary>
            /// Searches the current items, skipping the prompt row whose DataItem is null, and
            /// returns the first card with that id, or null if the list no longer holds it.
            /// </summary>
            private BackendLibrary.Backend.PaymentProcessing.Internal.BankCard FindDataItemById(int dataItemId)
            {
                return _items.Where(adapterItem =>
                {
                    return adapterItem.DataItem != null && adapterItem.DataItem.BankCardId == dataItemId;
                }).Select(adapterItem =>
                {
                    return adapterItem.DataItem;
                }).FirstOrDefault();
            }
        }
    }
}
