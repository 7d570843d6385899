using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;


namespace BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest
{
    /// <summary>
    /// The task that must send all required information to the service to match card-scan and phone.
    /// </summary>
    public class SmsCodeRequestTask : TasksFolder.Task, IExternalRegistrationTask
    {
        /// <summary>
        /// Client private phone. You must remember the lifetime of this constant! 
        /// This is the last possibility to get you private number.
        /// </summary>
        private readonly string _phone;

        /// <summary>
        /// Representation of the address of the unique task instance of sending it to the "tasks log".
        /// </summary>
        /// <param name="phone"></param>
        public SmsCodeRequestTask(string phone) : base("SmsCodeRequestTask", true)
        {
            _phone = phone;
        }

        /// <summary>
        /// Special method for any tasks. It is the entry point into your task. Since the task is 
        /// only a way to comply with the business logic of the application, he is wholly responsible 
        /// for the consistency of data in the engine and the good mood of the user.
        /// This task stands in the center of events on "registration start sms timeout".
        /// It sends the client's phone to the service that sends an SMS-code to it.
        /// </summary>
        public override void ExecuteTask()
        {
            //Create new request object and catching all exceptions for the normal execution of a task
            var request = new SmsCodeRequestRequest(_phone);
            // GenerateRequestAndCatchExceptions swallows generation errors, so a failed build
            // shows up here only as an empty string, which the next check turns into
            // LpEmptyRequestException.
            var strRequest = request.GenerateRequestAndCatchExceptions();
            // If the request's text is empty, that something went wrong -> task couldn't be sent correctly
            if (string.IsNullOrWhiteSpace(strRequest)) throw new LpEmptyRequestException();
            // Sending a request and obtaining a query string to a unique address
			var responseString = EIServerRequester.SendPostRequest(strRequest, "sms-code-request").Result;
            // If the answer was received empty -> no Internet connection - user unable to continue
            if (string.IsNullOrWhiteSpace(responseString))
            {
                // Every early exit hides the loading indicator itself; returning without this call
                // would leave the spinner on screen with no way forward.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                // An empty or whitespace-only body is treated as no connection; the task returns
                // normally instead of throwing, so the user is only asked to get online.
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // If the answer was received sent the miracle -> the service is not available - notify the user and 
            // restart the first launch
            if (responseString == EIServerRequester.ERROR)
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                // The literal "ERROR" must be checked before parsing, because it is not XML and
                // SmsCodeRequestResponse would fail on it.
                ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }

            var response = new SmsCodeRequestResponse(responseString);
            // The indicator is hidden on both the success and the failure branch, so it is done
            // once here after parsing.
            LpBackend.Instance.Frontend.HideLoadingIndicator();
            // On success the SMS authorization timer is restarted
            if (response.Result)
            {
                // The timer restarts only when the service reports success; on failure the
                // previous countdown is left as it was.
                LpBackend.Instance.Frontend.RestartSmsAuthorizationTimer();
            } 
            // Something went wrong - display the service's message
			else
            {
                // The service's own message is shown as it is, and it may be empty.
                ApplicationMessage.CreateCallToTechsupportMessage(response.Message);
            }
        }
    }
}
