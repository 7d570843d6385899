/*
 * Turns app events into calls on the backend's Google Analytics tracker, each sent as a category,
 * action and label with a value of zero. Card events pick the category from the card's runtime
 * type through an if-else chain. Message, screen and hint events build the label from enum names,
 * and CUSTOM_EVENT takes action and label from option values. A per-partner dictionary filled in
 * the constructor decides whether card openings, set values and page views are also sent to a
 * second property for the configured PartnerId. Some methods use the backend's tracker property,
 * others the tracker returned by the frontend.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.Utils.Messages;

namespace BackendLibrary.Backend.Blackbox
{
	public class GoogleAnalyticas : IAnalytics
	{
		/// <summary>
		/// Maps a partner id to that partner's own tracking id. It is filled only in the
		/// constructor and read on each partner-aware call, where ContainsKey guards the indexer so
		/// unmapped partners get no extra event.
		/// </summary>
		private Dictionary<int, string> _partnersWithAnalytics;
			
		public void APPLICATION_OPENED()
		{
			// The empty label and zero value are what events carrying no detail send.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("APPLICATION", "OPENED", "", 0);
		}
			
		public void APPLICATION_CLOSED()
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("APPLICATION", "CLOSED", "", 0);
		}

		public void APPLICATION_PAUSED()
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("APPLICATION", "PAUSED", "", 0);
		}

		public void APPLICATION_RESUMED()
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("APPLICATION", "RESUMED", "", 0);
		}

		public void CARD_OPENED(AbstractCard card)
		{
			// The first matching type test wins, and CARD is the fallback for any other card. If
			// one of these card classes derives from another, reordering the tests changes the
			// label. For example, an Offer that is neither a Present nor a MenuCard is sent as
			// OFFER, with its Id as the label.
			String typeCard = "CARD";
			if (card is Present) {
				typeCard = "PRESENT";
			} else if (card is MenuCard) {
				typeCard = "MENU_CARD";
			} else if (card is Offer) {
				typeCard = "OFFER";
			} else if (card is BonusCard) {
				typeCard = "BONUS_CARD";
			} else if (card is DiscountCard) {
				typeCard = "DISCOUNT_CARD";
			} else if (card is PayWithPointsCard) {
				typeCard = "PAY_WITH_POINTS_CARD";
			} else if (card is PosOnMapCard) {
				typeCard = "MAP_CARD";
			} else if (card is MakeCallCard) {
				typeCard = "MAKE_CALL_CARD";
			} else if (card is OpenUrlCard) {
				typeCard = "OPEN_URL_CARD";
			} else if (card is FollowGroupFacebookCard) {
				typeCard = "FOLLOW_GROUP_FACEBOOK_CARD";
			} else if (card is FollowGroupVkontakteCard) {
				typeCard = "FOLLOW_GROUP_VKONTAKTE_CARD";
			} else if (card is ShowGiftCertificatesCard) {
				typeCard = "SHOW_GIFT_CERTIFICATES_CARD";
			} else if (card is MultiItemCard) {
				typeCard = "MULTI_ITEM_CARD";
			}	
			
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(typeCard, "OPENED", card.Id.ToString(), 0);	
			// The partner event uses the card's preview text as category and a fixed Russian word
			// meaning opened as action. It is sent only when the configured PartnerId is a key in
			// the dictionary.
			if (_partnersWithAnalytics.ContainsKey(LpBackend.Instance.PlatformConfiguration.PartnerId)){
				LpBackend.Instance.LpGoogleAnalyticsTracker.SendEventForPartnerId(card.PreviewText, "открыт", _partnersWithAnalytics[LpBackend.Instance.PlatformConfiguration.PartnerId], "", 0);	
			}
		}
			
		public void CARD_OFFER_DETAILS_OPENED(AbstractCard card)
		{
			// Same type chain as CARD_OPENED; a new card type has to be added to each copy of the
			// chain to get its own category.
			String typeCard = "CARD";
			if (card is Present) {
				typeCard = "PRESENT";
			} else if (card is MenuCard) {
				typeCard = "MENU_CARD";
			} else if (card is Offer) {
				typeCard = "OFFER";
			} else if (card is BonusCard) {
				typeCard = "BONUS_CARD";
			} else if (card is DiscountCard) {
				typeCard = "DISCOUNT_CARD";
			} else if (card is PayWithPointsCard) {
				typeCard = "PAY_WITH_POINTS_CARD";
			} else if (card is PosOnMapCard) {
				typeCard = "MAP_CARD";
			} else if (card is MakeCallCard) {
				typeCard = "MAKE_CALL_CARD";
			} else if (card is OpenUrlCard) {
				typeCard = "OPEN_URL_CARD";
			} else if (card is FollowGroupFacebookCard) {
				typeCard = "FOLLOW_GROUP_FACEBOOK_CARD";
			} else if (card is FollowGroupVkontakteCard) {
				typeCard = "FOLLOW_GROUP_VKONTAKTE_CARD";
			}else if (card is ShowGiftCertificatesCard) {
				typeCard = "SHOW_GIFT_CERTIFICATES_CARD";
			}else if (card is MultiItemCard) {
				typeCard = "MULTI_ITEM_CARD";
			}
			// Unlike CARD_OPENED, no partner-level event is sent here.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(typeCard, "OFFER_DETAILS_OPENED", card.Id.ToString(), 0);
		}

		public void CARD_OFFER_DETAILS_CLOSED(AbstractCard card)
		{
			String typeCard = "CARD";
			if (card is Present) {
				typeCard = "PRESENT";
			} else if (card is MenuCard) {
				typeCard = "MENU_CARD";
			} else if (card is Offer) {
				typeCard = "OFFER";
			} else if (card is BonusCard) {
				typeCard = "BONUS_CARD";
			} else if (card is DiscountCard) {
				typeCard = "DISCOUNT_CARD";
			} else if (card is PayWithPointsCard) {
				typeCard = "PAY_WITH_POINTS_CARD";
			} else if (card is PosOnMapCard) {
				typeCard = "MAP_CARD";
			} else if (card is MakeCallCard) {
				typeCard = "MAKE_CALL_CARD";
			} else if (card is OpenUrlCard) {
				typeCard = "OPEN_URL_CARD";
			} else if (card is FollowGroupFacebookCard) {
				typeCard = "FOLLOW_GROUP_FACEBOOK_CARD";
			} else if (card is FollowGroupVkontakteCard) {
				typeCard = "FOLLOW_GROUP_VKONTAKTE_CARD";
			}else if (card is ShowGiftCertificatesCard) {
				typeCard = "SHOW_GIFT_CERTIFICATES_CARD";
			}else if (card is MultiItemCard) {
				typeCard = "MULTI_ITEM_CARD";
			}
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(typeCard, "OFFER_DETAILS_CLOSED", card.Id.ToString(), 0);
		}
			
		/// <summary>
		/// Uses the tracker obtained from the frontend rather than
		/// LpBackend.Instance.LpGoogleAnalyticsTracker, as do the gift certificate, payment,
		/// validation code, geofencing and push methods below. Analytics does not forward any of
		/// them.
		/// </summary>
		public void ACTION_BUTTON_PRESSED(Offer card)
		{
			String typeCard = "OFFER";
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent(typeCard, "ACTION_BUTTON_PRESSED", card.Id.ToString(), 0);
		}
			
		public void GIFT_CERTIFICATES_IMAGE_SELECT(String id) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GIFT_CERTIFICATES", "IMAGE_SELECT", id, 0);
		}

		public void GIFT_CERTIFICATES_ITEM_SELECT(String id) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GIFT_CERTIFICATES", "ITEM_SELECT", id, 0);
		}

		public void GIFT_CERTIFICATES_GO_TO_PAYMENT_CLICKED() {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GIFT_CERTIFICATES", "GO_TO_PAYMENT_CLICKED", "", 0);
		}

		public void PAYMENT_PROCESSING_ON_ERROR(String errorType) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PAYMENT_PROCESSING", "ON_ERROR", errorType, 0);
		}

		public void PAYMENT_PROCESSING_PAY_WITH_NEW_CARD () {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PAYMENT_PROCESSING", "PAY_WITH_NEW_CARD", "", 0);
		}

		public void PAYMENT_PROCESSING_KNOWN_CARD_SELECTED () {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PAYMENT_PROCESSING", "KNOWN_CARD_SELECTED", "", 0);
		}

		public void PAYMENT_PROCESSING_KNOWN_CARD_DELETED () {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PAYMENT_PROCESSING", "KNOWN_CARD_DELETED", "", 0);
		}

		public void PAYMENT_PROCESSING_SUCCESSFUL_PAYMENT () {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PAYMENT_PROCESSING", "SUCCESSFUL_PAYMENT", "", 0);
		}

		public void SHOW_DIGITAL_VALIDATION_CODE_BUTTON_PRESSED() {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("DIGITAL_VALIDATION_CODE", "SHOW_DIGITAL_VALIDATION_CODE", "", 0);
		}

		public void SHOW_QR_VALIDATION_CODE_BUTTON_PRESSED() {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("DIGITAL_VALIDATION_CODE", "SHOW_QR_VALIDATION_CODE", "", 0);
		}

		public void GEOFENCING_IN_ZONE_EVENT(String zoneId) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "ZONE_ENTERED", zoneId, 0);
		}

		public void GEOFENCING_SEND_ZONE_SUCCESS(String zoneId) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_SUCCESS", zoneId, 0);
		}

		public void GEOFENCING_SEND_ZONE_FAIL(String zoneId) {
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_FAIL", zoneId, 0);
		}
			
		public void OPEN_CARD_FROM_PUSH_NOTIFICATION(int cardId)
		{
			// The card id becomes its decimal string for the label; for example, 57 is sent as
			// "57".
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PUSH_NOTIFICATION", "OPEN_FROM_PUSH_NOTIFICATION", cardId.ToString(), 0);
		}

		public void PUSH_NOTIFICATION_CAME(string text)
		{
			// The whole push text is sent as the label.
			LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("PUSH_NOTIFICATION", "MESSAGE_CAME", text, 0);
		}

		public void OFFER_SHARE_BUTTON_PRESSED(AbstractCard card)
		{
			// Only Present, MenuCard and Offer are told apart here. Every other card type,
			// BonusCard or MultiItemCard for example, is sent under the CARD category.
			String typeCard = "CARD";
			if (card is Present) {
				typeCard = "PRESENT";
			} else if (card is MenuCard) {
				typeCard = "MENU_CARD";
			} else if (card is Offer) {
				typeCard = "OFFER";
			}
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(typeCard, "OFFER_SHARE_BUTTON_PRESSED", card.Id.ToString(), 0);
		}

		public void CARD_VALIDATED(AbstractCard card)
		{	
			String typeCard = "CARD";
			if (card is Present) {
				typeCard = "PRESENT";
			} else if (card is MenuCard) {
				typeCard = "MENU_CARD";
			} else if (card is Offer) {
				typeCard = "OFFER";
			}
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(typeCard, "CARD_VALIDATED", card.Id.ToString(), 0);
		}

		public void MESSAGE_OPENED(MessageLogicType type, params AnalyticsOption[] options)
		{
			// The options are not used; the label is the enum member's name from ToString.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("MESSAGE", "OPENED", type.ToString(), 0);
		}

		public void MESSAGE_CLOSED(MessageLogicType type, params AnalyticsOption[] options)
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("MESSAGE", "CLOSED", type.ToString(), 0);
		}

		public void SIDEBAR_ITEM_SELECTED(string itemName)
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("SIDEBAR", "ITEM_SELECTED", itemName, 0);
		}
			
		public void MESSAGE_BUTTON_CLICKED(MessageLogicType type, string i18NIdentifier, params AnalyticsOption[] options)
		{
			// The label joins the enum name and the identifier with an underscore. For example, a
			// type named Info with identifier Ok yields Info_Ok. A null identifier adds nothing
			// after the underscore, giving Info_.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("MESSAGE", "BUTTON_PRESSED", type+"_"+i18NIdentifier, 0);
		}
			
		public void BUTTON_PRESSED(ApplicationScreenType screen, string i18NIdentifier, params AnalyticsOption[] options)
		{
			// Built like MESSAGE_BUTTON_CLICKED, but from the screen enum and under the SCREEN
			// category.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("SCREEN", "BUTTON_PRESSED", screen +"_"+ i18NIdentifier, 0);
		}

		public void HINT_OPENED(HintType hint)
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("HINT", "OPENED", hint.ToString(), 0);
		}
			
		public void HINT_CLOSED(HintType hint)
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent("HINT", "CLOSED", hint.ToString(), 0);
		}

		public void CUSTOM_EVENT(string eventKey, params AnalyticsOption[] options)
		{
			// Both parts default to empty, so an empty options array still sends an event whose
			// category is the key.
			string action = "";
			string label = "";
			// The first option's Value becomes the action and Keys are ignored; a null Value
			// throws on ToString.
			if (options.Length >= 1) { 
				action = options[0].Value.ToString();
			} 
			// The second option's Value becomes the label only when exactly two options are given.
			if (options.Length == 2) {
				label = options[1].Value.ToString();
			} 
			LpBackend.Instance.LpGoogleAnalyticsTracker.SendEvent(eventKey, action, label, 0);
		}

		public void SET_VALUE(AnalyticsOption.AnalyticsValues type, int value){
			// The enum is cast to its number and the value to its decimal string; for example,
			// PartnerId with 42 sends SetValue(2, "42"). The same pair goes to the partner's
			// property when the configured PartnerId is mapped.
			LpBackend.Instance.LpGoogleAnalyticsTracker.SetValue((int)type, value.ToString());

			if (_partnersWithAnalytics.ContainsKey(LpBackend.Instance.PlatformConfiguration.PartnerId)){
				LpBackend.Instance.LpGoogleAnalyticsTracker.SetValueForPartnerId((int)type, value.ToString(), _partnersWithAnalytics[LpBackend.Instance.PlatformConfiguration.PartnerId]);	
			}
		}

		/// <summary>
		/// Tracks a page view for the screen name, then again for the partner's property if mapped.
		/// Analytics does not forward this method, so nothing guards it against exceptions.
		/// </summary>
		public void OnScreenNavigatedForGoogleAnalytics (string screen)
		{
			LpBackend.Instance.LpGoogleAnalyticsTracker.TrackPage (screen);
				
			if (_partnersWithAnalytics.ContainsKey(LpBackend.Instance.PlatformConfiguration.PartnerId)){
				LpBackend.Instance.LpGoogleAnalyticsTracker.TrackPageForPartnerId (screen, _partnersWithAnalytics[LpBackend.Instance.PlatformConfiguration.PartnerId]);
			}
		}
			
		public GoogleAnalyticas()
		{
			// Add throws on a duplicate key, so each partner id may appear only once.
			_partnersWithAnalytics = new Dictionary<int,string> ();
			_partnersWithAnalytics.Add (1632, "UA-XXXXXXXX-1");
			_partnersWithAnalytics.Add (1658, "UA-XXXXXXXX-2");
		}
	}
}
