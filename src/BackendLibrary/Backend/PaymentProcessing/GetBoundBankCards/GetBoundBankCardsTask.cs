/*
 * Runs the bound-card fetch for a payment: it builds and posts the request, checks the reply,
 * stores the cards on the engine's PaymentProcessingModel and then picks the next screen. The
 * loading indicator is hidden in a finally block, so it goes away whether the fetch succeeds or
 * throws. On a throw, no screen is opened.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.TasksFolder;

namespace BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards
{
    /// <summary>
    /// Fills the bound cards of the current PaymentProcessingModel, then opens the payment screen
    /// for its type.
    /// </summary>
    public class GetBoundBankCardsTask : Task, IPaymentProcessingTask
    {
        /// <summary>
        /// The flow chosen by the caller; the screen choice reads this, not the model's own Type.
        /// </summary>
        private readonly PaymentIntentTask.PaymentProcessType _type;

        public GetBoundBankCardsTask(PaymentIntentTask.PaymentProcessType type) : base("GetBoundBankCardsTask")
        {
            _type = type;
        }

        public override void ExecuteTask()
        {
            PaymentProcessingModel model = Engine.Instance.PaymentProcessingModel;
            try
            {
                string post = new GetBoundBankCardsRequest().GenerateRequestAndCatchExceptions();
                if (string.IsNullOrWhiteSpace(post))
                {
                    throw new LpEmptyRequestException();
                }
                // .Result blocks this task until the post completes.
                Response response = ServerRequester.SendPostRequest(post, "get-bound-bank-cards", ToString()).Result;
                if (response == null)
                {
                    throw new LpNoResponseException();
                }
                if (!(response is GetBoundBankCardsResponse))
                {
                    throw new LpUnexpectedResponseException(response);
                }
                model.BankCards = (response as GetBoundBankCardsResponse).BankCards;
            }
            finally
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
            }

            // Public utilities payments always go to the cards payment screen, whatever cards were
            // returned. Other flows show the saved-card list when there is at least one card, and
            // card entry otherwise.
            if (_type == PaymentIntentTask.PaymentProcessType.PublicUtilities)
            {
                LpBackend.Instance.Frontend.ShowCardsPaymentScreen(model.Amount);
            }
            else if (model.BankCards.Count > 0)
            {
                LpBackend.Instance.Frontend.ShowBankCardListScreen();
            }
            else
            {
                LpBackend.Instance.Frontend.ShowBankCardInputScreen(model.Amount);
            }
        }
    }
}
