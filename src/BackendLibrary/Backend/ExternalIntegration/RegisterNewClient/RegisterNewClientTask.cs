/*
 * Sends the user's phone, name and surname to the external integration server to register a new
 * client, and routes the UI on the answer. The request is posted synchronously through
 * EIServerRequester. An empty reply shows an internet-required message, and the ERROR marker shows
 * a first-launch failure message. A parsed reply either opens SMS authorization or shows a
 * tech-support message with the server's text.
 */
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ExternalIntegration.RegisterNewClient
{
    public class RegisterNewClientTask : Task, IExternalRegistrationTask
    {
        private readonly string _phone;
        private readonly string _name;
        private readonly string _surname;

        /// <summary>
        /// Created as a necessary task, so failures not handled here are escalated through
        /// Task.HandleException.
        /// </summary>
        public RegisterNewClientTask(string phone, string name, string surname) : base("RegisterNewClientTask", true)
        {
            _phone = phone;
            _name = name;
            _surname = surname;
        }

        public override void ExecuteTask()
        {
            string requestString = new RegisterNewClientRequest(_phone, _name, _surname).GenerateRequestAndCatchExceptions();
            if (requestString == null)
            {
                // The request could not be built; the base class reports this as a no-response
                // event unless NetworkState is Unknown.
                throw new LpNoResponseException();
            }

            string responseString =  EIServerRequester.SendPostRequest(requestString, "register-new-client").Result;
            // The base finally block leaves the loading indicator alone for
            // IExternalRegistrationTask, so each exit here hides it.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }

            RegisterNewClientResponse response = new RegisterNewClientResponse(responseString);
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            if (response.Accepted)
            {
                LpBackend.Instance.Frontend.ShowSmsAuthorizationScreen(_phone);
            }
            else
            {
                // The message is empty when the reply carried no message element.
                ApplicationMessage.CreateCallToTechsupportMessage(response.Message);
            }
        }
    }
}
