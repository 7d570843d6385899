/*
 * Submits a filled-in form card to the server's "submit-form" endpoint and shows the server's
 * result text to the user. An empty generated request, a missing response or a response of the
 * wrong type each throws, so the task reports failure before the model is touched. A valid
 * response is applied while holding Model.Lock, followed by an immediate model save.
 */
using System;

using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SendFormCardAnswersTask : Task
    {
        private readonly FormCard _formCard;

        public SendFormCardAnswersTask(FormCard formCard, Action successContinuationAction = null, Action failContinuationAction = null) 
            : base("SendFormCardAnswersTask", false, successContinuationAction, failContinuationAction)
        {
            _formCard = formCard;
        }

        public override void ExecuteTask()
        {
            var request = new SubmitFormRequest(_formCard);
            string post = request.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(post))
            {
                throw new Exceptions.LpEmptyRequestException();
            }

            Response response = ServerRequester.SendPostRequest(post, "submit-form", ToString()).Result;
            if (response == null)
            {
                throw new Exceptions.LpNoResponseException();
            }
            if (!(response is SubmitFormResponse))
            {
                throw new Exceptions.LpUnexpectedResponseException(response);
            }
            // The response is applied and the save scheduled inside Model.Lock, the same lock
            // SyncGiftCertificatesTask holds while it changes the model.
            lock (Model.Lock)
            {
                ApplyResponseToModel((response as SubmitFormResponse));
                Engine.ScheduleSaveModelImmediately();
            }
        }

        private void ApplyResponseToModel(SubmitFormResponse response)
        {
            // On success the OK button returns the user to the main screen and an uber sync is
            // scheduled. On failure the message only shows the server's text and nothing else
            // changes.
            if (response.Success) {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, 
                    response.ResultText, () => LpBackend.Instance.Frontend.ShowMainScreen());
                Engine.ScheduleUberSync();
            } else {
                ApplicationMessage.CreateOkMessage(MessageLogicType.SubmitFormResult, response.ResultText, null);
            }

        }
    }
}
