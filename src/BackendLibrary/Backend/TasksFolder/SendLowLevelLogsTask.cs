/*
 * Uploads cached debug logs box by box, deleting each box once the server returns a response. The
 * task does nothing when there is no internet connection.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	public class SendLowLevelLogsTask : Task
	{
		public SendLowLevelLogsTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null) : base("SendLowLevelLogsTask", isNecessaryTask, successContinuationAction, failContinuationAction)
		{

		}

		public override void ExecuteTask()
		{
			if (Engine.NetworkState == NetworkState.NoInternetConnection)
			{
				return;
			}

			List<int> fullBoxes = LpLogger.CachedDebugLogs.GetFullBoxNumbers();

			foreach (int boxNumber in fullBoxes)
			{
				Log[] logs = LpLogger.CachedDebugLogs.LoadFromCacheBox(boxNumber);
				if (logs == null || logs.Length == 0)
				{
					LpLogger.CachedDebugLogs.DeleteCacheBox(boxNumber);
					// An empty box is deleted, and the remaining boxes are still sent.
					continue;
				}

				// The first log with a non-empty ClientId sets the id for the whole box; the
				// model's id is used only when no log has one.
				string clientId = Engine.Instance.Model.ClientId;
				foreach (Log log in logs)
				{
					if (!String.IsNullOrEmpty(log.ClientId))
					{
						clientId = log.ClientId;
						break;
					}
				}

				var request = new LogRequest(logs, null, clientId);
				string post = request.GenerateRequestAndCatchExceptions();
				// An empty request ends the whole upload and leaves this box and every later box
				// in the cache.
				if (string.IsNullOrWhiteSpace(post))
				{
					return;
				}

				var response = ServerRequester.SendPostRequest(post, "log", ToString()).Result;
				// Without a response the box stays in the cache, so a later run can send it again.
				if (response != null)
				{
					LpLogger.CachedDebugLogs.DeleteCacheBox(boxNumber);
				}
			}
		}
	}
}
