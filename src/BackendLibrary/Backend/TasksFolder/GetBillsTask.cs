/*
 * Loads the bills for a card from the external integration server, stores them as the engine's
 * Billing and opens the bills list. Every unsuccessful outcome ends with the same
 * function-unavailable message: an empty reply, the ERROR marker, or a result with no categories
 * or no bills.
 */
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ExternalIntegration;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Not a necessary task, but it is marked IExternalRegistrationTask, so the base finally block
    /// does not hide the loading indicator and ExecuteTask does it.
    /// </summary>
    public class GetBillsTask : Task, IExternalRegistrationTask
    {
        private readonly int _id;
        public GetBillsTask(int id) : base("GetBillsTask")
        {
            _id = id;
        }

        public override void ExecuteTask()
        {
            string requestString = new GetBillsRequest(_id).GenerateRequestAndCatchExceptions();
            if (requestString == null)
            {
                throw new LpNoResponseException();
            }

            string responseString = EIServerRequester.SendPostRequest(requestString, "get-bills").Result;
            if (string.IsNullOrWhiteSpace(responseString))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable,
                    I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable,
                    I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }

            GetBillsResponse response = new GetBillsResponse(responseString);
            LpBackend.Instance.Frontend.HideLoadingIndicator();

            // The parsed data replaces Engine.Instance.Billing before the emptiness check, so even
            // an empty result overwrites earlier billing data.
            BackendLibrary.Backend.EngineFolder.Engine.Instance.Billing = new Billing
            {
                Header = response.Header,
                PaymentButtonName = response.PaymentButtonName,
                Bills = response.Bills,
                BillCategories = response.BillCategories
            };
            LpBackend.Instance.Frontend.HideLoadingIndicator();

            // Both lists must be non-empty. A reply with categories but no parsed bills, e.g.
            // after every bill failed to parse, counts as unavailable.
            if (response.BillCategories.Count == 0 || response.Bills.Count == 0)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable,
                    I18N.SORRY_FUNCTION_UNVAILABLE);
                return;
            }

            LpBackend.Instance.Frontend.ShowBillingsListScreen();
        }
    }
}
