/*
 * Turns user actions on several screens into backend work: card image loading, card and bill
 * payments, loyalty-card validation codes, the billings list, amount formatting, and phone and SMS
 * based external registration. Most handlers follow one pattern: validate input and show an error
 * through Frontend or ApplicationMessage, check Engine.NetworkState, then show a loading indicator
 * and hand the work to a task through Engine.ScheduleTaskImmediately. Shared state lives on
 * Engine.Instance (Model, Billing, PaymentProcessingModel), and the bill pay handler sets the
 * PaymentProcessingModel whose Type the new-card pay handler branches on later. Phone numbers are
 * normalized to PhonePrefix followed by digits only, and SMS re-requests are limited by the
 * requestSmsCurrentCount counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ExternalIntegration.CheckClientExistence;
using BackendLibrary.Backend.ExternalIntegration.RegisterNewClient;
using BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest;
using BackendLibrary.Backend.ExternalIntegration.SmsVerification;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        /// <summary>
        /// Returns the card's preview image, loading it from the cache first if needed; returns
        /// null when no card has this id.
        /// </summary>
        public async Task<LPImage> GetCardImage(int cardId)
        {
            var card = GetCard(cardId);

            if (card == null)
                return null;

            if (card.PreviewImage.IsLoaded())
                return card.PreviewImage;

            // IsLoaded is checked again after the cache task, so a load that leaves the image
            // unloaded yields null rather than an empty image.
            await new LoadImagesFromCacheTask(card.PreviewImage, null, null).DoTaskAndCatchExceptions();

            return card.PreviewImage.IsLoaded() ? card.PreviewImage : null;
        }

        /// <summary>
        /// Branches on Engine.Instance.PaymentProcessingModel.Type, which must already be set, for
        /// example by OnClickedPayButtonOnBillScreen. BuyCertificate schedules a PaymentIntentTask,
        /// PublicUtilities only shows the indicator and stores the amount, and any other type does
        /// nothing after validation.
        /// </summary>
        public void OnClickedPayFromNewCardButton(string pan, string date, string cvv, bool needToRemember, double amount)
        {
            // Spaces are stripped before the Luhn check, so a number typed in groups of four is
            // checked as one digit string.
            if (!LpBackendUtils.LuhnCheck(pan.Replace(" ", "")) || string.IsNullOrWhiteSpace(date) || string.IsNullOrWhiteSpace(cvv) || string.IsNullOrWhiteSpace(pan))
            {
                BackendLibrary.Backend.Utils.Messages.ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentIntentStatusError, BackendLibrary.Utils.i18n.I18N.CREDIT_CARD_INCORRECT_DATE);
            }
            else if (BackendLibrary.Backend.EngineFolder.Engine.Instance.PaymentProcessingModel.Type == PaymentIntentTask.PaymentProcessType.BuyCertificate)
            {
                // The expiry date must contain a '/', as in "MM/YY": "07/29" gives month "07" and
                // year "2029", which are then parsed as 7 and 2029.
                var month = date.Split('/')[0];
                var year = "20" + date.Split('/')[1];

                Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

                BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new PaymentIntentTask(null, cvv, pan, null, Convert.ToInt32(month), Convert.ToInt32(year),
                    needToRemember));
            }
            else if (BackendLibrary.Backend.EngineFolder.Engine.Instance.PaymentProcessingModel.Type == PaymentIntentTask.PaymentProcessType.PublicUtilities)
            {
                Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

                // No task is scheduled on this branch; the double amount is only stored as a
                // decimal on the shared model.
                BackendLibrary.Backend.EngineFolder.Engine.Instance.PaymentProcessingModel.Amount = Convert.ToDecimal(amount);
            }
        }

        public void OnClickedShowCVVHint()
        {
            ApplicationMessage.CreateCVVHintMessage();
        }

        public void SwitchWPCanUseGeolocation(bool isChecked) => BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.WPCanUseGeolocation = isChecked;

        public void SetApplePushNatificationsStatus(bool status)
            => BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.AppleSubscriptionToPushStatus = status;

        /// <summary>
        /// True only when PartnerInfo exists and both its validation hint text and its digital-code
        /// text are non-blank.
        /// </summary>
        public bool NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen()
        {
            return BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.PartnerInfo != null &&
                !string.IsNullOrWhiteSpace(BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.PartnerInfo.DigitalCodeValidationHintText) &&
                !string.IsNullOrWhiteSpace(BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.PartnerInfo.TextToShowWithDigitalCode);
        }

        /// <summary>
        /// Order matters: a digital code already cached on the card is shown without the network;
        /// only when it is missing is a connection required and a GetDigitalCodeForQrCodeTask
        /// scheduled.
        /// </summary>
        public void OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(string qrString, LoyaltyCard loyaltyCard)
        {
            Analytics.GoogleAnalytics.SHOW_DIGITAL_VALIDATION_CODE_BUTTON_PRESSED();

            Frontend.RemoveAllHintsFromLoyaltyValidationScreen();

            if (loyaltyCard != null && !string.IsNullOrWhiteSpace(loyaltyCard.DigitalCodeForCurrentQrCode))
            {
                Frontend.ShowDigitalLoyaltyCardCode(loyaltyCard.DigitalCodeForCurrentQrCode);
            }
            else if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
            }
            else
            {
                Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

                BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new GetDigitalCodeForQrCodeTask(qrString, loyaltyCard));
            }
        }

        public void OnClickedShowQrCodeButtonOnLoyaltyCardScreen()
        {
            Analytics.GoogleAnalytics.SHOW_QR_VALIDATION_CODE_BUTTON_PRESSED();

            Frontend.ShowLoyaltyCardQrCode();
        }

        public void OnNavigatedToLoyaltyCardValidationScreen(Card loyaltyCard)
        {
            // The hint is offered only for BonusCard instances, and only when the digital-code
            // button would be shown at all.
            if (!(loyaltyCard is BonusCard) || !NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen())
                return;

            HintsCenter.TryToShowDigitalQrCodeButtonHintOnLoyaltyCardScreen();
        }

        public void OnDigitalQrCodeHintClosed()
        {
            // The HintsCenter flag is reset before the popup so the hint no longer counts as
            // shown.
            HintsCenter.IsShowingHintNow = false;
            Frontend.ShowPopup(BackendLibrary.Utils.i18n.I18N.BC_VALIDATION_HINT);
        }

        /// <summary>
        /// Flattens the sorted bills into one list where each category is followed by its own
        /// cards; categories A with two cards and B with one give five elements: A, a1, a2, B, b1.
        /// </summary>
        public List<IMainScreenElement> GetBillingsListCards()
        {
            var billingCards = new List<IMainScreenElement>();

            foreach (var category in BackendLibrary.Backend.EngineFolder.Engine.Instance.Billing.GetSortedBills())
            {
                billingCards.Add(category);
                billingCards.AddRange(category.Cards.Cast<IMainScreenElement>());
            }

            return billingCards;
        }

        public void OnClickedBillOnBillingsListScreen(int id)
        {
            // Searches the cards of every category and takes the first whose Id matches; nothing
            // is shown when no card matches.
            var bill = BackendLibrary.Backend.EngineFolder.Engine.Instance.Billing.GetSortedBills()
                .SelectMany(category => category.Cards, (category, bill) => new { category, bill })
                .Where(a => a.bill.Id == id)
                .Select(a => a.bill)
                .FirstOrDefault();

            if (bill != null)
                Frontend.ShowBillScreen(bill as Bill);
        }

        public Bill GetBillById(int id)
        {
            // Unlike the click handler, which uses "as", Cast<Bill> throws if the first matching
            // element is not a Bill; no match returns null.
            return BackendLibrary.Backend.EngineFolder.Engine.Instance.Billing.GetSortedBills().SelectMany(category => category.Cards,
                    (category, bill) => new { category, bill })
                .Where(a => a.bill.Id == id).Select(a => a.bill).Cast<Bill>().FirstOrDefault();
        }

        public void OnClickedPayButtonOnBillScreen(Bill bill)
        {
            if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
            }
            else
            {
                Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);
                // Replaces the shared payment model with a PublicUtilities one carrying this bill,
                // so the later pay handlers see this process type.
                BackendLibrary.Backend.EngineFolder.Engine.Instance.PaymentProcessingModel =
                    new PaymentProcessingModel(PaymentIntentTask.PaymentProcessType.PublicUtilities) { Bill = bill };

                // The next step is fetching bound bank cards for this payment type.
                BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask(PaymentIntentTask.PaymentProcessType.PublicUtilities));
            }
        }

        /// <summary>
        /// Formats with grouping by spaces and exactly two decimals; 1234567.5 becomes "1 234
        /// 567.50".
        /// </summary>
        public string FormatInputSumForPayment(double sum)
        {
            // The invariant NumberFormatInfo is read-only, so it is cloned before the group
            // separator is changed.
            var customCultureInfo = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
            customCultureInfo.NumberGroupSeparator = " ";

            var formatedSum = sum.ToString("#,#.00", customCultureInfo);

            // The "#" before the decimal point drops a zero integer part, so 0.5 formats as ".50";
            // the inserted "0" turns it into "0.50".
            if (formatedSum.StartsWith("."))
            {
                formatedSum = formatedSum.Insert(0, "0");
            }

            return formatedSum;

        }
        /// <summary>
        /// Reads a string of typed digits as an amount in hundredths: "5" is padded to "005" and
        /// becomes "0.05", and "12345" becomes "123.45".
        /// </summary>
        public double GetSumFromDigitsString(string digits)
        {
            while (digits.Length < 3)
                digits = digits.Insert(0, "0");

            digits = digits.Insert(digits.Length - 2, ".");

            // The en-US culture makes '.' parse as the decimal separator whatever the device
            // culture is.
            return Convert.ToDouble(digits, new System.Globalization.CultureInfo("en-US"));
        }

        public void OnClickedNextButtonOnExternalRegistrationStartScreen(string phone, bool checkboxValue = true)
        {
            // The 18-character phone must match PhonePrefix, a space, three digits in parentheses,
            // a space and then three, two and two digits joined by dashes; the backslash escapes
            // the first character of PhonePrefix inside the pattern.
            if (phone.Length != 18 || !Regex.IsMatch(phone, @"^\" + PhonePrefix + @" ([(]{1}[0-9]{3}[)]{1}[ ]|^[0-9]{3}[ ])[0-9]{3}(\-){1}[0-9]{2}(\-){1}[0-9]{2}$"))
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationStartScreenPhoneError);
                return;
            }


            if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }

            // The prefix is removed before the digits are kept, so digits of the prefix are not
            // repeated; "(123) 456-78-90" becomes PhonePrefix followed by "1234567890".
            var phoneWithoutPrefix = phone.Replace(PhonePrefix, "");

            var phoneWithCountry = PhonePrefix +
                new string(phoneWithoutPrefix.ToCharArray().Where(Char.IsDigit).ToArray()).Aggregate("", (current, sym) => current + sym);

            Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

            // Both the normalized number and the number as typed are passed to the task.
            BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new CheckClientExistenceTask(phoneWithCountry, phone, checkboxValue));
        }

        public void OnClickedNextButtonOnExternalRegistrationFormScreen(string phone, string name, string surname)
        {
            // needStop lets every invalid field get its own error in one pass instead of stopping
            // at the first.
            var needStop = false;

            if (phone.Length != 18 || !Regex.IsMatch(phone, @"^\" + PhonePrefix + @" ([(]{1}[0-9]{3}[)]{1}[ ]|^[0-9]{3}[ ])[0-9]{3}(\-){1}[0-9]{2}(\-){1}[0-9]{2}$"))
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenPhoneError);
                needStop = true;
            }


            // The name is capped at 20 characters, while the surname is only checked for being
            // non-blank.
            if (string.IsNullOrWhiteSpace(name) || name.Length > 20)
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenNameError);
                needStop = true;
            }

            if (string.IsNullOrWhiteSpace(surname))
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenSurnameError);
                needStop = true;
            }

            // The network check runs before needStop is consulted, so without a connection the
            // message appears even alongside field errors.
            if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }


            if (!needStop)
            {
                phone = phone.Replace(PhonePrefix, "");

                var phoneWithCountry = PhonePrefix + 
                    new string(phone.ToCharArray().Where(Char.IsDigit).ToArray()).Aggregate("", (current, sym) => current + sym);
                
                Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

                BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new RegisterNewClientTask(phoneWithCountry, name, surname));
            }
        }

        public void OnClickedNextButtonOnExternalSmsConfirmationScreen(string phone, string code)
        {
            // The code length must fall within the inclusive range set by SmsCodeMinLength and
            // SmsCodeMaxLength.
            if (string.IsNullOrWhiteSpace(code) || code.Length > ExternalSmsValidationSettings.SmsCodeMaxLength || code.Length < ExternalSmsValidationSettings.SmsCodeMinLength)
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormSmsCodeError);
                return;
            }

            if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }

            phone = phone.Replace(PhonePrefix, "");

            var phoneWithCountry = PhonePrefix +
                new string(phone.ToCharArray().Where(Char.IsDigit).ToArray()).Aggregate("", (current, sym) => current + sym);

            // A different wait text is shown here because this task checks the code.
            Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.WAIT_CHECKING_CODE);

            BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new SmsVerificationTask(phoneWithCountry, code));
        }

        public void OnClickedRequestSmsOnExternalSmsConfirmationScreen(string phone)
        {
            if (BackendLibrary.Backend.EngineFolder.Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, BackendLibrary.Utils.i18n.I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            
            // A value of -1 means the counter has not started; the first request sets it to
            // RetrySmsRequestMaxCount.
            if(requestSmsCurrentCount == -1)
            {
                requestSmsCurrentCount = ExternalSmsValidationSettings.RetrySmsRequestMaxCount;
            }

            phone = phone.Replace(PhonePrefix, "");

            var phoneWithCountry = PhonePrefix +
                                   new string(phone.ToCharArray().Where(Char.IsDigit).ToArray()).Aggregate("", (current, sym) => current + sym);

            // With a maximum of 3, requests take the counter 3 to 2 to 1 to 0 and the fourth is
            // refused; requests rejected for lack of connection consume nothing, because that
            // check comes first.
            if (requestSmsCurrentCount == 0)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, ExternalSmsValidationSettings.SmsEnterCodeMaxRetriesReached);
                return;
            }

            requestSmsCurrentCount--;

            Frontend.ShowLoadingIndicator(BackendLibrary.Utils.i18n.I18N.PLEASE_WAIT);

            BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new SmsCodeRequestTask(phoneWithCountry));
        }

        public void OnClickedInfoButtonOnExternalRegistrationStartScreen()
        {
            ApplicationMessage.CreateOkMessage(MessageLogicType.ExternalRegistrationInfo, ExternalRegistrationSettings.PhoneInfoMessageText);
        }

        /// <summary>
        /// Adds the seconds to LpDateTime.DefaultDateTime and prints only minutes and seconds; if
        /// that base falls on a whole hour, 75 gives "01:15", and an hour or more wraps.
        /// </summary>
        public string GetSmsAuthorizationTimerText(int seconds)
        {
            var time = LpDateTime.DefaultDateTime.AddSeconds(seconds);

            return time.ToString("mm:ss");
        }

        /// <summary>
        /// The card id is stored on the model before the sync is scheduled, so the sync task can
        /// read it.
        /// </summary>
        public void OnOpenUrlCardTriggered(int cardId)
        {
            BackendLibrary.Backend.EngineFolder.Engine.Instance.Model.OpenUrlTriggerCardId = cardId;

            BackendLibrary.Backend.EngineFolder.Engine.ScheduleTaskImmediately(new SyncTask(false, null, null));
        }
    }
}
