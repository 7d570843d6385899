/*
 * Binds backend main-screen cards and sections into a card list. GetAdapterItemList fetches the
 * elements from LpBackend, records the ids of those that are AbstractCards, and converts them to
 * adapter items; the ProceedWith methods then fill each row kind. Clickable views carry a card or
 * section id as a tag under tag_service_field_key, and OnClick reads that tag back and routes the
 * click to the backend by view id. Images go through LoadImageAsynchronously with a cache key
 * built from id, version and image type.
 */
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UserInterface;
using Frontend.SyveTorFrontend;
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Utils.i18n;
using Android.Views;
using Android.Graphics;
using Frontend.Customviews;


namespace Frontend.Helpers {

	public class MainScreenAdapter : ApplicationCardsAdapter {
		/// <summary>
		/// Ids of the cards in the most recent fetch, exposed through LoadedCardIds.
		/// </summary>
		private HashSet<int> _loadedCardIds;
		private int _feedbackPoints;

		/// <summary>
		/// The base gets null; the id set stays empty until the first list fetch.
		/// </summary>
		public MainScreenAdapter() : base(null) {
			_loadedCardIds = new HashSet<int>();
		}

		public override ApplicationScreenType GetScreenType() {
			return ApplicationScreenType.MainScreen;
		}

		protected override IList<AdapterItem> GetAdapterItemList() {
			var mainScreenCards = LpBackend.Instance.GetMainScreenCards();
			// A new set replaces the old one instead of clearing it, so a set obtained earlier
			// through LoadedCardIds keeps the previous ids.
			_loadedCardIds = new HashSet<int>();
			// Only AbstractCard elements add ids; sections and other elements are skipped.
			foreach (var card in mainScreenCards.OfType<AbstractCard>()) {
				_loadedCardIds.Add(card.Id);
			}
			return ConvertToAdapterItems(mainScreenCards);
		}

		public override void ProceedWithImageElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) {
			var abstractCard = dataItem as AbstractCard;
			var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.v2_element_image);
			imageView.SetTag(Resource.String.tag_service_field_key, abstractCard.Id);
			imageView.SetOnClickListener(this);
			// The cache key is "id version type", e.g. card 12 at version 3 gives "12 3 " followed
			// by the preview type's number; the requested size is the full section width by a
			// quarter of it, e.g. 800 by 200.
			LoadImageAsynchronously(imageView, abstractCard.Id, viewHolder, abstractCard.PreviewImage.Image, abstractCard.Id + " " + abstractCard.Version + " " + (int) ImageType.Preview, SectionWideRowWidth, SectionWideRowWidth / 4);
		}

		public override void ProceedWithFeedbackElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			// Any element that is not a FeedbackMessageCard is logged and left unbound.
			if (!(element is BackendLibrary.UserInterface.FeedbackMessageCard)) {
				LpLogger.LOG_E("ProceedWithFeedbackMessage - element is not FeedbackMessage. element=" + element);
				return;
			}

			var headerText = viewHolder.FindViewById<TextView>(Resource.Id.FeedbackCardText);
			headerText.Text = (element as BackendLibrary.UserInterface.FeedbackMessageCard).MessageText;
			var dismissButton = viewHolder.FindViewById<TextView>(Resource.Id.FeedbackCardDismissButton);
			dismissButton.Text = I18N.LEAVE_FEEDBACK_NOT_THIS_TIME.ToUpper();

			// Holders are reused, so the dismiss handler is attached only once per layout instance.
			if (dismissButton.GetTag(Resource.String.tag_service_field_key) == null) {
				dismissButton.SetTag(Resource.String.tag_service_field_key, true);
				dismissButton.Click += (sender, args) => {
					LpBackend.Instance.OnClickedDismissButtonOnFeedbackMessageCard();
					// The removal is always notified at position 1, whatever position this card
					// holds.
					NotifyItemRemoved(1);
				};
			}
			var rating = viewHolder.FindViewById<CustomRatingLayout>(Resource.Id.FeedbackCardRating);
			// The rating handler is attached only when the layout reports that none is set yet.
			if (!rating.isRatingChangeHandlerSet()) {
				rating.RatingBarChange += delegate(object sender, EventArgs args) {
					LpBackend.Instance.ShowFullFeedbackMessage(rating.Rating);
					rating.Rating = 0;
				};
			}
		}

		public override void ProceedWithSpecialCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			var abstractCard = element as AbstractCard;
			var cardText = viewHolder.FindViewById<TextView>(Resource.Id.SpecialCardTextView);
			cardText.Text = abstractCard.PreviewText;
			var mainScreenSpecialCard = viewHolder.FindViewById<View>(Resource.Id.SpecialCardView);
			mainScreenSpecialCard.SetTag(Resource.String.tag_service_field_key, abstractCard.Id);
			mainScreenSpecialCard.SetOnClickListener(this);

			var cardImage = viewHolder.FindViewById<ImageView>(Resource.Id.SpecialCardImageView);
			if (cardImage != null) {
				LoadImageAsynchronously(cardImage, abstractCard.Id, viewHolder, abstractCard.PreviewImage.Image, abstractCard.Id + " " + abstractCard.Version + " " + (int) ImageType.Preview, SectionWideRowWidth/2, SectionWideRowWidth/3);
			}
		}

		public override void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			var abstractSection = element as AbstractSection;

			var headerText = viewHolder.FindViewById<TextView>(Resource.Id.MainScreenSectionHeaderTextView);
			headerText.Text = abstractSection.HeaderText;

			// Only ParentSection headers bind the More button; other sections stop after the
			// header text.
			if (!(abstractSection is ParentSection)) return;

			// Example: 7 cards with CardsCountToShow 4 gives 4, so More is visible; if the section
			// has any child sections the count becomes 7 and More is hidden.
			var cardsToShow = Math.Min(abstractSection.Cards.Count, (abstractSection as ParentSection).CardsCountToShow);

			if ((abstractSection as ParentSection).ChildSections.Count > 0) {
				cardsToShow = abstractSection.Cards.Count;
			}
			
			var buttonMore = viewHolder.FindViewById<Button>(Resource.Id.MainScreenSectionHeaderMoreButton);
			buttonMore.Visibility = abstractSection.Cards.Count > cardsToShow ? ViewStates.Visible : ViewStates.Gone;
			buttonMore.Text = I18N.MAIN_SCREEN_MORE_BUTTON.ToUpper();
			// The section id in the tag is what OnClick passes to the backend.
			buttonMore.SetTag(Resource.String.tag_service_field_key, abstractSection.Id);
			buttonMore.SetOnClickListener(this);

		}

		public override void ProceedWithWideCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			var abstractCard = element as AbstractCard;
			var mainScreenCardRow = viewHolder.FindViewById<View>(Resource.Id.MainScreenRowCardWide);
			mainScreenCardRow.SetTag(Resource.String.tag_service_field_key, abstractCard.Id);
			mainScreenCardRow.SetOnClickListener(this);

			// Wide cards use the full section width, while simple cards pass the narrower
			// SectionRowWidth.
			PopulateCardContent(viewHolder, abstractCard, SectionWideRowWidth, CardImageHeight);
		}

		public override void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			var mainScreenCardRow = viewHolder.FindViewById<View>(Resource.Id.MainScreenRowCardWide);
			// Elements that are not cards leave the row without content, tag or click listener.
			if (element is AbstractCard) {
				var abstractCard = element as AbstractCard;
				PopulateCardContent(viewHolder, abstractCard, SectionRowWidth, CardImageHeight);
				mainScreenCardRow.SetTag(Resource.String.tag_service_field_key, abstractCard.Id);
				mainScreenCardRow.SetOnClickListener(this);
			}
		}

		public override void ProceedWithChildSectionElement(AdapterViewHolder viewHolder, IMainScreenElement element) {
			var childSection = element as ChildSection;

			var mainScreenChildSection = viewHolder.FindViewById<View>(Resource.Id.MainScreenRowChildSection);
			mainScreenChildSection.SetTag(Resource.String.tag_service_field_key, childSection.Id);
			mainScreenChildSection.SetOnClickListener(this);

			var mainScreenChildSectionText = viewHolder.FindViewById<TextView>(Resource.Id.MainScreenRowChildSectionText);
			mainScreenChildSectionText.Text = string.IsNullOrWhiteSpace(childSection.HeaderText) ? "" : childSection.HeaderText; 

			var mainScreenChildSectionImage = viewHolder.FindViewById<ImageView>(Resource.Id.MainScreenRowChildSectionImage);
			// This looks up the same TextView as the header text, so the fallback shown without an
			// image is that header label.
			var mainScreenChildSectionAltImage = viewHolder.FindViewById<TextView>(Resource.Id.MainScreenRowChildSectionText);
			if (childSection.NeedToShowImage && childSection.HeaderImage.IsLoaded()) {
				mainScreenChildSectionImage.Visibility = ViewStates.Visible;
				mainScreenChildSectionAltImage.Visibility = ViewStates.Gone;
				// The image type in the cache key is the literal 2 here, and the requested size is
				// 0 by 0.
				LoadImageAsynchronously(mainScreenChildSectionImage, childSection.Id, viewHolder, childSection.HeaderImage.Image, childSection.Id + " " + childSection.Version + " " + 2, 0, 0);
			} else {
				mainScreenChildSectionImage.Visibility = ViewStates.Gone;
				mainScreenChildSectionAltImage.Visibility = ViewStates.Visible;
			}


		}

		public override void OnClick(View v) {
			// The tag set during binding is read back through ToString and Convert.ToInt32; wide
			// rows and card images both open the card, and child-section rows take the same route
			// as the More button, with their own section id.
			switch (v.Id) {
				case Resource.Id.SpecialCardView:
					LpBackend.Instance.OnClickedCardOnMainScreen(Convert.ToInt32(v.GetTag(Resource.String.tag_service_field_key).ToString()));
					break;
				case Resource.Id.MainScreenSectionHeaderMoreButton:
					LpBackend.Instance.OnClickedMoreButtonOnMainScreenSectionAndroid(Convert.ToInt32(v.GetTag(Resource.String.tag_service_field_key).ToString()));
					break;
				case Resource.Id.MainScreenRowChildSection:
					LpBackend.Instance.OnClickedMoreButtonOnMainScreenSectionAndroid(Convert.ToInt32(v.GetTag(Resource.String.tag_service_field_key).ToString()));
					break;
				case Resource.Id.MainScreenRowCardWide:
				case Resource.Id.v2_element_image:
					LpBackend.Instance.OnClickedCardOnMainScreen(Convert.ToInt32(v.GetTag(Resource.String.tag_service_field_key).ToString()));
					break;
			}
		}

		/// <summary>
		/// Returns the current set itself, which the next fetch replaces.
		/// </summary>
		public HashSet<int> LoadedCardIds {
			get { return _loadedCardIds; }
		}
	}
}
