/*
 * Fetches the city and district lists from the server, stores them in the shared model, and then
 * either reapplies the user's saved city or asks the user to pick one. ExecuteTask builds the
 * request, sends it and checks the reply type. It then hands the reply to ApplyResponseToModel
 * while holding Model.Lock, so the model writes and the selection callbacks all run inside that
 * lock. An empty request, a missing reply or a reply of the wrong type throws to the caller of
 * ExecuteTask.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
	public class DownloadAvailableCitiesTask : Task
	{
		public DownloadAvailableCitiesTask(bool isNecessaryTask = true, Action successContinuationAction = null, Action failContinuationAction = null) : base("DownloadAvailableCitiesTask", isNecessaryTask, successContinuationAction, failContinuationAction)
		{

		}

		public override void ExecuteTask()
		{
			var request = new GetCitiesRequest();
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			// A necessary task gets 3 attempts and an optional one gets 1; the constructor makes
			// the task necessary by default.
			int retryCount = IsNecessaryTask ? 3 : 1;
			Response response = ServerRequester.SendPostRequest(post, "get-cities", ToString(), retryCount).Result;

			if (response == null)
			{
				throw new LpNoResponseException();
			}

			if (!(response is GetCitiesResponse))
			{
				throw new LpUnexpectedResponseException(response);
			}

			lock (Model.Lock)
			{
				ApplyResponseToModel(response as GetCitiesResponse);
			}
		}

		private void ApplyResponseToModel(GetCitiesResponse response)
		{
			Engine.Instance.Model.TextToAskCity = response.TextToAskCity;
			Engine.Instance.Model.Cities = response.Cities;

			Engine.Instance.Model.Districts = response.Districts;

			// With the newer multicity feature and no districts, there is nothing to choose from.
			// The rest of first-launch loading is scheduled directly and no selection prompt is
			// shown.
			if (Engine.Instance.Model.Districts.Count == 0 && !Engine.Instance.IsOldMulticityFeature)
			{
				LpLogger.LOG_E("Multicity enabled, but districts list is empty. Continue loading like multicity is turned off.");
				Engine.ScheduleFirstLaunchNecessaryTasks();
				return;
			}

			// A non-zero persisted id means a city was chosen earlier, so it is reapplied without
			// prompting.
			if (Engine.Instance.PersistenceFields.SelectedCityId != 0)
			{
				Engine.Instance.Model.SelectedCityId = Engine.Instance.PersistenceFields.SelectedCityId;
				LpBackend.Instance.OnSelectedOnSelectCityMessage(Engine.Instance.PersistenceFields.SelectedCityId);
			}
			else
			{
				// The old feature prompts with the flat city list plus a continue label, while the
				// newer one prompts with the districts.
				if (Engine.Instance.IsOldMulticityFeature)
				{
					ApplicationMessage.CreateOldSelectCityMessage(response.TextToAskCity, response.Cities, I18N.CONTINUE, "", LpBackend.Instance.Frontend.ExitApplication);
				}
				else
				{
					ApplicationMessage.CreateSelectCityMessage(response.TextToAskCity, response.Districts, "", LpBackend.Instance.Frontend.ExitApplication, true);
				}
			}
		}
	}
}
