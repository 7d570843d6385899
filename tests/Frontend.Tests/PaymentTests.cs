/*
 * These tests drive a Device process through Phone commands against the shared server to check
 * paying by card: a bill paid with a saved card, a bank decline on a new card, and the new-card
 * form's formatting and refusal. Bills signs in through the SMS screens and opens the bill list.
 * NewCard goes through a first launch to the card form of the first gift certificate. Only the
 * saved-card test switches the gateway to approve, and it switches it back before the bill list is
 * checked again, so every other test meets a declining gateway.
 */
using Xunit;

namespace Frontend.Tests
{
    /// <summary>
    /// Bills (partner 1658, the known phone, whose person has a bound card) and gift certificates (partner 1632) paid by card.
    /// The gateway declines unless a test approves; a test that approves declines again, as the server is shared.
    /// </summary>
    [Collection("phone")]
    public class PaymentTests
    {
        /// <summary>
        /// The "phone" collection gives one fixture to every class in it, so a gateway verdict set
        /// here stays in force for other tests until it is changed again.
        /// </summary>
        private readonly ServerFixture _server;

        public PaymentTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The known phone signs in by its SMS code and opens its bills.
        /// </summary>
        private Phone Bills()
        {
            // With null data Phone creates a new temp folder, so each call starts from an empty
            // app storage.
            var phone = new Phone(_server.Url, null, "partner_id=1658");
            phone.WaitFor("== screen ExternalRegistrationGreetingActivity");
            phone.Do("type external_registration_enter_phone_edit_text 9161234567");
            phone.Do("tap single_navi_button");
            phone.WaitFor("== screen ExternalRegistrationSmsActivity", "wait 500");
            // SmsCode reads the code the server printed for the number with its +7 prefix, so this
            // must come after the tap that asked for it. It polls 300 times at 100 ms, about 30
            // seconds, before throwing.
            phone.Do("type sms_code_edit_text " + _server.SmsCode("+79161234567"));
            phone.Do("tap single_navi_button");
            phone.WaitFor("Choose your language", "wait 500");
            // The main screen is reached only after the language dialog is answered.
            phone.Do("dialog English");
            phone.WaitFor("== screen MainScreenActivity", "wait 500");
            phone.Do("tap CardTextView");
            phone.WaitFor("== screen BillingsListActivity");
            return phone;
        }

        /// <summary>
        /// A first launch of partner 1632, its gift-certificates card, the first item; a new client has no saved card.
        /// </summary>
        private Phone NewCard()
        {
            var phone = new Phone(_server.Url);
            phone.ToMainScreenWithWelcomeClosed();
            // The tap's own returned screen already carries the card's title, so it is checked
            // without waiting.
            Assert.Contains("title \"Gift certificates\"", phone.Do("tap CardTextView 5"));
            // WaitFor returns once the certificate list has loaded; the item's text is then
            // checked on that screen.
            Assert.Contains("#0 - TextView \"Certificate 1000 1 000.00 руб.\"", phone.WaitFor("Certificate 1000"));
            // The item rows have no id: the first row is the third view without one.
            phone.Do("tap - 2");
            // The card form opens with the certificate's sum already filled in.
            Assert.Contains("paymentSum StyledEditText \"1000 руб.\"", phone.WaitFor("== screen BankCardInputInformationActivity"));
            return phone;
        }

        [Fact]
        public void ABillIsPaidWithASavedCard()
        {
            // Disposing the phone kills its device process, including when an assertion fails
            // inside.
            using (var phone = Bills())
            {
                Assert.Contains("== screen BillingsListActivity\ntitle \"Bills\"", phone.Screen);
                // The list must show a heading, then a card row with its name and price, then the
                // next heading, in that order.
                Assert.Contains("\"Utilities\"\n  #1 v2_element_card_bill LinearLayout\n    CardTextView TextView \"Flat 12\"\n" +
                    "    CardPriceTextView TextView \"1134.50 руб.\"\n  #2 TextElementTextView TextView \"Telephone\"", phone.Screen);
                // The tap returns the opened bill's screen, which is checked for its total and its
                // pay button.
                var bill = phone.Do("tap CardTextView 1");
                Assert.Contains("bill_total TextView \"350.00 руб.\"", bill);
                Assert.Contains("single_navi_button Button \"PAY THE BILL\"", bill);
                phone.Do("tap single_navi_button");
                var screen = phone.WaitFor("== screen CardsPaymentActivity");
                Assert.Contains("SumToPayTextType StyledEditText \"350 руб.\"", screen);
                // The saved card is offered by its masked number, so no card data has to be typed.
                Assert.Contains("PaymentSystemLogoImageView ImageView image\n      CardMaskTextView TextView \"5555 **** **** 4444\"", screen);
                // Approval is switched on only around the pay steps that need it.
                _server.Gateway("approve");
                try
                {
                    phone.Do("tap PayButton");
                    phone.Do("tap single_navi_button");
                    // The device prints the payment record beside the screen, and the assertion
                    // checks that success record.
                    Assert.Contains("category=PAYMENT_PROCESSING action=SUCCESSFUL_PAYMENT", phone.WaitFor("Payment successful"));
                }
                finally
                {
                    // The finally block puts the gateway back to decline even when the payment
                    // assertions fail, since the server is shared.
                    _server.Gateway("decline");
                }
                phone.Do("dialog OK");
                phone.WaitFor("== screen MainScreenActivity");
                phone.Do("tap CardTextView");
                // After paying, the list is reopened and the paid bill's price has to show zero.
                Assert.Contains("\"Phone line\"\n    CardPriceTextView TextView \"0.00 руб.\"", phone.WaitFor("== screen BillingsListActivity"));
            }
        }

        [Fact]
        public void ADeclinedPaymentShowsTheBanksMessage()
        {
            using (var phone = NewCard())
            {
                // No gateway call is made here, because it is already declining. The bank's
                // decline then has to reach the screen and the error record.
                phone.Do("type cardNumberInput 4111111111111111");
                phone.Do("type actualityPeriodInput 1230");
                phone.Do("type cvvInput 123");
                phone.Do("tap single_navi_button");
                Assert.Contains("category=PAYMENT_PROCESSING action=ON_ERROR label=declined-by-bank", phone.WaitFor("The bank declined the payment"));
            }
        }

        [Fact]
        public void ANewCardIsFormattedAsTypedAndABadNumberIsRefused()
        {
            using (var phone = NewCard())
            {
                // Six digits are grouped in fours with a space as they are typed.
                Assert.Contains("cardNumberInput EditText \"4111 11\"", phone.Do("type cardNumberInput 411111"));
                // A 17th digit is beyond the 19-character filter.
                Assert.Contains("cardNumberInput EditText \"4111 1111 1111 1112\"", phone.Do("type cardNumberInput 11111111129"));
                // The separator is added as soon as the month's two digits are in.
                Assert.Contains("actualityPeriodInput EditText \"12/\"", phone.Do("type actualityPeriodInput 12"));
                // Backspace takes the separator, then the month's digit.
                phone.Do("backspace actualityPeriodInput");
                Assert.Contains("actualityPeriodInput EditText \"1\"", phone.Do("backspace actualityPeriodInput"));
                // Trace: the field holds "1", so "2" completes month "12" and "/" is added. "30"
                // fills the year, and the last "1" is dropped, leaving "12/30".
                Assert.Contains("actualityPeriodInput EditText \"12/30\"", phone.Do("type actualityPeriodInput 2301"));
                // A fourth CVV digit is dropped, so the field keeps three.
                Assert.Contains("cvvInput EditText \"123\"", phone.Do("type cvvInput 1234"));
                // The refusal must show its message on the same screen, with no "Please wait" on
                // it.
                var screen = phone.Do("tap single_navi_button");
                Assert.Contains("message TextView \"Check the card data\"", screen);
                Assert.DoesNotContain("Please wait", screen);
            }
        }
    }
}
