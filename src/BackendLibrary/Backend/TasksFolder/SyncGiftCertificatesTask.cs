/*
 * Fetches gift certificate data from the "sync-gift-certificates" endpoint and replaces the
 * model's version, images and items with the server's copy. An empty request, a missing response
 * or an unexpected response type each throws before anything changes.
 */
using System;

using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.CacheFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;


namespace BackendLibrary.Backend.TasksFolder
{
	public class SyncGiftCertificatesTask : Task
	{
		public SyncGiftCertificatesTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null)
			: base("SyncGiftCertificatesTask", isNecessaryTask, successContinuationAction, failContinuationAction)
		{ }

		public override void ExecuteTask()
		{
			var request = new SyncGiftCertificatesRequest();
			string post = request.GenerateRequestAndCatchExceptions();
			if (string.IsNullOrWhiteSpace(post))
			{
				throw new Exceptions.LpEmptyRequestException();
			}
			Response response = ServerRequester.SendPostRequest(post, "sync-gift-certificates", ToString()).Result;
			if (response == null)
			{
				throw new Exceptions.LpNoResponseException();
			}
			if (!(response is SyncGiftCertificatesResponse))
			{
				throw new Exceptions.LpUnexpectedResponseException(response);
			}

			// Old certificate images are deleted from the image cache before the new list is
			// applied, and the model save is scheduled while the lock is still held.
			lock (Model.Lock) {
				ImagesCache.DeleteOldGiftCertificatesImages ();

				ApplyResponseToModel ((response as SyncGiftCertificatesResponse));
				Engine.ScheduleSaveModelImmediately ();
			}
		}

        /// <summary>
        /// Assigns all three fields outright, so anything absent from the response is dropped from
        /// the model.
        /// </summary>
        private void ApplyResponseToModel(SyncGiftCertificatesResponse response)
        {
				Engine.Instance.Model.GiftCertificateVersion = response.Version;
				Engine.Instance.Model.GiftCertificateImages = response.GiftCertificatesImages;
				Engine.Instance.Model.GiftCertificateItems = response.GiftCertificateItems;
        }
    }
}
