/*
 * Asks the external integration server whether a client with the given phone exists, then moves
 * the UI to the next step of external registration. ExecuteTask builds the request and posts it
 * synchronously through EIServerRequester. An empty reply shows an internet-required message, and
 * the ERROR marker shows a first-launch failure message. A parsed reply opens SMS authorization, a
 * not-found message or the registration form.
 */
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    public class CheckClientExistenceTask : Task, IExternalRegistrationTask
    {
        private readonly string _phone;
        private readonly string _phoneToShow;
        private readonly bool _checkboxIsChecked;

        /// <summary>
        /// _phone is what goes to the server, while _phoneToShow is only passed to screens and
        /// messages. The base is created as a necessary task, so failures not handled here are
        /// escalated by Task.HandleException.
        /// </summary>
        public CheckClientExistenceTask(string phone, string phoneToShow, bool checkboxIsChecked = true) :
            base("CheckClientExistenceTask", true)
        {
            _phone = phone;
            _phoneToShow = phoneToShow;
            _checkboxIsChecked = checkboxIsChecked;
        }

        public override void ExecuteTask()
        {
            string requestString = new CheckClientExistenceRequest(_phone).GenerateRequestAndCatchExceptions();
            if (requestString == null)
            {
                // Thrown when the request could not be built; Task.HandleException turns it into a
                // no-response event unless NetworkState is Unknown.
                throw new LpNoResponseException();
            }

            string responseString = EIServerRequester.SendPostRequest(requestString, "check-client-existence").Result;

            // Task's finally block skips hiding the indicator for IExternalRegistrationTask, so
            // every return path here hides it itself.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue,
                    I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }

            CheckClientExistenceResponse response = new CheckClientExistenceResponse(responseString);
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            if (response.Found)
            {
                LpBackend.Instance.Frontend.ShowSmsAuthorizationScreen(_phoneToShow);
            }
            else
            {
                // When the phone is not found and the checkbox is set, the user only gets a
                // message; when it is unset, the user goes straight to the registration form.
                if (_checkboxIsChecked)
                {
                    ApplicationMessage.CreateExternalRegistrationPhoneNotFoundMessage(_phoneToShow);
                }
                else
                {
                    LpBackend.Instance.Frontend.ShowExternalRegistrationFormScreen(_phoneToShow);
                }
            }
        }
    }
}
