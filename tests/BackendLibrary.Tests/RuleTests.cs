/*
 * Checks the rules the jobs rely on, one at a time. These are registration field checks, card type
 * and Luhn helpers, payment sum formatting, bill parsing and sorting, the routing of task failures
 * to user messages, the retry offered while loading, and the dispatcher's order and
 * de-duplication. Most tests call B.Fresh and then B.F.Clear before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using Xunit;

namespace BackendLibrary.Tests
{
    /// <summary>
    /// The rules the jobs rest on: input checks, payment helpers, bills, failure routing, the dispatcher.
    /// </summary>
    [Collection("backend")]
    public class RuleTests
    {
        /// <summary>
        /// Shorthand for the shared LpBackend singleton.
        /// </summary>
        private static LpBackend L => LpBackend.Instance;

        [Fact]
        public void RegistrationHandlersFlagEachBadFieldAndLetGoodInputThrough()
        {
            B.Fresh(1658);
            B.F.Clear();
            // Offline, so good input ends at the network check instead of sending.
            Engine.NetworkState = NetworkState.NoInternetConnection;
            // Each bad field gives one SetTextFieldError call, in this order: a phone starting
            // with +8 on the start screen; then, on the form screen, a phone one digit short, a
            // blank name and an empty surname; then SMS codes of three and five digits.
            L.OnClickedNextButtonOnExternalRegistrationStartScreen("+8 (916) 123-45-67");
            L.OnClickedNextButtonOnExternalRegistrationFormScreen("+7 (916) 123-45-6", " ", "");
            L.OnClickedNextButtonOnExternalSmsConfirmationScreen("+7 (916) 123-45-67", "123");
            L.OnClickedNextButtonOnExternalSmsConfirmationScreen("+7 (916) 123-45-67", "12345");
            Assert.Equal(new[] { "StartScreenPhone", "FormScreenPhone", "FormScreenName", "FormScreenSurname", "FormSmsCode", "FormSmsCode" }.Select(e => "SetTextFieldError:ExternalRegistration" + e + "Error"), B.F.Calls);
            // Exactly one message arises from the whole bad-input run.
            Assert.Equal(1, B.F.Messages.Count);

            B.F.Clear();
            // With every field valid, no field error is set, and each of the three handlers gives
            // its own InternetRequiredToContinue message, three in all.
            L.OnClickedNextButtonOnExternalRegistrationStartScreen("+7 (916) 123-45-67");
            L.OnClickedNextButtonOnExternalRegistrationFormScreen("+7 (916) 123-45-67", "Ivan", "Petrov");
            L.OnClickedNextButtonOnExternalSmsConfirmationScreen("+7 (916) 123-45-67", "1234");
            Assert.Empty(B.F.Calls);
            Assert.Equal(3, B.F.Messages.Count(m => m.Type == MessageLogicType.InternetRequiredToContinue));
        }

        [Theory]
        [InlineData("4111 **** **** 1111", LpBackendUtils.CardType.Visa)]
        [InlineData("6761 **** **** 0001", LpBackendUtils.CardType.Maestro)]
        [InlineData("3530 **** **** 0000", LpBackendUtils.CardType.Unknown)]
        public void CardTypeComesFromTheMaskPrefix(string mask, LpBackendUtils.CardType type)
        {
            // The type comes from the mask's leading digits: 4111 gives Visa, 6761 gives Maestro,
            // and 3530 is not recognised.
            Assert.Equal(type, LpBackendUtils.GetCardType(mask));
        }

        [Fact]
        public void LuhnAcceptsOnlyDigitStringsWithTheRightCheckDigit()
        {
            // Worked Luhn: from the right, 79927398713 keeps 3, 7, 9, 7, 9, 7 and doubles 1, 8, 3,
            // 2, 9. The doubled digits become 2, 16→7, 6, 4 and 18→9. The total is 70, which is
            // divisible by 10, so the check passes. With a final 0 the total is 67 and the check
            // fails. A hyphen or an empty string also fails.
            Assert.True(LpBackendUtils.LuhnCheck("79927398713"));
            Assert.False(LpBackendUtils.LuhnCheck("79927398710"));
            Assert.False(LpBackendUtils.LuhnCheck("7992-7398713"));
            Assert.False(LpBackendUtils.LuhnCheck(""));
        }

        [Fact]
        public void PayFromNewCardRefusesABadNumberAndForABillOnlyKeepsTheAmount()
        {
            B.Fresh();
            B.F.Clear();
            // The payment model is set to PublicUtilities, which is the bill case named in the
            // test.
            Engine.Instance.PaymentProcessingModel = new PaymentProcessingModel(PaymentIntentTask.PaymentProcessType.PublicUtilities);
            // The number ending in 2 fails the Luhn check while the one ending in 1111 passes. The
            // expected message for it is the CREDIT_CARD_INCORRECT_DATE text.
            L.OnClickedPayFromNewCardButton("4111 1111 1111 1112", "12/30", "123", false, 10);
            var message = Assert.Single(B.F.Messages);
            Assert.Equal((MessageLogicType.PaymentIntentStatusError, I18N.CREDIT_CARD_INCORRECT_DATE), (message.Type, message.Text));

            // For the bill, a valid card only stores the amount: 1034.5 becomes decimal 1034.5.
            // The only frontend call is the loading indicator.
            L.OnClickedPayFromNewCardButton("4111 1111 1111 1111", "12/30", "123", false, 1034.5);
            Assert.Equal(1034.5m, L.PaymentProcessingModel.Amount);
            Assert.Equal(new[] { "ShowLoadingIndicator:" + I18N.PLEASE_WAIT }, B.F.Calls);
        }

        [Fact]
        public void PaymentSumsFormatInGroupsAndDigitsReadAsCents()
        {
            // Whole numbers are grouped in threes with spaces, and two decimals are always shown:
            // 1234567.8 gives "1 234 567.80". Digit strings are read as cents: "5" gives 0.05 and
            // "12345" gives 123.45.
            Assert.Equal("1 234 567.80", L.FormatInputSumForPayment(1234567.8));
            Assert.Equal("0.50", L.FormatInputSumForPayment(0.5));
            Assert.Equal(0.05, L.GetSumFromDigitsString("5"));
            Assert.Equal(123.45, L.GetSumFromDigitsString("12345"));
        }

        [Fact]
        public void BillsParseSkippingBrokenEntriesAndSortByPriority()
        {
            // Builds one bill element. Its priority also sets its number (N<priority>) and its
            // padded name. The total is inserted as given. The two detalization parts are listed
            // in reverse priority order.
            Func<string, int, string, string> bill = (category, priority, total) =>
                "<bill category-id='" + category + "' priority='" + priority + "'><bill-number value='N" + priority + "'>Account</bill-number>" +
                "<name> Flat " + priority + " </name><balance-previous-period value='1.50'/><balance-current-period value='0'/>" + total +
                "<current-bill value='2'/><detalization><bill-part priority='2' value='0.5'>Water</bill-part>" +
                "<bill-part priority='1' value='1.5'>Heat</bill-part></detalization></bill>";
            const string total3 = "<total visible-price='3.00' payment-price='3.00' editable='true'/>";
            // Four bills are given: category 1 with priority 1, then category 2 with priorities 2,
            // 1 and 3. The last has no total element. Category x has a non-numeric id.
            var response = new GetBillsResponse("<response type='get-bills'><header>Bills</header><categories>" +
                "<category id='1' priority='2'><name>Phone</name></category><category id='2' priority='1'><name>Flat</name></category>" +
                "<category id='x' priority='3'/></categories><bills>" + bill("1", 1, total3) + bill("2", 2, total3) + bill("2", 1, total3) +
                bill("2", 3, "") + "</bills></response>");

            // Only three bills parse, so the bill without a total is skipped. Ids run 0, 1, 2 in
            // document order.
            Assert.Equal(new[] { 0, 1, 2 }, response.Bills.Select(b => b.Id));
            Bill first = response.Bills[0];
            // The name is trimmed, 1.50 reads as 1.5, the total's payment price 3.00 reads as 3.0,
            // and editable='true' reads as true.
            Assert.Equal(("Flat 1", "N1", 1.5, 3.0, true), (first.Name, first.BillNumber, first.BalancePreviousPeriodValue, first.TotalPaymentPrice, first.Editable));
            // Detalization parts are sorted by their priority: Heat (1) comes before Water (2).
            Assert.Equal(new[] { "Heat", "Water" }, first.Detalization.Select(p => p.Name));

            var billing = new Billing { Bills = response.Bills, BillCategories = response.BillCategories };
            // Categories sort by priority, so Flat (1) comes before Phone (2). Within Flat, bill 2
            // (priority 1) comes before bill 1 (priority 2). Category x does not appear.
            Assert.Equal(new[] { "Flat:2,1", "Phone:0" },
                billing.GetSortedBills().Select(c => c.Text + ":" + string.Join(",", c.Cards.Select(b => b.Id))));
        }

        [Theory]
        [InlineData(0, null)]
        [InlineData(1, nameof(I18N.INET_REQUIRED_TO_CONTINUE))]
        [InlineData(2, nameof(I18N.NECESSARY_TASK_FAILED))]
        [InlineData(3, null)]
        [InlineData(4, nameof(I18N.SERVICE_UNAVAILABLE))]
        [InlineData(5, nameof(I18N.SERVICE_UNAVAILABLE))]
        public void ATaskFailureReachesTheUserAsTheMatchingMessage(int kind, string text)
        {
            B.Fresh();
            B.F.Clear();
            // kind indexes this array. The expected text is looked up by name on I18N through
            // reflection, and null means no message at all.
            Exception[] failures =
            {
                new LpNoResponseException(), // while the network state is unknown: not shown
                new LpNoInternetException(""),
                new Exception(), // of a necessary task
                new Exception(), // of an optional task: only logged
                new AggregateException(new LpServiceUnavaliableException("")),
                new LpUnexpectedResponseException(new ErrorResponse("<response type='error'/>")) // without a text of its own
            };
            if (kind == 0)
                Engine.NetworkState = NetworkState.Unknown;
            // kind != 3 goes to the Probe as its second argument, so only kind 3 runs as the
            // optional task the array's comments describe.
            B.Run(new Probe(() => throw failures[kind], kind != 3));
            Assert.Equal(text == null ? new string[0] : new[] { (string)typeof(I18N).GetProperty(text).GetValue(null) },
                B.F.Messages.Select(m => m.Text));
        }

        [Fact]
        public void WhileLoadingAFailureEmptiesTheQueueAndOffersOneRetryThatRestartsLoading()
        {
            B.Fresh();
            B.F.Clear();
            // The engine's _state is set to Loading and FailEventsHandler's _retryMessageShown to
            // false, so the retry message is available in this test.
            B.Set(typeof(Engine), "_state", EngineState.Loading);
            B.Set(typeof(FailEventsHandler), "_retryMessageShown", false);
            var gate = new ManualResetEventSlim();
            var queued = new Probe(null);
            // queued waits behind a probe blocked on gate. It has still not run after the two
            // failed loads and the release of gate, so the queue was emptied.
            Engine.ScheduleTaskImmediately(new Probe(() => gate.Wait()));
            Engine.ScheduleTaskImmediately(queued);
            B.Cfg.ServerUrl = B.Dead;
            // Two load failures still give a single message: SERVICE_UNAVAILABLE with RETRY as its
            // OK text.
            B.Run(new GetPartnerInfoTask(true));
            B.Run(new GetPartnerInfoTask(true));
            gate.Set();
            B.Idle(false);
            Assert.False(queued.Done.IsSet);
            var message = Assert.Single(B.F.Messages);
            Assert.Equal((I18N.SERVICE_UNAVAILABLE, I18N.RETRY), (message.Text, message.OkText));

            // With the server live again, Retry restarts loading from progress 0.
            B.Cfg.ServerUrl = B.Live;
            message.OkButtonClicked();
            B.WaitCall("SetLoadingScreenProgressBarValue:0");
        }

        [Fact]
        public void DispatcherRunsTasksInOrderAndDropsOneEqualToATaskStillQueued()
        {
            B.Fresh();
            var order = new List<string>();
            var gate = new ManualResetEventSlim();
            Engine.ScheduleTaskImmediately(new Probe(() => gate.Wait()));
            // The gate holds the dispatcher while a, b, a and c are queued. The second a equals
            // the still-queued first one and is dropped, leaving a, b, c. Each lambda captures its
            // own name because a C# foreach variable is fresh for each iteration.
            foreach (string name in new[] { "a", "b", "a", "c" })
                Engine.ScheduleTaskImmediately(new Probe(() => order.Add(name), name: name));
            gate.Set();
            B.Idle(false);
            Assert.Equal(new[] { "a", "b", "c" }, order);
        }
    }
}
