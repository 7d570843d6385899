/*
 * Everything the backend asks of the platform UI. LpBackend.Initialize receives the implementation
 * and keeps it as Frontend. Messages arrive through ShowMessage, popups through ShowPopup, and
 * screen refreshes through UpdateContent. User actions come back as calls on LpBackend or on the
 * ApplicationMessage object.
 */
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Frontend.Abstract
{
    /// <summary>
    /// UI callbacks of the backend; they may be called from any thread.
    /// </summary>
    public interface IFrontend
    {
        void ShowLoadingIndicator(string text);
        void HideLoadingIndicator();
        void ShowSmsAuthorizationScreen(string phone);
        void ShowExternalRegistrationFormScreen(string phone);
        void ShowExternalRegistrationStartScreen();
        void RestartSmsAuthorizationTimer();
        void SetTextFieldError(string error, TextFieldErrorType type);
        void OpenUrl(string url, bool openInFullBrowser);
        void ExitApplication();
        void UpdateGeofenceZones();
        ILpGoogleAnalyticsTracker GetLpGoogleAnalyticsTracker();
        void ShowBillingsListScreen();
        void ShowBillScreen(Bill bill);
        void SetLoadingScreenProgressBarValue(int percent);
        void ShowDigitalLoyaltyCardCode(string code);
        void ShowLoyaltyCardQrCode();
        void RemoveAllHintsFromLoyaltyValidationScreen();
        void ShowPopup(string text);
        void ShowMainScreen();
        /// <summary>
        /// The message is already registered by Id when this is called; the UI answers through the
        /// message's OkButtonClicked, CancelButtonClicked or ItemSelected.
        /// </summary>
        void ShowMessage(ApplicationMessage message);
        /// <summary>
        /// updateType is one of the LpBackend.UpdateType* constants.
        /// </summary>
        void UpdateContent(int updateType);
        void ShowCardScreen(int cardId);
        void ShowDeliveryMenuScreen();
        void ShowDeliveryCategoryScreen(int categoryId);
        void ShowBankCardListScreen();
        /// <summary>
        /// LpBackend passes the amount of the current PaymentProcessingModel here.
        /// </summary>
        void ShowBankCardInputScreen(decimal amount);
        void ShowCardsPaymentScreen(decimal amount);
    }
}
