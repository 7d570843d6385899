/*
 * Posts an unbind request for one saved card and checks the reply. Unlike the other payment tasks,
 * it hides no loading indicator and does not implement IPaymentProcessingTask.
 */
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.PaymentProcessing.UnbindBankCard
{
    /// <summary>
    /// Unbinds a card at the gateway; the caller has already dropped it from the list.
    /// </summary>
    public class UnbindBankCardTask : Task
    {
        private readonly BankCard _bankCard;

        /// <summary>
        /// The task name includes the card id, for example UnbindBankCardTask 42, so each card's
        /// task has its own name.
        /// </summary>
        public UnbindBankCardTask(BankCard bankCard) : base("UnbindBankCardTask " + bankCard.BankCardId)
        {
            _bankCard = bankCard;
        }

        public override void ExecuteTask()
        {
            string post = new UnbindBankCardRequest(_bankCard.BankCardId).GenerateRequestAndCatchExceptions();
            // An empty body, a null reply or a reply of another type each throw, so this task then
            // shows no message of its own.
            if (string.IsNullOrWhiteSpace(post))
            {
                throw new LpEmptyRequestException();
            }
            Response response = ServerRequester.SendPostRequest(post, "unbind-bank-card", ToString()).Result;
            if (response == null)
            {
                throw new LpNoResponseException();
            }
            if (!(response is UnbindBankCardResponse))
            {
                throw new LpUnexpectedResponseException(response);
            }
            // A false result only shows a sorry message; the card is not put back into any list
            // here.
            if (!(response as UnbindBankCardResponse).Result)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
            }
        }
    }
}
