/*
 * Fetches the available languages from the server, stores them in the shared model, and either
 * reapplies the saved language or asks the user to choose one. The task is always created as
 * necessary, so it gets 3 attempts. Each failed step throws to the caller. The model is updated
 * under Model.Lock, and the model save is scheduled after the lock is released.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
	public class DownloadAvailableLanguagesTask : Task
	{
		public DownloadAvailableLanguagesTask(Action successContinuationAction = null, Action failContinuationAction = null) : base("DownloadAvailableLanguagesTask", true, successContinuationAction, failContinuationAction)
		{

		}

		public override void ExecuteTask()
		{
			var request = new GetLanguagesRequest();
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			int retryCount = IsNecessaryTask ? 3 : 1;
			Response response = ServerRequester.SendPostRequest(post, "get-languages", ToString(), retryCount).Result;

			if (response == null)
			{
				throw new LpNoResponseException();
			}

			if (!(response is GetLanguagesResponse))
			{
				throw new LpUnexpectedResponseException(response);
			}

			lock (Model.Lock)
			{
				ApplyResponseToModel(response as GetLanguagesResponse);
			}

			Engine.ScheduleSaveModelImmediately();
		}

		private void ApplyResponseToModel(GetLanguagesResponse response)
		{
			Engine.Instance.Model.Languages = response.Languages;
			Engine.Instance.Model.TextToAskLanguage = response.TextToAskLanguage;

			// Zero means no language has been saved yet. In that case the user gets a selection
			// message with a continue label, and the frontend's ExitApplication is passed as a
			// callback.
			if (Engine.Instance.PersistenceFields.SelectedLanguageId != 0)
			{
				Engine.Instance.Model.SelectedLanguageId = Engine.Instance.PersistenceFields.SelectedLanguageId;
				LpBackend.Instance.OnSelectedOnSelectLanguageMessage(Engine.Instance.PersistenceFields.SelectedLanguageId);
			}
			else
			{
				ApplicationMessage.CreateSelectLanguageMessage(response.TextToAskLanguage, response.Languages, I18N.CONTINUE, "", LpBackend.Instance.Frontend.ExitApplication);
			}
		}
	}
}
