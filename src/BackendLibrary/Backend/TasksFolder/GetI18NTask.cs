/*
 * Downloads the server's text translations, caches them under their version, records that version
 * in the model and makes them the active text source. A model save is then scheduled inside the
 * lock. LoadI18NTask later reads the cached texts back using the version stored here.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.CacheFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GetI18NTask : Task
	{
		public GetI18NTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null) : base("GetI18NTask", isNecessaryTask, successContinuationAction, failContinuationAction)
		{
		}

		public override void ExecuteTask()
		{
			var request = new GetI18NRequest();
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			// A necessary task gets 3 attempts and an optional one, the default here, gets 1.
			int retryCount = IsNecessaryTask ? 3 : 1;
			Response response = ServerRequester.SendPostRequest(post, "get-i18n", ToString(), retryCount).Result;

			if (response == null)
			{
				throw new LpNoResponseException();
			}

			if (!(response is GetI18NResponse))
			{
				throw new LpUnexpectedResponseException(response);
			}

			lock (Model.Lock)
			{
				ApplyResponseToModel(response as GetI18NResponse);
				Engine.ScheduleSaveModelImmediately();
			}
		}

		private void ApplyResponseToModel(GetI18NResponse response)
		{
			var texts = response.ServerTexts;
			// Caching comes first. If SaveTexts throws, the model's version stays unchanged and
			// the previous text source stays active.
			TextsCache.SaveTexts(texts);
			Engine.Instance.Model.TextsVersion = texts.Version;
            I18N.SetTextSource(texts);
		}
	}
}
