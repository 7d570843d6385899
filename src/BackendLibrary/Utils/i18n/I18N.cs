/*
 * Holds one process-wide ServerTexts source and exposes each UI string as a static property that
 * looks itself up on every read. Through CallerMemberName, the property's own name is the lookup
 * key, so renaming a property changes which server text it finds. Until SetTextSource has been
 * given texts, and whenever a key is missing, the English default written in the property is
 * returned.
 */
using System.Runtime.CompilerServices;

namespace BackendLibrary.Utils.i18n
{
    /// <summary>
    /// UI texts: the server's text for the property name as key, else the English default.
    /// </summary>
    public static class I18N
    {
        /// <summary>
        /// Null until SetTextSource runs. Nothing is cached, so a new source takes effect on the
        /// very next property read.
        /// </summary>
        private static ServerTexts _texts;

        public static void SetTextSource(ServerTexts texts)
        {
            _texts = texts;
        }

        /// <summary>
        /// The compiler fills key with the calling property's name. Reading OK, for example, calls
        /// Text("OK") with key "OK". If _texts is null, or Get finds no "OK" entry and returns
        /// null, the English "OK" comes back.
        /// </summary>
        private static string Text(string english, [CallerMemberName] string key = null)
        {
            return _texts?.Get(key) ?? english;
        }

        /// <summary>
        /// Each property builds its value afresh on every read. The texts holding {0} are format
        /// patterns whose placeholder the caller fills, so a server text for them has to keep that
        /// same placeholder to carry the value.
        /// </summary>
        public static string BC_VALIDATION_HINT => Text("Show this screen to the cashier to get your bonuses.");
        public static string CHOOSE_CREDIT_CARD_FOR_PAYMENT => Text("Choose a card for the payment");
        public static string CONTINUE => Text("Continue");
        public static string CREDIT_CARD_CVV => Text("CVV");
        public static string CREDIT_CARD_DATE => Text("MM/YY");
        public static string CREDIT_CARD_INCORRECT_DATE => Text("Please check the card data.");
        public static string CREDIT_CARD_NUMBER => Text("Card number");
        public static string CREDIT_CARD_PCI_DSS_CERTIFIED => Text("Payments are PCI DSS certified.");
        public static string INET_REQUIRED_TO_CONTINUE => Text("An internet connection is required to continue.");
        public static string LEAVE_FEEDBACK_NOT_THIS_TIME => Text("Not this time");
        public static string MAIN_SCREEN_MORE_BUTTON => Text("More");
        public static string NAVIGATION_ABOUT_US => Text("About us");
        public static string NAVIGATION_MAIN => Text("Main");
        public static string NAVIGATION_SETTINGS => Text("Settings");
        public static string NAVIGATION_SHARE_WITH_FRIEND => Text("Share with a friend");
        public static string NAVIGATION_TECHSUPPORT => Text("Support");
        public static string PAY => Text("Pay");
        public static string PAYMENT => Text("Payment");
        public static string PLEASE_WAIT => Text("Please wait...");
        public static string REMEMBER_THIS_CARD => Text("Remember this card");
        public static string SELECT_BANK_CARD => Text("Select a bank card");
        /// <summary>
        /// The key is exactly SORRY_FUNCTION_UNVAILABLE as spelled here, so a server text applies
        /// only under that same spelling.
        /// </summary>
        public static string SORRY_FUNCTION_UNVAILABLE => Text("Sorry, this function is unavailable now.");
        public static string USE_OTHER_CREDIT_CARD => Text("Use another card");
        public static string WAIT_CHECKING_CODE => Text("Checking the code...");
        public static string WHAT_IS_IT => Text("What is it?");
        public static string WRONG_CODE => Text("Wrong code.");
        public static string YOUR_BANK_CARD => Text("Your bank card");
        public static string SERVICE_UNAVAILABLE => Text("The service is unavailable. Please try again later.");
        public static string NECESSARY_TASK_FAILED => Text("Loading failed.");
        public static string RETRY => Text("Retry");
        public static string OK => Text("OK");
        public static string CANCEL => Text("Cancel");
        public static string FIRST_LAUNCH_FAILED => Text("Something went wrong. Please try again.");
        /// <summary>{0} = the phone number.</summary>
        public static string PHONE_NOT_FOUND => Text("The phone {0} is not registered.");
        public static string CALL_TECHSUPPORT => Text("Please contact support.");
        public static string CVV_HINT => Text("CVV is the 3-digit code on the back of your card.");
        public static string PAYMENT_SUCCESS => Text("The payment was successful.");
        /// <summary>{0} = the promo code.</summary>
        public static string INVITE_FRIEND_CODE => Text("Your invite code: {0}");
    }
}
