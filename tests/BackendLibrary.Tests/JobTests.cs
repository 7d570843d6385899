/*
 * Runs whole user flows through LpBackend's frontend entry points and checks the screens asked
 * for, the messages raised and the model left behind. The flows are buying a gift certificate with
 * a new card that is then remembered and unbound, submitting a form card, fetching a loyalty
 * card's digital code, and opening a payment link card. Every test starts with B.Fresh. The
 * [Collection("backend")] attribute keeps these classes in one xUnit collection, so their tests
 * never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using Xunit;

namespace BackendLibrary.Tests
{
    /// <summary>
    /// The app's jobs, each started where the frontend starts it, against the server stand-in.
    /// </summary>
    [Collection("backend")]
    public class JobTests
    {
        /// <summary>
        /// Shorthand for the singleton, so every test here acts on the one shared LpBackend
        /// instance.
        /// </summary>
        private static LpBackend L => LpBackend.Instance;

        [Fact]
        public void GiftCertificateIsPaidWithANewCardWhichIsRememberedThenUnbound()
        {
            B.Fresh();
            B.Run(new SyncGiftCertificatesTask());
            // The two synced certificates cost 1000 and 3000. Item 1 is the 1000 one, which is why
            // the card input screen is awaited with the amount 1000.00.
            Assert.Equal(new[] { 1000m, 3000m }, B.M.GiftCertificateItems.Select(i => i.Price));
            L.OnClickedGiftCertificateItem(1);
            B.WaitCall("ShowBankCardInputScreen:1000.00");
            // Well-formed card data still ends in the bank's decline message here. The gateway is
            // switched to approve only inside the try.
            L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "12/30", "123", true, 1000);
            Assert.Equal("The bank declined the payment", B.Msg(MessageLogicType.PaymentIntentStatusError).Text);
            BankCard card;
            try
            {
                // The finally block switches the gateway back to decline, so a failing assertion
                // cannot leave later tests in the collection facing an approving gateway.
                B.Server.Gateway("approve");
                B.F.Clear();
                // An expiry month of 13 is refused with the card-data message even though the
                // gateway now approves.
                L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "13/30", "123", true, 1000);
                Assert.Equal("Check the card data", B.Msg(MessageLogicType.PaymentIntentStatusError).Text);
                L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "12/30", "123", true, 1000);
                B.Msg(MessageLogicType.PaymentIntentStatusSuccess).OkButtonClicked();
                Assert.Contains("ShowMainScreen", B.F.Calls);

                // The second item costs 3000. The earlier approved payment passed true for
                // remembering the card, so the bound-card list opens instead of the input screen.
                L.OnClickedGiftCertificateItem(2);
                B.WaitCall("ShowBankCardListScreen");
                card = Assert.Single(L.PaymentProcessingModel.BankCards);
                // The mask keeps only the first four and last four digits.
                Assert.Equal("4111 **** **** 1111", card.CardMask);
                B.F.Clear();
                L.OnSelectBankCardForPayment(card);
                Assert.Equal(I18N.PAYMENT_SUCCESS, B.Msg(MessageLogicType.PaymentIntentStatusSuccess).Text);
            }
            finally
            {
                B.Server.Gateway("decline");
            }
            // Once the card is deleted, no SorryFunctionUnvailable message is expected. A new
            // GetBoundBankCardsTask for a certificate then finds no card and opens the input
            // screen with 3000.00, the price of the item clicked last.
            L.OnClickedDeleteBankCardButton(card);
            B.Idle(false);
            Assert.DoesNotContain(B.F.Messages, m => m.Type == MessageLogicType.SorryFunctionUnvailable); // unbound
            B.Run(new GetBoundBankCardsTask(PaymentIntentTask.PaymentProcessType.BuyCertificate));
            Assert.Contains("ShowBankCardInputScreen:3000.00", B.F.Calls);
        }

        [Fact]
        public void FormCardIsRefusedWithoutTheRequiredAnswerAndAcceptedWithIt()
        {
            B.Fresh(sync: true);
            // Form card 30 answered only on question 2 ("none") is refused. Answering question 1
            // with "Pizza" is accepted.
            L.OnClickedSendButtonOnFormCardScreen(30, new Dictionary<int, string> { { 2, "none" } });
            Assert.Equal("Answer the required questions", B.Msg(MessageLogicType.SubmitFormResult).Text);
            B.F.Clear();
            L.OnClickedSendButtonOnFormCardScreen(30, new Dictionary<int, string> { { 1, "Pizza" } });
            var result = B.Msg(MessageLogicType.SubmitFormResult);
            Assert.Equal("Thank you", result.Text);
            result.OkButtonClicked();
            Assert.Contains("ShowMainScreen", B.F.Calls);
        }

        [Fact]
        public void LoyaltyCardFetchesItsDigitalCodeOnceAndAnUnknownQrIsRefused()
        {
            B.Fresh(sync: true);
            var card = (BonusCard)L.GetCard(10);
            // The first tap has to fetch the code, so the test waits for the
            // ShowDigitalLoyaltyCardCode call. The stored code must be exactly six digits.
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode, card);
            B.Wait(() => B.F.Calls.Any(c => c.StartsWith("ShowDigitalLoyaltyCardCode:")), "digital code");
            Assert.Matches("^[0-9]{6}$", card.DigitalCodeForCurrentQrCode);
            B.F.Clear();
            // A second tap for the same QR code must show the same stored code, and no loading
            // indicator may appear.
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode, card);
            Assert.Equal("ShowDigitalLoyaltyCardCode:" + card.DigitalCodeForCurrentQrCode, B.F.Calls.Last());
            Assert.DoesNotContain("ShowLoadingIndicator:" + I18N.PLEASE_WAIT, B.F.Calls); // no second request
            // A QR code that differs from the card's, passed with a null card, ends in the sorry
            // message.
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode + "0", null);
            B.Msg(MessageLogicType.SorryFunctionUnvailable);
        }

        [Fact]
        public void PaymentLinkCardReportsTheTapAndOpensWithAnEncryptedToken()
        {
            B.Fresh(sync: true);
            L.OnClickedCardOnMainScreen(31);
            string url = null;
            // The predicate stores the first OpenUrl call in url as a side effect, so when the
            // wait ends, url holds the link.
            B.Wait(() => (url = B.F.Calls.FirstOrDefault(c => c.StartsWith("OpenUrl:"))) != null, "OpenUrl");
            const string prefix = "OpenUrl:https://pay.example.org/order?id=31&token=";
            Assert.StartsWith(prefix, url);
            // The token after the prefix is URL-unescaped, taken as ASCII bytes and passed to
            // Crypto.Decrypt. The result must be 32 lowercase hex characters.
            Assert.Matches("^[0-9a-f]{32}$", Crypto.Decrypt(Encoding.ASCII.GetBytes(Uri.UnescapeDataString(url.Substring(prefix.Length)))));
            Assert.Equal(0, B.M.OpenUrlTriggerCardId); // sent with the sync that ran first
        }
    }
}
