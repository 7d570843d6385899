/*
 * Fetches partner information, stores it in the shared model and schedules a model save. If the
 * partner requires an external registration that the user has not authorized, the queued tasks are
 * cancelled and the external registration start screen is shown. A necessary task makes 3 attempts
 * and an optional one makes 1. An empty request, a missing reply or a reply of the wrong type
 * throws.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GetPartnerInfoTask : Task
	{
		public GetPartnerInfoTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null) : base(nameof(GetPartnerInfoTask), isNecessaryTask, successContinuationAction, failContinuationAction)
		{
		}

		public override void ExecuteTask()
		{
			var request = new GetPartnerInfoRequest();
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			int retryCount = IsNecessaryTask ? 3 : 1;
			Response response = ServerRequester.SendPostRequest(post, "get-partner-info", ToString(), retryCount).Result;

			if (response == null)
			{
				throw new LpNoResponseException();
			}

			if (!(response is GetPartnerInfoResponse))
			{
				throw new LpUnexpectedResponseException(response);
			}

			lock (Model.Lock)
			{
				ApplyResponseToModel(response as GetPartnerInfoResponse);
				Engine.ScheduleSaveModelImmediately();
			}
		}

		private void ApplyResponseToModel(GetPartnerInfoResponse response)
		{
			Engine.Instance.Model.PartnerInfo = response.PartnerInfo;

			// if external registration required and not completed
			if (response.PartnerInfo.ExternalIntegration != null
				&& response.PartnerInfo.ExternalIntegration.ExternalRegistrationSettings != null
				&& !response.PartnerInfo.ExternalIntegration.ExternalRegistrationSettings.UserAuthorized)
			{

                // Cancelling the dispatcher's tasks halts the rest of the queued work. This runs
                // under Model.Lock, before ExecuteTask schedules the model save.
                TaskDispatcher.Instance().CancelTasks();
				LpBackend.Instance.Frontend.ShowExternalRegistrationStartScreen();
			}
		}
	}
}
