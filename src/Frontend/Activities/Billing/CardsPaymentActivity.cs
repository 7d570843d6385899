/*
 * Shows the saved bank cards from the payment processing model so the user can pay the amount
 * passed in the intent with one of them, then hands the chosen card to the backend. A RecyclerView
 * adapter builds its rows from the model's card list and adds a new-card row at the end. Each card
 * row's pay button stores the card id in a view tag. The adapter's click handler turns that tag
 * back into a card and stores it in the activity's SelectedCard. The bottom PAY button reads that
 * shared selection and passes it to OnSelectBankCardForPayment, so a row must be tapped before PAY
 * does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Frontend.Helpers;

namespace Frontend.Activities.Billing {
    /// <summary>
    /// SingleTop means that when this activity is already on top of the task stack, it is reused
    /// rather than a second payment screen being stacked; the screen is locked to portrait.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class CardsPaymentActivity : BaseActivity {
        private List<BankCard> _bankCards;
        /// <summary>
        /// Set by a card row's pay button through SelectedCard; it stays null until such a tap, and
        /// the PAY action ignores it while it is null.
        /// </summary>
        private BankCard _selectedCard;

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_select_card);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _showPointsAction = false;
            // The singular title is used only when there is exactly one saved card; zero cards or
            // several cards get the selection title.
            SupportActionBar.Title = Engine.Instance.PaymentProcessingModel.BankCards.Count == 1 ? I18N.YOUR_BANK_CARD : I18N.SELECT_BANK_CARD;

            // The amount falls back to 0 when the extra is missing; 150.5 shows as 150.5 followed
            // by the backend's currency string, using the double's default formatting.
            var inputSumValue = Intent.GetDoubleExtra("SUM_INPUT_AMOUNT", 0d);
            var inputSumText = FindViewById<StyledEditText>(Resource.Id.SumToPayTextType);
            inputSumText.Text = inputSumValue + LpBackend.Instance.CurrencyString;
            inputSumText.SetLpSumInputStyle();

            var cardsListView = FindViewById<RecyclerView>(Resource.Id.BankCardsListView);
            var cardsAdapter = new PaymentCardsAdapter(this);
            var layoutManager = new LinearLayoutManager(this);
            cardsListView.SetLayoutManager(layoutManager);
            cardsListView.AddItemDecoration(new PaymentCardsItemDecorator(this));
            cardsListView.SetAdapter(cardsAdapter);

            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.NavigationButtons);
            // PAY only forwards an existing selection; with no card chosen the tap has no effect.
            NavigationButtons.SetOneLongAccentButton(I18N.PAY.ToUpper(), delegate {
                if (_selectedCard != null) LpBackend.Instance.OnSelectBankCardForPayment(_selectedCard);
            });
        }

        /// <summary>
        /// Written by the adapter's click handler and read by the PAY delegate, which share this
        /// activity instance.
        /// </summary>
        public BankCard SelectedCard {
            get { return _selectedCard; }
            set { _selectedCard = value; }
        }

        /// <summary>
        /// Spaces card rows by 8 dp converted to pixels, which is 16 px at density 2. Card rows get
        /// left, right and bottom spacing; the new-card row and any other view get none.
        /// </summary>
        public class PaymentCardsItemDecorator : RecyclerView.ItemDecoration {
            private readonly int _padding;

            public PaymentCardsItemDecorator(Context context) {
                _padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, context.Resources.DisplayMetrics);
            }

            public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state) {
                if (view.Id == Resource.Id.payment_card_item) {
                    outRect.Set(_padding, 0, _padding, _padding);
                } else {
                    outRect.Set(0, 0, 0, 0);
                }
            }
        }

        private class PaymentCardsAdapter : UniversalRecyclerAdapter2<BankCard> {
            private CardsPaymentActivity _paymentActivity;

            public PaymentCardsAdapter(CardsPaymentActivity paymentActivity) : base(new Dictionary<int, int> {
                { Resource.Id.payment_card_item, Resource.Layout.item_payment_card },
                { Resource.Id.payment_new_card_button, Resource.Layout.item_payment_new_card }
            }) {
                _paymentActivity = paymentActivity;
            }

            /// <summary>
            /// Adds one row per card in model order, then always exactly one new-card row with null
            /// data, so an empty card list still shows that row.
            /// </summary>
            protected override IList<AdapterItem> GetAdapterItemList() {
                var itemList = new List<AdapterItem>();
                var bankCards = Engine.Instance.PaymentProcessingModel.BankCards;
                foreach (var card in bankCards) {
                    itemList.Add(new AdapterItem(card, Resource.Id.payment_card_item));
                }
                itemList.Add(new AdapterItem(null, Resource.Id.payment_new_card_button));
                return itemList;
            }

            protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, BankCard dataItem) {
                if (itemType == Resource.Id.payment_card_item) {
                    viewHolder.FindViewById<TextView>(Resource.Id.CardMaskTextView).Text = dataItem.CardMask;

                    var paymentSystemLogoView = viewHolder.FindViewById<TextView>(Resource.Id.PaymentSystemLogoView);
                    paymentSystemLogoView.SetTypeface(FontsLoader.LoadTypeface(paymentSystemLogoView.Context, FontsLoader.IconFontFilename), TypefaceStyle.Normal);
                    // The text view shows a glyph from the icon font, while the image view below
                    // shows the brand drawable picked by the switch.
                    paymentSystemLogoView.Text = "l";

                    // Stays -1 for any card type other than Visa, MasterCard and Maestro.
                    var logoImageId = -1;
                    var cardType = LpBackendUtils.GetCardType(dataItem.CardMask);
                    switch (cardType) {
                        case LpBackendUtils.CardType.Visa:
                            logoImageId = Resource.Drawable.ImageV2PayVisa;
                            break;
                        case LpBackendUtils.CardType.MasterCard:
                            logoImageId = Resource.Drawable.ImageV2PayMastercard;
                            break;
                        case LpBackendUtils.CardType.Maestro:
                            logoImageId = Resource.Drawable.ImageV2PayMaestro;
                            break;
                    }
                    viewHolder.FindViewById<ImageView>(Resource.Id.PaymentSystemLogoImageView).SetImageResource(logoImageId);
                    viewHolder.FindViewById<View>(Resource.Id.PayButton).SetOnClickListener(this);
                    // The tag carries BankCardId so that OnClick can find the card again from the
                    // tapped view alone.
                    viewHolder.FindViewById<View>(Resource.Id.PayButton).SetTag(Resource.String.Tag, dataItem.BankCardId);
                }

                if (itemType == Resource.Id.payment_new_card_button) {
                    viewHolder.FindViewById<TextView>(Resource.Id.NewCardAddTextView).Text = "Other card";
                    viewHolder.FindViewById<TextView>(Resource.Id.NewCardAddTextView).SetOnClickListener(this);
                }
            }

            public override void OnClick(View v) {
                switch (v.Id) {
                    case Resource.Id.PayButton:
                        // The tag is parsed back to an int. FirstOrDefault gives null when no card
                        // has that id, and a null selection leaves PAY without effect.
                        var bankCardId = Convert.ToInt32(v.GetTag(Resource.String.Tag).ToString());
                        _paymentActivity.SelectedCard = Engine.Instance.PaymentProcessingModel.BankCards.Where(bankCard => bankCard.BankCardId == bankCardId).FirstOrDefault();
                        break;
                    case Resource.Id.NewCardAddTextView:
                        break;
                }
            }
        }
    }
}
