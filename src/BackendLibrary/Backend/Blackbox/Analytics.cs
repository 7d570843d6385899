/*
 * Defines a key/value option type for passing extra event details, and a facade that forwards each
 * analytics call to one GoogleAnalyticas instance created in its constructor. Every forwarding
 * method wraps its call in a try with an empty catch. Any exception thrown while building or
 * sending an event is therefore discarded and never reaches the caller.
 */
using System;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Blackbox
{
	/// <summary>
	/// Pairs a key with an arbitrary value. GoogleAnalyticas.CUSTOM_EVENT reads only Value, by
	/// argument position, so the Key is not sent there.
	/// </summary>
	public class AnalyticsOption
	{
		public string Key;
		public object Value;

		public AnalyticsOption(string key, object value)
		{
			Key = key;
			Value = value;
		}

		/// <summary>
		/// These key names are static readonly fields rather than constants, so they cannot be used
		/// as switch case labels or attribute arguments.
		/// </summary>
		public static readonly string Action = "ACTION";
		public static readonly string ScreenType = "SCREEN_TYPE";
		public static readonly string MessageType = "MESSAGE_TYPE";
		public static readonly string HintType = "HINT_TYPE";
		public static readonly string I18NIdentifier = "I18N_IDENTIFIER";
		public static readonly string Text = "TEXT";
		public static readonly string ButtonText = "BUTTON_TEXT";
		public static readonly string CardId = "CARD_ID";

		/// <summary>
		/// Slots for SET_VALUE. The enum is cast to int before it reaches the tracker, so
		/// PublicClientId is sent as 1 and PartnerId as 2. Renumbering them changes what the
		/// tracker receives.
		/// </summary>
		public enum AnalyticsValues
		{
			PublicClientId = 1,
			PartnerId = 2
		}
	}

	public class Analytics : IAnalytics
	{
			
		/// <summary>
		/// Public so callers can reach GoogleAnalyticas methods this facade does not forward, such
		/// as the payment and geofencing events. Those calls run without the exception guard used
		/// here.
		/// </summary>
		public readonly GoogleAnalyticas GoogleAnalytics;

			public Analytics()
		{
			GoogleAnalytics = new GoogleAnalyticas();
		}
			
		public void APPLICATION_OPENED()
		{
			// The empty catch drops every exception, including one raised while reading the
			// backend's tracker, so a failed event is silent and the calling flow continues.
			try {
				GoogleAnalytics.APPLICATION_OPENED();
			} catch { }
		}

		public void APPLICATION_CLOSED()
		{
			try {
				GoogleAnalytics.APPLICATION_CLOSED();
			} catch { }
		}

		public void APPLICATION_PAUSED()
		{
			try {
				GoogleAnalytics.APPLICATION_PAUSED();
			} catch { }
		}

		public void APPLICATION_RESUMED()
		{
			try {
				GoogleAnalytics.APPLICATION_RESUMED();
			} catch { }
		}

		public void SIDEBAR_ITEM_SELECTED(string i18NIdentifier)
		{
			try {
				GoogleAnalytics.SIDEBAR_ITEM_SELECTED(i18NIdentifier);
			} catch { }
		}

		public void CARD_OPENED(AbstractCard card)
		{
			try {
				GoogleAnalytics.CARD_OPENED(card);
			} catch { }
		}

		public void CARD_OFFER_DETAILS_OPENED(AbstractCard card)
		{
			try {
				GoogleAnalytics.CARD_OFFER_DETAILS_OPENED(card);
			} catch { }
		}

		public void CARD_OFFER_DETAILS_CLOSED(AbstractCard card)
		{
			try {
				GoogleAnalytics.CARD_OFFER_DETAILS_CLOSED(card);
			} catch { }
		}

		public void OFFER_SHARE_BUTTON_PRESSED(AbstractCard card)
		{
			try {
				GoogleAnalytics.OFFER_SHARE_BUTTON_PRESSED(card);
			} catch { }
		}

		public void CARD_VALIDATED(AbstractCard card)
		{
			try {
				GoogleAnalytics.CARD_VALIDATED(card);
			} catch { }
		}

		/// <summary>
		/// The options array is passed through, but GoogleAnalyticas ignores it for message events;
		/// only the type reaches the tracker.
		/// </summary>
		public void MESSAGE_OPENED(MessageLogicType type, params AnalyticsOption[] options)
		{
			try {
				GoogleAnalytics.MESSAGE_OPENED(type, options);
			} catch { }
		}

		public void MESSAGE_CLOSED(MessageLogicType type, params AnalyticsOption[] options)
		{
			try {
				GoogleAnalytics.MESSAGE_CLOSED(type, options);
			} catch { }
		}

		public void MESSAGE_BUTTON_CLICKED(MessageLogicType type, string i18NIdentifier, params AnalyticsOption[] options)
		{
			try {
				GoogleAnalytics.MESSAGE_BUTTON_CLICKED(type, i18NIdentifier, options);
			} catch { }
		}

		public void BUTTON_PRESSED(ApplicationScreenType screen, string i18NIdentifier, params AnalyticsOption[] options)
		{
			try {
				GoogleAnalytics.BUTTON_PRESSED(screen, i18NIdentifier, options);
			} catch { }
		}

		public void HINT_OPENED(HintType hint)
		{
			try {
				GoogleAnalytics.HINT_OPENED(hint);
			} catch { }
		}

		public void HINT_CLOSED(HintType hint)
		{
			try {
				GoogleAnalytics.HINT_CLOSED(hint);
			} catch { }
		}

		/// <summary>
		/// An option whose Value is null makes CUSTOM_EVENT throw on ToString, and the catch here
		/// turns that into a silently dropped event.
		/// </summary>
		public void CUSTOM_EVENT(string eventKey, params AnalyticsOption[] options)
		{
			try {
				GoogleAnalytics.CUSTOM_EVENT(eventKey, options);
			} catch { }
		}

		public void SET_VALUE(AnalyticsOption.AnalyticsValues type, int value)
		{
			try {
				GoogleAnalytics.SET_VALUE(type, value);
			} catch { }
		}
	}
}
