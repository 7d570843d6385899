/*
 * Gets a payment token from the server, encrypts it and opens the given URL with the encrypted
 * token attached, in a full browser or not depending on the flag. The server call gets no retry
 * count. An empty request, a missing reply or a reply of the wrong type throws.
 */
using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GetBest2PayTokenTask : Task
	{
		private readonly string _url;
		private bool _openInFullBrowser;

		public GetBest2PayTokenTask(string url, bool openInFullBrowser, Action successContinuationAction = null, Action failContinuationAction = null) : base("GetBest2PayTokenTask", false, successContinuationAction, failContinuationAction)
		{
			_url = url;
			_openInFullBrowser = openInFullBrowser;
		}

		public override void ExecuteTask()
		{
			var request = new GetBest2PayTokenRequest();
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			Response response = ServerRequester.SendPostRequest(post, "get-best2pay-token", ToString()).Result;

			if (response == null)
			{
				throw new LpNoResponseException();
			}

			if (!(response is GetBest2PayTokenResponse))
			{
				throw new LpUnexpectedResponseException(response);
			}

			lock (Model.Lock)
			{
				ApplyResponseToModel(response as GetBest2PayTokenResponse);
			}
		}

		/// <summary>
		/// The token is appended with "&amp;", so _url is expected to already carry a query string.
		/// The URL is opened while ExecuteTask still holds Model.Lock.
		/// </summary>
		private void ApplyResponseToModel(GetBest2PayTokenResponse response)
		{
			String encryptedToken = Crypto.GetBest2PayEncryptedToken(response.Token);

			LpBackend.Instance.Frontend.OpenUrl(_url + "&token=" + encryptedToken, _openInFullBrowser);
		}
	}
}
