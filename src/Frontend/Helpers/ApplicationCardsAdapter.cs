/*
 * Base adapter for screens built from IMainScreenElement lists. ConvertToAdapterItems asks each
 * element for its element type on the current screen (GetScreenType, supplied by subclasses) and
 * turns that into a row type. OnCreateViewHolder inflates the layout registered for the row type
 * and sizes its views from the screen width. ProceedWithItem sends binding to one virtual hook per
 * row type, and only the text hook does any work here. Card and section hooks in subclasses can
 * call PopulateCardContent to fill the shared card layout. GetItemId combines the element id with
 * a digit for its row type to form item ids.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.UserInterface;
using Frontend.Customviews;

namespace Frontend.Helpers {
    /// <summary>
    /// The dictionary passed to the base maps nine row types onto eight layouts, because wide and
    /// simple cards both inflate v2_element_card.
    /// </summary>
    public abstract class ApplicationCardsAdapter : UniversalRecyclerAdapter2<IMainScreenElement> {
        /// <summary>
        /// Pixel sizes computed once in the constructor from the screen width and read when sizing
        /// rows; they do not follow later width changes.
        /// </summary>
        protected int SectionWideRowWidth;
        protected int SectionHeight;
        protected int SectionRowWidth;
        protected int CardImageHeight;

        /// <summary>
        /// Wide and simple cards share one layout; the sizes follow the screen width W: rows W and
        /// W/2 wide, W/3 high.
        /// </summary>
        protected ApplicationCardsAdapter(object elementsPackId = null) : base(new Dictionary<int, int> {
            { Resource.Id.v2_element_image, Resource.Layout.v2_element_image },
            { Resource.Id.v2_element_divider, Resource.Layout.v2_element_divider },
            { Resource.Id.v2_element_section_header, Resource.Layout.v2_element_section_header },
            { Resource.Id.v2_element_section_heading, Resource.Layout.v2_element_section_heading },
            { Resource.Id.v2_element_wide_card, Resource.Layout.v2_element_card },
            { Resource.Id.v2_element_simple_card, Resource.Layout.v2_element_card },
            { Resource.Id.v2_element_child_section, Resource.Layout.v2_element_child_section },
            { Resource.Id.v2_element_text, Resource.Layout.v2_element_text },
            { Resource.Id.v2_element_card_bill, Resource.Layout.v2_element_card_bill }
        }, elementsPackId) {
            // Integer division truncates: a 1080 px screen gives 1080, 540, 360 and 360, and a
            // 1081 px screen gives the same halves and thirds.
            var screenWidth = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
            SectionWideRowWidth = screenWidth;
            SectionRowWidth = screenWidth / 2;
            SectionHeight = screenWidth / 3;
            CardImageHeight = screenWidth / 3;
        }

        /// <summary>
        /// Called for every element in ConvertToAdapterItems, so one element can map to a different
        /// row type on each screen.
        /// </summary>
        public abstract ApplicationScreenType GetScreenType();

        /// <summary>
        /// Builds an id from the row type and the element's Id, multiplying the Id by ten and
        /// adding a digit from 1 to 9 for the row type.
        /// </summary>
        public override long GetItemId(int position) {
            try {
                // If indexing throws ArgumentOutOfRangeException, the exception is caught below
                // and the method returns -1.
                var currentItem = _items[position];
                switch (currentItem.ItemType) {
                    case Resource.Id.v2_element_image:
                        // Image, divider and text rows return the fixed values 1, 2 and 8, so all
                        // rows of one of those types get the same id.
                        return 1;
                    case Resource.Id.v2_element_divider:
                        return 2;
                    case Resource.Id.v2_element_section_header:
                        // Adding the type digit keeps rows of the same element Id apart: Id 4
                        // gives 43 as a special-card header, 45 as a wide card and 46 as a simple
                        // card.
                        return 3 + (currentItem.DataItem as AbstractCard).Id * 10;
                    case Resource.Id.v2_element_section_heading:
                        return 4 + (currentItem.DataItem as AbstractSection).Id * 10;
                    case Resource.Id.v2_element_wide_card:
                        return 5 + (currentItem.DataItem as AbstractCard).Id * 10;
                    case Resource.Id.v2_element_child_section:
                        return 7 + (currentItem.DataItem as AbstractSection).Id * 10;
                    case Resource.Id.v2_element_simple_card:
                        return 6 + (currentItem.DataItem as AbstractCard).Id * 10;
                    case Resource.Id.v2_element_text:
                        return 8;
                    case Resource.Id.v2_element_card_bill:
                        return 9 + (currentItem.DataItem as Bill).Id * 10;
                }
            } catch (ArgumentOutOfRangeException) {
            }
            // Also reached for any row type not listed in the switch.
            return -1;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            Log.Debug("[SZ]", "OnCreateViewHolder " + viewType);
            // ItemViewTypes supplies the layout for viewType, so only the nine registered row
            // types can be inflated here.
            var viewRow = LayoutInflater.From(parent.Context).Inflate(ItemViewTypes[viewType], parent, false);
            var viewHolder = new AdapterViewHolder(viewRow);
            if (viewType == Resource.Id.v2_element_image) {
                var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.v2_element_image);
                var screenWidth = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
                // Image rows take the full width and a quarter of it as height: 1080 px gives 1080
                // by 270, and integer conversion truncates fractions.
                imageView.LayoutParameters.Height = (int)(screenWidth / 4.0);
                imageView.LayoutParameters.Width = screenWidth;
            }
            if (viewType == Resource.Id.v2_element_section_header) {
                var offersRowOverlay = viewHolder.FindViewById<ViewGroup>(Resource.Id.SectionHeaderOverlayView);
                // The special-card header overlay is a third of the full row width, which is 360
                // px on a 1080 px screen.
                offersRowOverlay.LayoutParameters.Height = SectionWideRowWidth / 3;
            }
            if (viewType == Resource.Id.v2_element_child_section) {
                viewHolder.FindViewById<ImageView>(Resource.Id.ChildSectionElementArrowImageView);
                viewHolder.FindViewById<TextView>(Resource.Id.ChildSectionElementText);
            }
            if (viewType == Resource.Id.v2_element_simple_card || viewType == Resource.Id.v2_element_wide_card) {
                var cardOverlayView = viewHolder.FindViewById<View>(Resource.Id.CardOverlayView);
                // The cast throws InvalidCastException unless the overlay's parent gives it margin
                // layout params; both card row types share this layout.
                var cardOverlayViewLayoutParams = (ViewGroup.MarginLayoutParams)cardOverlayView.LayoutParameters;
                // Wide and simple cards both get the overlay height SectionHeight, W/3, whatever
                // their width.
                cardOverlayViewLayoutParams.Height = SectionHeight;
                viewHolder.FindViewById<TextView>(Resource.Id.CardTextView);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateFromLabel);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateFromDateTextView);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateFromDateIcon);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateToDateIcon);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateToDateTextView);
                viewHolder.FindViewById<TextView>(Resource.Id.OfferDateToLabel);
                viewHolder.FindViewById<TextView>(Resource.Id.CardNotOfferDateLabel);
            }
            return viewHolder;
        }

        /// <summary>
        /// Produces one row per element in input order, so an empty list gives an empty result.
        /// Default and any element type not listed falls back to an image row.
        /// </summary>
        protected IList<AdapterItem> ConvertToAdapterItems(IList<IMainScreenElement> dataItems) {
            var sectionItemList = new List<AdapterItem>();

            foreach (var screenElement in dataItems) {
                // The element chooses its presentation from the screen type, and that presentation
                // decides the row type.
                switch (screenElement.GetScreenCardType(GetScreenType())) {
                    case MainScreenElementType.ImageElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_image));
                        break;
                    case MainScreenElementType.FeedbackElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_divider));
                        break;
                    case MainScreenElementType.SpecialCardElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_section_header));
                        break;
                    case MainScreenElementType.SectionHeaderElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_section_heading));
                        break;
                    case MainScreenElementType.WideCardElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_wide_card));
                        break;
                    case MainScreenElementType.SimpleCardElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_simple_card));
                        break;
                    case MainScreenElementType.ChildSectionElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_child_section));
                        break;
                    // In C# the position of default among the cases does not affect matching, so
                    // TextElement and TextCardElement below still get their own rows.
                    case MainScreenElementType.Default:
                    default:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_image));
                        break;
                    case MainScreenElementType.TextElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_text));
                        break;
                    case MainScreenElementType.TextCardElement:
                        sectionItemList.Add(new AdapterItem(screenElement, Resource.Id.v2_element_card_bill));
                        break;
                }
            }
            return sectionItemList;
        }

        /// <summary>
        /// Maps an element type to a row type id. It returns -1 for Default and for any unlisted
        /// type, whereas ConvertToAdapterItems uses an image row for those. Here SpecialCardElement
        /// gives the section heading row and SectionHeaderElement gives the section header row.
        /// </summary>
        public int GetViewIdByMainScreenElementType(MainScreenElementType elementType) {
            var viewId = -1;
            switch (elementType) {
                case MainScreenElementType.ImageElement:
                    viewId = Resource.Id.v2_element_image;
                    break;
                case MainScreenElementType.FeedbackElement:
                    viewId = Resource.Id.v2_element_divider;
                    break;
                case MainScreenElementType.SpecialCardElement:
                    viewId = Resource.Id.v2_element_section_heading;
                    break;
                case MainScreenElementType.SectionHeaderElement:
                    viewId = Resource.Id.v2_element_section_header;
                    break;
                case MainScreenElementType.ChildSectionElement:
                    viewId = Resource.Id.v2_element_child_section;
                    break;
                case MainScreenElementType.WideCardElement:
                    viewId = Resource.Id.v2_element_wide_card;
                    break;
                case MainScreenElementType.SimpleCardElement:
                    viewId = Resource.Id.v2_element_simple_card;
                    break;
                case MainScreenElementType.TextElement:
                    viewId = Resource.Id.v2_element_text;
                    break;
                case MainScreenElementType.TextCardElement:
                    viewId = Resource.Id.v2_element_card_bill;
                    break;
            }
            return viewId;
        }

        /// <summary>
        /// Each of the nine registered row types has its own hook, and every row type with no entry
        /// here is left unbound. All hooks except the text hook are empty here, so binding for the
        /// other types comes from subclasses.
        /// </summary>
        protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, IMainScreenElement dataItem) {
            switch (itemType) {
                case Resource.Id.v2_element_image:
                    ProceedWithImageElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_divider:
                    ProceedWithFeedbackElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_section_header:
                    ProceedWithSpecialCardElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_section_heading:
                    ProceedWithSectionHeaderElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_simple_card:
                    ProceedWithSimpleCardElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_child_section:
                    ProceedWithChildSectionElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_text:
                    ProceedWithTextElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_card_bill:
                    ProceedWithCardTextElement(viewHolder, dataItem);
                    break;
                case Resource.Id.v2_element_wide_card:
                    ProceedWithWideCardElement(viewHolder, dataItem);
                    break;
            }
        }
 /* +----------------------------------------------------------------------+
    |                                                          PROCEED WITH |
    +----------------------------------------------------------------------+ */

        public virtual void ProceedWithImageElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithFeedbackElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSpecialCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithWideCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithChildSectionElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        /// <summary>
        /// Any element that is not a SimpleTextElement shows empty text, which also clears text
        /// left in a reused view holder.
        /// </summary>
        public virtual void ProceedWithTextElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
            var textElem = element as SimpleTextElement;
            viewHolder.FindViewById<TextView>(Resource.Id.TextElementTextView).Text = textElem == null ? "" : textElem.Text;
        }

        public virtual void ProceedWithCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement element) {}

        /// <summary>
        /// Fills the shared card layout for a card. Each optional part (price, order badge, offer
        /// dates, present end date) is hidden first and shown only when the card's subtype supplies
        /// data, so a reused view holder does not keep the previous card's values.
        /// </summary>
        protected async void PopulateCardContent(AdapterViewHolder cardViewHolder, AbstractCard card, int desiredCardWidth, int desiredCardHeight) {
            var cardNameTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardTextView);
            cardNameTextView.Text = card.PreviewText;

            var cardPriceTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardPriceTextView);
            var cardPriceBonusTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardPriceBonusTextView);

            cardPriceTextView.Visibility = ViewStates.Gone;
            cardPriceBonusTextView.Visibility = ViewStates.Gone;
            // A present shows its price only when the text is not blank, the
            // hide_points_everywhere feature is off and PriceVisible is set. If any of these
            // fails, both price views stay hidden.
            if (card is Present) {
                var isBonus = false;
                var priceForPresent = (card as Present).GetPriceTextToShow(out isBonus);
                if (!string.IsNullOrWhiteSpace(priceForPresent) &&
                    !LpBackend.Instance.IsFeatureActive("hide_points_everywhere") &&
                    (card as Present).PriceVisible) {
                    cardPriceTextView.Visibility = ViewStates.Visible;
                    cardPriceBonusTextView.Visibility = ViewStates.Visible;
                    cardPriceTextView.Text = priceForPresent;
                    // The second view gets a marker only when GetPriceTextToShow reports a bonus
                    // price through its out parameter; otherwise it is set to empty.
                    cardPriceBonusTextView.Text = isBonus ? "A" : "";
                }
            }

            var cardOrderBadgeContainer = cardViewHolder.FindViewById<View>(Resource.Id.CardOrderBadgeContainer);
            var cardOrderBadgeTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardOrderBadgeTextView);
            cardOrderBadgeContainer.Visibility = ViewStates.Gone;
            if (card is MenuCard) {
                var orderCount = (card as MenuCard).OrderCount;
                // The badge shows only for a positive order count. Its text size is 20 dip up to
                // 99 and 18 dip above 99, so 99 shows at 20 and 100 at 18.
                cardOrderBadgeContainer.Visibility = orderCount > 0 ? ViewStates.Visible : ViewStates.Gone;
                cardOrderBadgeTextView.Text = orderCount.ToString();
                cardOrderBadgeTextView.SetTextSize(ComplexUnitType.Dip, orderCount > 99 ? 18 : 20);
            
                // Menu cards show their price when PriceVisible is set, without the feature check
                // or the blank check applied to presents.
                if ((card as MenuCard).PriceVisible)
                {
                    var isBonus = false;
                    var priceForMenuCard = (card as MenuCard).GetPriceTextToShow(out isBonus);
                    cardPriceTextView.Visibility = ViewStates.Visible;
                    cardPriceBonusTextView.Visibility = ViewStates.Visible;
                    cardPriceTextView.Text = priceForMenuCard;
                    cardPriceBonusTextView.Text = isBonus ? "A" : "";
                }
            } 

            var offerDateFromLabel = cardViewHolder.FindViewById<TextView>(Resource.Id.OfferDateFromLabel);
            var offerDateFromDateIcon = cardViewHolder.FindViewById<TextView>(Resource.Id.OfferDateFromDateIcon);
            var offerDateToLabel = cardViewHolder.FindViewById<TextView>(Resource.Id.OfferDateToLabel);
            var offerDateToDateIcon = cardViewHolder.FindViewById<TextView>(Resource.Id.OfferDateToDateIcon);
            var cardNotOfferDateLabel = cardViewHolder.FindViewById<TextView>(Resource.Id.CardNotOfferDateLabel);
            offerDateFromLabel.Visibility = ViewStates.Gone;
            offerDateFromDateIcon.Visibility = ViewStates.Gone;
            offerDateToLabel.Visibility = ViewStates.Gone;
            offerDateToDateIcon.Visibility = ViewStates.Gone;
            if (card is Offer) {
                string dateFrom = "";
                string dateTo = "";
                bool periodFlag;
                // The dates come back through out parameters. The four views become visible only
                // when the call returns true, but the label texts are written either way.
                var gotPeriodLabels = (card as Offer).NeedToShowActualPeriodLabel (true, out dateFrom, out dateTo, out periodFlag);
                if (gotPeriodLabels) {
                    offerDateFromLabel.Visibility = ViewStates.Visible;
                    offerDateFromDateIcon.Visibility = ViewStates.Visible;
                    offerDateToLabel.Visibility = ViewStates.Visible;
                    offerDateToDateIcon.Visibility = ViewStates.Visible;
                }
                // Only the start date is upper-cased; the end date keeps its case.
                offerDateFromLabel.Text = dateFrom.ToUpper ();
                offerDateToLabel.Text = dateTo;
                // Both date icons use the icon font, and their letters select glyphs from that
                // font.
                var typeface = FontsLoader.LoadTypeface(offerDateToDateIcon.Context, FontsLoader.IconFontFilename);
                offerDateToDateIcon.SetTypeface(typeface, TypefaceStyle.Normal);
                offerDateToDateIcon.Text = "I";
                offerDateFromDateIcon.SetTypeface(typeface, TypefaceStyle.Normal);
                offerDateFromDateIcon.Text = "O";
            }

            cardNotOfferDateLabel.Visibility = ViewStates.Gone;
            // Presents use a single end-date label. Its visibility comes from the two-argument
            // NeedToShowActualPeriodLabel, and its text is upper-cased.
            if (card is Present) {
                var dateTo = "";
                cardNotOfferDateLabel.Visibility = (card as Present).NeedToShowActualPeriodLabel(true, out dateTo) ? ViewStates.Visible : ViewStates.Gone;
                cardNotOfferDateLabel.Text = dateTo.ToUpper();
            }

            var cardImageView = cardViewHolder.FindViewById<ImageView>(Resource.Id.CardImageView);
            // Image loading is skipped when the layout has no CardImageView. The key joins Id,
            // Version and the numeric ImageType.Preview with spaces, so card 12 at version 3 gives
            // "12 3 " followed by that number.
            if(cardImageView != null)
                LoadImageAsynchronously(cardImageView, card.Id, cardViewHolder, card.PreviewImage.Image, card.Id + " " + card.Version + " " + (int) ImageType.Preview,
                    desiredCardWidth, desiredCardHeight);
        }

        /// <summary>
        /// Section overload of the same layout: it shows the header text, always hides the price
        /// views, and shows an order badge only for menu categories.
        /// </summary>
        protected async void PopulateCardContent(AdapterViewHolder cardViewHolder, AbstractSection section, int desiredCardWidth, int desiredCardHeight) {
            var headerTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardTextView);
            headerTextView.Text = section.HeaderText;

            var onlyOnSitePriceTxt = cardViewHolder.FindViewById<TextView>(Resource.Id.CardOnlyOnSiteTextView);
            // The on-site label is hidden for every section and is never shown again here.
            onlyOnSitePriceTxt.Visibility = ViewStates.Gone;

            var cardPriceTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardPriceTextView);
            var priceBonusTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardPriceBonusTextView);
            cardPriceTextView.Visibility = ViewStates.Gone;
            priceBonusTextView.Visibility = ViewStates.Gone;

            var cardOrderBadgeContainer = cardViewHolder.FindViewById<View>(Resource.Id.CardOrderBadgeContainer);
            var cardOrderBadgeTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.CardOrderBadgeTextView);
            cardOrderBadgeContainer.Visibility = ViewStates.Gone;
            if (section is MenuCategory) {
                // Same badge rule as for menu cards: shown only above 0, and 18 dip instead of 20
                // above 99.
                var orderCount = (section as MenuCategory).GetOrderCount();
                cardOrderBadgeContainer.Visibility = orderCount > 0 ? ViewStates.Visible : ViewStates.Gone;
                cardOrderBadgeTextView.Text = orderCount.ToString();
                cardOrderBadgeTextView.SetTextSize(ComplexUnitType.Dip, orderCount > 99 ? 18 : 20);
            }

            var cardImageView = cardViewHolder.FindViewById<ImageView>(Resource.Id.CardImageView);
            // Uses the same key format with the section's Id and Version and its header image.
            if (cardImageView != null)
                LoadImageAsynchronously(cardImageView, section.Id, cardViewHolder, section.HeaderImage.Image, section.Id + " " + section.Version + " " + (int) ImageType.Preview,
                    desiredCardWidth, desiredCardHeight);
        }
    }
}
