using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    /// <summary>
    /// The task that must send all required information to the service to confirm client's phone by the SMS-code sent to it. 
    /// Client identify by 'Public id' attribute. When SMS-code and client's phone coincident, service will reply with 'Accepted=True', 
	/// else with 'Accepted=False' 
    /// </summary>
    public class SmsVerificationTask : TasksFolder.Task, IExternalRegistrationTask
    {
        /// <summary>
        /// Client private phone. You must remember the lifetime of this constant! 
        /// This is the last possibility to get you private number.
        /// </summary>
        private readonly string _phone;

        /// <summary>
        /// The SMS-code entered by client to verify his phone.
        /// </summary>
        private readonly string _smsCode;

        /// <summary>
        /// Representation of the address of the unique task instance of sending it to the "tasks log".
        /// </summary>
        public SmsVerificationTask(string phone, string smsCode) : base("SmsVerificationTask", true)
        {
            _phone = phone;
            _smsCode = smsCode;
        }

        /// <summary>
        /// Special method for any tasks. It is the entry point into your task. Since the task is 
        /// only a way to comply with the business logic of the application, he is wholly responsible 
        /// for the consistency of data in the engine and the good mood of the user.
        /// This task sends client's phone with SMS-code.
        /// </summary>
        public override void ExecuteTask()
        {
            //Create new request object and catching all exceptions for the normal execution of a task
            var request = new SmsVerificationRequest(_phone, _smsCode);
            // Generation errors are swallowed and come back as an empty string, which the next
            // check turns into LpEmptyRequestException.
            var strRequest = request.GenerateRequestAndCatchExceptions();
            // If the request's text is empty, that something went wrong -> task couldn't be sent correctly
            if (string.IsNullOrWhiteSpace(strRequest)) throw new LpEmptyRequestException();
            // Sending a request and obtaining a query string to a unique address
			var responseString = EIServerRequester.SendPostRequest(strRequest, "sms-verification").Result;
            // If the answer was received empty -> no Internet connection - user unable to continue
            if (string.IsNullOrWhiteSpace(responseString))
            {
                // Each early exit has to hide the loading indicator itself, or the screen stays
                // blocked.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // If the answer was received sent the miracle -> the service is not available - notify the user and 
            // restart the first launch
            if (responseString == EIServerRequester.ERROR)
            {
                // "ERROR" is a plain-text reply and must be caught before SmsVerificationResponse
                // tries to parse it as XML.
                LpBackend.Instance.Frontend.HideLoadingIndicator();
				ApplicationMessage.CreateFirstLaunchFailedUpMessage();
                return;
            }

			// Any other reply is parsed as XML; malformed XML or an unreadable accepted attribute
			// throws out of the task.
			var response = new SmsVerificationResponse(responseString);

			// On acceptance the indicator is deliberately left showing while the scheduled
			// follow-up work runs; only the rejection branch hides it.
			if (response.Accepted)
			{
				// SMS-code was accepted - the engine schedules the tasks needed after verification.
				Engine.ScheduleAfterSmsVerificationNecessaryTasks();
			}
			else
			{
				// A rejected code shows only the wrong-code message and schedules nothing, so the
				// user can enter the code again.
				LpBackend.Instance.Frontend.HideLoadingIndicator();
				ApplicationMessage.CreateOkMessage(MessageLogicType.WrongSmsCode, I18N.WRONG_CODE);
			}
        }
    }
}
