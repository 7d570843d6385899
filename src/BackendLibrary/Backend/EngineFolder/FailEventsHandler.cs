/*
 * Maps each kind of network, server or task failure to a message type and text, then routes it
 * through Fail, which acts on Engine._state. Several triggers share a text. No internet, a captive
 * portal and no networks all show the internet-required text. No response, an unreachable server,
 * an empty client id and an error status show service unavailable.
 */
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.EngineFolder
{
    /// <summary>
    /// While loading, a failure stops the queue and shows one message whose button restarts the
    /// loading chain; once running, it only shows an OK message.
    /// </summary>
    public static class FailEventsHandler
    {
        /// <summary>
        /// Set while a retry message is on screen during loading, so further failures in the same
        /// burst don't stack messages. It is cleared by that message's button.
        /// </summary>
        private static bool _retryMessageShown;

        public static void OnNoResponse()
        {
            Fail(MessageLogicType.ServiceUnavailable, I18N.SERVICE_UNAVAILABLE);
        }

        public static void OnNoInternet()
        {
            Fail(MessageLogicType.NoInternet, I18N.INET_REQUIRED_TO_CONTINUE);
        }

        public static void OnWiFiCaptivePortalDetected()
        {
            Fail(MessageLogicType.NoInternet, I18N.INET_REQUIRED_TO_CONTINUE);
        }

        public static void OnCantPingLpServerButHasInternet()
        {
            Fail(MessageLogicType.ServiceUnavailable, I18N.SERVICE_UNAVAILABLE);
        }

        public static void OnNoAvailableNetworks()
        {
            Fail(MessageLogicType.NoInternet, I18N.INET_REQUIRED_TO_CONTINUE);
        }

        public static void OnNecessaryTaskFailed(Task task, string details)
        {
            Fail(MessageLogicType.NecessaryTaskFailed, I18N.NECESSARY_TASK_FAILED);
        }

        public static void OnEmptyClientIdDetected()
        {
            Fail(MessageLogicType.ServiceUnavailable, I18N.SERVICE_UNAVAILABLE);
        }

        public static void OnErrorResponseStatus()
        {
            Fail(MessageLogicType.ServiceUnavailable, I18N.SERVICE_UNAVAILABLE);
        }

        public static void HandleErrorResponse(ErrorResponse response, Task task)
        {
            // The server's own message is shown, falling back to the service-unavailable text when
            // it is null, empty or whitespace.
            Fail(MessageLogicType.ErrorResponse, string.IsNullOrWhiteSpace(response.Message) ? I18N.SERVICE_UNAVAILABLE : response.Message);
        }

        private static void Fail(MessageLogicType type, string text)
        {
            if (Engine._state != EngineState.Loading)
            {
                ApplicationMessage.CreateOkMessage(type, text);
                return;
            }
            // Clearing drops the remaining loading tasks, so nothing after the failed step runs.
            // This happens even when a retry message is already showing.
            TaskDispatcher.Instance().CancelTasks();
            if (_retryMessageShown)
            {
                return;
            }
            _retryMessageShown = true;
            // The callback resets the flag before re-queueing the start chain, so a failure during
            // the retry can show a new message.
            ApplicationMessage.CreateOkMessage(type, text, () =>
            {
                _retryMessageShown = false;
                Engine.ScheduleStartNecessaryTasks();
            });
        }
    }
}
