/*
 * Base class for units of background work; subclasses implement ExecuteTask.
 * DoTaskAndCatchExceptions runs it with start, completion and failure logging, then runs the
 * success or fail continuation. It routes exceptions by type to FailEventsHandler and finally
 * hides the loading indicator, unless the task is of a kind that manages the indicator itself. Two
 * tasks of the same runtime type with equal names compare equal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.EngineFolder.Tasks;
using BackendLibrary.Backend.ExternalIntegration;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public abstract class Task
    {
        /// <summary>
        /// Necessary tasks escalate unclassified failures, empty requests and unexpected non-error
        /// responses through FailEventsHandler.OnNecessaryTaskFailed; optional tasks only log a
        /// warning for unclassified failures.
        /// </summary>
        private readonly bool _isNecessaryTask;
        private readonly string _taskName;
        private Action _successContinuationAction;
        private Action _failContinuationAction;

        protected Task(string taskName, bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null)
        {
            _isNecessaryTask = isNecessaryTask;
            _taskName = taskName;
            _successContinuationAction = successContinuationAction;
            _failContinuationAction = failContinuationAction;
        }

        public abstract void ExecuteTask();

        /// <summary>
        /// Marked async but contains no await, so the whole body runs on the caller's thread before
        /// the returned task completes. Every path returns true, so the result says nothing about
        /// success.
        /// </summary>
        public async Task<bool> DoTaskAndCatchExceptions()
        {
            long start = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
            try
            {
                if (ShouldLogTask(this))
                {
                    LpLogger.TaskWasStarted(_taskName, start);
                }
                ExecuteTask();

                long end = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
                if (ShouldLogTask(this))
                {
                    LpLogger.TaskWasCompleted(_taskName, end, end - start);
                }

                // This runs inside the try, so an exception from the success action is handled
                // like a task failure and the fail action runs as well.
                if (_successContinuationAction != null)
                {
                    _successContinuationAction();
                }
            }
            catch (ThreadAbortException)
            {
                // An aborted thread ends silently, with no failure log and no fail action; the
                // finally block still runs.
                return true;
            }
            catch (Exception exception)
            {
                try
                {
                    // Once the dispatcher is stopped or the engine has no state, failures are
                    // dropped without logging or continuation.
                    if (TaskDispatcher.Instance().CurrentState == TaskDispatcher.State.Stopped ||
                        Engine._state == EngineState.None)
                    {
                        return true;
                    }

                    long end = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
                    LpLogger.TaskWasFailed(_taskName, end, end - start);

                    // The fail action runs before the exception is classified.
                    if (_failContinuationAction != null)
                    {
                        _failContinuationAction();
                    }

                    // Only one level is unwrapped. A fault surfaced through Task.Result, as in the
                    // tasks calling EIServerRequester, arrives as an AggregateException, and each
                    // inner exception is handled separately. A nested AggregateException falls
                    // into the generic branch.
                    if (exception is AggregateException)
                    {
                        foreach (Exception innerException in (exception as AggregateException).InnerExceptions)
                        {
                            HandleException(innerException);
                        }
                    }
                    else
                    {
                        HandleException(exception);
                    }
                }
                catch (Exception e)
                {
                    // Failures inside the handling are only logged, so nothing escapes
                    // DoTaskAndCatchExceptions from here.
                    LpLogger.LOG_E("Exception in task failed catch block", e, _taskName);
                }
            }
            finally
            {
                // These kinds of task are left to hide the indicator themselves, as the external
                // registration tasks do on each exit.
                if (!(this is IPaymentProcessingTask) && !(this is IExternalRegistrationTask) &&
                    !IsNecessaryTask && !(this is SendLogsTask) && !(this is SendLowLevelLogsTask) &&
                    !(this is AbstractLoadImageTask))
                {
                    LpBackend.Instance.Frontend.HideLoadingIndicator();
                }
            }
            return true;
        }

        /// <summary>
        /// Types are checked in order and the first match wins, so a type deriving from an earlier
        /// one takes the earlier branch.
        /// </summary>
        private void HandleException(Exception exception)
        {
            if (exception is Exceptions.LpNoResponseException)
            {
                LpLogger.LOG_W("LpNoResponseException: " + exception.Message, null, _taskName);

                // With NetworkState Unknown the no-response event is suppressed; EIServerRequester
                // sets NormalConnection after any non-empty reply.
                if (Engine.NetworkState != NetworkState.Unknown)
                {
                    FailEventsHandler.OnNoResponse();
                }
            }
            else if (exception is Exceptions.LpNoInternetException)
            {
                LpLogger.LOG_W("LpNoInternetException: " + exception.Message, null, _taskName);
                FailEventsHandler.OnNoInternet();
            }
            else if (exception is Exceptions.LpWiFiCaptivePortalException)
            {
                LpLogger.LOG_W("LpWiFiCaptivePortalException: " + exception, null, _taskName);
                FailEventsHandler.OnWiFiCaptivePortalDetected();
            }
            else if (exception is Exceptions.LpServiceUnavaliableException)
            {
                LpLogger.LOG_E("LpServiceUnavaliableException: " + exception, null, _taskName);
                FailEventsHandler.OnCantPingLpServerButHasInternet();
            }
            else if (exception is Exceptions.LpNetworkTurnedOffException)
            {
                LpLogger.LOG_W("LpNetworkTurnedOffException: " + exception.Message, null, _taskName);
                FailEventsHandler.OnNoAvailableNetworks();
            }
            else if (exception is Exceptions.LpEmptyRequestException)
            {
                LpLogger.LOG_E("LpEmptyRequestException: " + exception.Message, exception, _taskName);
                if (_isNecessaryTask)
                {
                    FailEventsHandler.OnNecessaryTaskFailed(this, null);
                }
            }
            else if (exception is Exceptions.LpEmptyClientIdException)
            {
                LpLogger.LOG_E("Empty client id detected", exception, _taskName);
                FailEventsHandler.OnEmptyClientIdDetected();
            }
            else if (exception is Exceptions.LpErrorResponseStatusException)
            {
                LpLogger.LOG_E("Error server status in response", exception, _taskName);
                FailEventsHandler.OnErrorResponseStatus();
            }
            else if (exception is Exceptions.LpUnexpectedResponseException)
            {
                Exceptions.LpUnexpectedResponseException unexpectedResponseException = exception as Exceptions.LpUnexpectedResponseException;
                if (unexpectedResponseException.Response is Network.Responses.ErrorResponse)
                {
                    // In debug builds the error type and task name are shown to the user, except
                    // for SendLogsTask; the error response is handled either way.
                    if (LpBackend.Instance.PlatformConfiguration.IsDebugConfiguration&&!(this is SendLogsTask))
                    {
                        Utils.Messages.ApplicationMessage.CreateOkMessage(
                            Utils.Messages.MessageLogicType.Debug,
                             ((unexpectedResponseException.Response as Network.Responses.ErrorResponse)).ErrorType + "\n" + _taskName);
                    }
                    FailEventsHandler.HandleErrorResponse(unexpectedResponseException.Response as Network.Responses.ErrorResponse, this);
                }
                else
                {
                    LpLogger.LOG_E("Unexpected response", unexpectedResponseException, _taskName);
                    if (_isNecessaryTask)
                    {
                        FailEventsHandler.OnNecessaryTaskFailed(this, unexpectedResponseException.ToString());
                    }
                }
            }
            else
            {
                if (_isNecessaryTask)
                {
                    LpLogger.LOG_E("Necessary task failed", exception, _taskName);
                    FailEventsHandler.OnNecessaryTaskFailed(this, null);
                }
                else
                {
                    LpLogger.LOG_W("Optional task failed", exception, _taskName);
                }

            }
        }

        public Action SuccessContinuationAction { get { return _successContinuationAction; } set { _successContinuationAction = value; } }

        public Action FailContinuationAction { get { return _failContinuationAction; } set { _failContinuationAction = value; } }

        /// <summary>
        /// Excluded types skip the start and completion logs but still get TaskWasFailed on
        /// failure.
        /// </summary>
        private static bool ShouldLogTask(Task task)
        {
            return !(task is UpdatePreviewImageTask
                     || task is SendLogsTask
                     || task is SendBlackBoxTask
                     || task is RefreshMainScreenTask
                     || task is SleepTask
                     || task is LoadImagesFromCacheTask
                     || task is SaveModelToCacheTask);
        }

        public bool IsNecessaryTask
        {
            get { return _isNecessaryTask; }
        }

        public override string ToString()
        {
            return _taskName;
        }

        /// <summary>
        /// Assumes other is non-null; the public Equals checks null and the exact runtime type
        /// first.
        /// </summary>
        protected bool Equals(Task other)
        {
            return string.Equals(_taskName, other._taskName);
        }

        /// <summary>
        /// Two GetBillsTask objects for different card ids are equal, because both carry the name
        /// GetBillsTask.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Task)obj);
        }

        /// <summary>
        /// Hashes the name alone, matching Equals; a null name hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (_taskName != null ? _taskName.GetHashCode() : 0);
        }
    }
}
