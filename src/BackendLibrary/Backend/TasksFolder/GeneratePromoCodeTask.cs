/*
 * Asks the server for an invite-a-friend promo code and stores it, with its expiration timestamp,
 * in the shared model. A model save is then scheduled while the lock is still held. An empty
 * request, a missing reply or a reply of the wrong type throws, and no retry count is passed to
 * SendPostRequest.
 */
using System;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GeneratePromoCodeTask : Task
	{
		public GeneratePromoCodeTask(Action successContinuationAction = null, Action failContinuationAction = null) : base(nameof(GeneratePromoCodeTask), false, successContinuationAction, failContinuationAction)
		{
			// The timer starts when the task is created, not when it runs, so the measured time
			// includes any wait before execution.
			LpTimeTracker.GetPromoCodeTaskTracker.Start();
		}

		public override void ExecuteTask()
		{
			try
			{
				var request = new GenerateInviteFriendPromoCodeRequest();
				string post = request.GenerateRequestAndCatchExceptions();

				if (string.IsNullOrWhiteSpace(post))
				{
					throw new LpEmptyRequestException();
				}

				Response response = ServerRequester.SendPostRequest(post, "generate-invite-friend-promo-code", ToString()).Result;

				if (response == null)
				{
					throw new LpNoResponseException();
				}

				if (!(response is GenerateInviteFriendPromoCodeResponse))
				{
					throw new LpUnexpectedResponseException(response);
				}

				lock (Model.Lock)
				{
					ApplyResponseToModel(response as GenerateInviteFriendPromoCodeResponse);

					Engine.ScheduleSaveModelImmediately();
				}
			}
			finally
			{
				// Stopping the timer in finally ends it on success and on any thrown failure
				// alike.
				LpTimeTracker.GetPromoCodeTaskTracker.Stop();
			}
		}

		private void ApplyResponseToModel(GenerateInviteFriendPromoCodeResponse response)
		{
			Engine.Instance.Model.InviteFriendPromoCode = new InviteFriendPromoCode(response.Code, response.ExpirationTimestamp);
		}
	}
}
