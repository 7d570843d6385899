using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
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
        private static LpBackend L => LpBackend.Instance;

        [Fact]
        public void FirstLaunchAsksLanguageAndCityThenLoadsAllAndARelaunchAsksNothing()
        {
            B.Idle();
            B.F.Clear();
            B.Cfg.PartnerId = 1632;
            B.Cfg.ServerUrl = B.Live;
            B.Cfg.StoragePath = B.Temp();
            LpBackend.Initialize(B.Cfg, B.F);
            var language = B.Msg(MessageLogicType.SelectLanguage);
            Assert.Equal("1 Русский, 2 English", string.Join(", ", language.Items.Select(i => i.Key + " " + i.Value)));
            language.ItemSelected(2);
            var city = B.Msg(MessageLogicType.SelectCity);
            Assert.Equal("11 Centre, 12 North, 21 Vakhitovsky", string.Join(", ", city.Items.Select(i => i.Key + " " + i.Value)));
            city.ItemSelected(11);
            B.WaitCall("ShowMainScreen");

            Assert.True(LpBackend.IsEngineRunning());
            Assert.Equal("0 10 20 30 40 60 80 100", string.Join(" ", B.F.Calls.Where(c => c.StartsWith("SetLoadingScreenProgressBarValue:")).Select(c => c.Split(':')[1])));
            Assert.True(Engine.Instance.PersistenceFields.UseIpAddress);
            Assert.Equal(1632, B.M.PartnerInfo.Id);
            Assert.Equal("Function unavailable", I18N.SORRY_FUNCTION_UNVAILABLE);
            Assert.NotNull(B.M.FindCard(20)); // a card of the chosen district's city
            Assert.Equal(2, B.M.Menu.Categories.Count);
            Assert.Equal(25, Assert.Single(B.F.Messages.OfType<ServerMessage>()).Points);

            string clientId = B.M.ClientId;
            B.Idle(false);
            B.F.Clear();
            I18N.SetTextSource(null);
            LpBackend.Initialize(B.Cfg, B.F);
            B.WaitCall("ShowMainScreen");
            Assert.Equal(clientId, B.M.ClientId);
            Assert.DoesNotContain(B.F.Messages, m => m.Type == MessageLogicType.SelectLanguage || m.Type == MessageLogicType.SelectCity);
            Assert.Equal("Function unavailable", I18N.SORRY_FUNCTION_UNVAILABLE);
        }

        [Fact]
        public void KnownPhoneSignsInWithItsSmsCodeThenSeesAndPaysItsBills()
        {
            B.Fresh(1658);
            Assert.Contains("ShowExternalRegistrationStartScreen", B.F.Calls);
            B.M.SelectedLanguageId = B.M.SelectedCityId = 0;
            Engine.Instance.PersistenceFields.SelectedLanguageId = 0;
            Engine.Instance.PersistenceFields.SelectedCityId = 0;
            const string phone = "+7 (916) 123-45-67";
            L.OnClickedNextButtonOnExternalRegistrationStartScreen(phone);
            B.WaitCall("ShowSmsAuthorizationScreen:" + phone);
            string code = B.Server.SmsCode("+79161234567");
            L.OnClickedNextButtonOnExternalSmsConfirmationScreen(phone, code == "0000" ? "1111" : "0000");
            Assert.Equal(I18N.WRONG_CODE, B.Msg(MessageLogicType.WrongSmsCode).Text);
            L.OnClickedNextButtonOnExternalSmsConfirmationScreen(phone, code);
            B.Msg(MessageLogicType.SelectLanguage); // loading starts over
            Assert.True(B.M.PartnerInfo.ExternalIntegration.ExternalRegistrationSettings.UserAuthorized);

            B.Idle();
            B.Run(new SyncTask());
            L.OnClickedCardOnMainScreen(40);
            B.WaitCall("ShowBillingsListScreen");
            Assert.Equal(new[] { "Utilities", "Flat 12", "Telephone", "Phone line" },
                L.GetBillingsListCards().Select(e => e is Bill ? ((Bill)e).Name : ((BillCategory)e).Text));
            Bill bill = L.GetBillById(0);
            Assert.Equal(1134.5, bill.TotalPaymentPrice);
            L.OnClickedPayButtonOnBillScreen(bill);
            B.WaitCall("ShowCardsPaymentScreen:1134.5");
        }

        [Fact]
        public void NewPhoneRegistersAndMayAskForTheSmsAgainOnlyTheAllowedTimes()
        {
            B.Fresh(1658);
            B.Run(new GetI18NTask());
            const string phone = "+7 (900) 000-00-01";
            L.OnClickedNextButtonOnExternalRegistrationStartScreen(phone);
            Assert.Contains(phone, B.Msg(MessageLogicType.PhoneNotFound).Text);
            L.OnClickedNextButtonOnExternalRegistrationStartScreen(phone, false);
            B.WaitCall("ShowExternalRegistrationFormScreen:" + phone);
            L.OnClickedNextButtonOnExternalRegistrationFormScreen(phone, "Anna", "Ivanova");
            B.WaitCall("ShowSmsAuthorizationScreen:+79000000001");

            for (int i = 1; i <= L.ExternalSmsValidationSettings.RetrySmsRequestMaxCount; i++)
            {
                L.OnClickedRequestSmsOnExternalSmsConfirmationScreen(phone);
                B.Wait(() => B.F.Calls.Count(c => c == "RestartSmsAuthorizationTimer") == i, "SMS " + i);
            }
            L.OnClickedRequestSmsOnExternalSmsConfirmationScreen(phone);
            Assert.Equal(L.ExternalSmsValidationSettings.SmsEnterCodeMaxRetriesReached, B.Msg(MessageLogicType.SorryFunctionUnvailable).Text);
        }

        [Fact]
        public void GiftCertificateIsPaidWithANewCardWhichIsRememberedThenUnbound()
        {
            B.Fresh();
            B.Run(new SyncGiftCertificatesTask());
            Assert.Equal(new[] { 1000m, 3000m }, B.M.GiftCertificateItems.Select(i => i.Price));
            L.OnClickedGiftCertificateItem(1);
            B.WaitCall("ShowBankCardInputScreen:1000.00");
            L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "12/30", "123", true, 1000);
            Assert.Equal("The bank declined the payment", B.Msg(MessageLogicType.PaymentIntentStatusError).Text);
            BankCard card;
            try
            {
                B.Gateway("approve");
                L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "12/30", "123", true, 1000);
                B.Msg(MessageLogicType.PaymentIntentStatusSuccess).OkButtonClicked();
                Assert.Contains("ShowMainScreen", B.F.Calls);

                L.OnClickedGiftCertificateItem(2);
                B.WaitCall("ShowBankCardListScreen");
                card = Assert.Single(L.PaymentProcessingModel.BankCards);
                Assert.Equal("4111 **** **** 1111", card.CardMask);
                B.F.Clear();
                L.OnSelectBankCardForPayment(card);
                Assert.Equal(I18N.PAYMENT_SUCCESS, B.Msg(MessageLogicType.PaymentIntentStatusSuccess).Text);
            }
            finally
            {
                B.Gateway("decline");
            }
            L.OnClickedDeleteBankCardButton(card);
            B.Idle(false);
            Assert.DoesNotContain(B.F.Messages, m => m.Type == MessageLogicType.SorryFunctionUnvailable); // unbound
            B.Run(new GetBoundBankCardsTask(PaymentIntentTask.PaymentProcessType.BuyCertificate));
            Assert.Contains("ShowBankCardInputScreen:3000.00", B.F.Calls);
        }

        [Fact]
        public void ShareWithFriendShowsTheInviteCode()
        {
            B.Fresh();
            B.Run(new GetI18NTask());
            L.OnClickedShareWithFriend();
            string text = B.Msg(MessageLogicType.PromoCode).Text;
            Assert.Matches("^[A-Z2-9]{6}$", B.M.InviteFriendPromoCode.Code);
            Assert.Contains(B.M.InviteFriendPromoCode.Code, text);
        }

        [Fact]
        public void FormCardIsRefusedWithoutTheRequiredAnswerAndAcceptedWithIt()
        {
            B.Fresh(sync: true);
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
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode, card);
            B.Wait(() => B.F.Calls.Any(c => c.StartsWith("ShowDigitalLoyaltyCardCode:")), "digital code");
            Assert.Matches("^[0-9]{6}$", card.DigitalCodeForCurrentQrCode);
            B.F.Clear();
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode, card);
            Assert.Equal("ShowDigitalLoyaltyCardCode:" + card.DigitalCodeForCurrentQrCode, B.F.Calls.Last());
            Assert.DoesNotContain("ShowLoadingIndicator:" + I18N.PLEASE_WAIT, B.F.Calls); // no second request
            L.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(card.QrCode + "0", null);
            B.Msg(MessageLogicType.SorryFunctionUnvailable);
        }

        [Fact]
        public void PaymentLinkCardReportsTheTapAndOpensWithAnEncryptedToken()
        {
            B.Fresh(sync: true);
            L.OnClickedCardOnMainScreen(31);
            string url = null;
            B.Wait(() => (url = B.F.Calls.FirstOrDefault(c => c.StartsWith("OpenUrl:"))) != null, "OpenUrl");
            const string prefix = "OpenUrl:https://pay.example.org/order?id=31&token=";
            Assert.StartsWith(prefix, url);
            Assert.Matches("^[0-9a-f]{32}$", Crypto.Decrypt(Encoding.ASCII.GetBytes(Uri.UnescapeDataString(url.Substring(prefix.Length)))));
            Assert.Equal(0, B.M.OpenUrlTriggerCardId); // sent with the sync that ran first
        }
    }
}
