/*
 * Sends a payment intent built from the engine's PaymentProcessingModel and the card data given to
 * the constructor, then reports the result to the user. Send makes the request, checks the reply
 * and throws on any failure. ExecuteTask hides the loading indicator in a finally block, so a
 * throw skips both the analytics event and the result message.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.PaymentProcessing.PaymentIntent
{
    /// <summary>
    /// Pays the amount of the current PaymentProcessingModel with a bound card (boundCard) or with
    /// the entered card data.
    /// </summary>
    public class PaymentIntentTask : Task, IPaymentProcessingTask
    {
        /// <summary>
        /// Selects the payment flow; GetBoundBankCardsTask uses it to choose which card screen
        /// opens.
        /// </summary>
        public enum PaymentProcessType
        {
            BuyCertificate,
            PublicUtilities
        }

        /// <summary>
        /// Passed to PaymentIntentRequest together with the raw card fields; this class does not
        /// choose between them.
        /// </summary>
        private readonly BankCard _boundCard;
        private readonly string _cvv;
        private readonly string _pan;
        private readonly int _expMonth;
        private readonly int _expYear;
        private readonly bool _needToRemember;

        public PaymentIntentTask(BankCard boundCard, string cvv, string pan, string cardHolder, int expMonth, int expYear, bool needToRemember)
            : base("PaymentIntentTask")
        {
            _boundCard = boundCard;
            _cvv = cvv;
            _pan = pan;
            _expMonth = expMonth;
            _expYear = expYear;
            _needToRemember = needToRemember;
        }

        public override void ExecuteTask()
        {
            PaymentIntentResponse response;
            try
            {
                response = Send();
            }
            finally
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
            }

            // Approval records a success event and shows an OK message whose callback returns to
            // the main screen. Any other status records the error type and shows the server's
            // message text.
            if (response.Approved)
            {
                LpBackend.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_SUCCESSFUL_PAYMENT();
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentIntentStatusSuccess, I18N.PAYMENT_SUCCESS,
                    () => LpBackend.Instance.Frontend.ShowMainScreen());
            }
            else
            {
                LpBackend.Instance.Analytics.GoogleAnalytics.PAYMENT_PROCESSING_ON_ERROR(response.ErrorType);
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentIntentStatusError, response.Message);
            }
        }

        private PaymentIntentResponse Send()
        {
            string post = new PaymentIntentRequest(Engine.Instance.PaymentProcessingModel, _boundCard, _cvv, _pan, _expMonth, _expYear,
                _needToRemember).GenerateRequestAndCatchExceptions();
            // An empty or whitespace body is rejected before anything is posted.
            if (string.IsNullOrWhiteSpace(post))
            {
                throw new LpEmptyRequestException();
            }
            Response response = ServerRequester.SendPostRequest(post, "payment-intent", ToString()).Result;
            if (response == null)
            {
                throw new LpNoResponseException();
            }
            // An ErrorResponse or any other type is rejected here, so callers only ever get a
            // PaymentIntentResponse.
            if (!(response is PaymentIntentResponse))
            {
                throw new LpUnexpectedResponseException(response);
            }
            return response as PaymentIntentResponse;
        }
    }
}
