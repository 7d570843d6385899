/*
 * Uploads cached log entries to the server's "log" endpoint in batches built from full cache
 * boxes. Boxes are read in order until the batch passes 500 entries. Only boxes whose entries were
 * sent are deleted, and only after the server answers. When there is no connection, nothing is
 * cached, or no response comes back, the boxes stay for a later run.
 */
using System;
using System.Collections.Generic;

using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Exceptions;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SendLogsTask : Task
    {
        public SendLogsTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null)
            : base("SendLogsTask", isNecessaryTask, successContinuationAction, failContinuationAction)
        { }

        public override void ExecuteTask()
        {
            if (Engine.NetworkState == EngineFolder.Network.NetworkState.NoInternetConnection) {
                return;
            }

            var boxNumbers = LpLogger.CachedLogs.GetFullBoxNumbers();
            if (boxNumbers.Count == 0) {
                return;
            }
            var logs = new List<Log>();
            var handledBoxNumbers = new List<int>();
            foreach (int boxNumber in boxNumbers)
            {
                var oldLogs = LpLogger.CachedLogs.LoadFromCacheBox(boxNumber);
                if (oldLogs == null || oldLogs.Length == 0) {
                    LpLogger.CachedLogs.DeleteCacheBox(boxNumber);
                    continue;
                }
                logs.AddRange(oldLogs);
                handledBoxNumbers.Add(boxNumber);
                // The check runs after a whole box is added, so a batch can pass 500. For example,
                // boxes of 300 give 600 entries after the second box, and the third is left for
                // another run.
                if (logs.Count > 500) {
                    break;
                }
            }
            // The model's client id is the fallback; the first log carrying its own non-empty id
            // wins.
            string clientId = Engine.Instance.Model.ClientId;
            foreach (var log in logs)
            {
                if (!string.IsNullOrEmpty(log.ClientId))
                {
                    clientId = log.ClientId;
                    break;
                }
            }
            var request = new LogRequest(logs.ToArray(), null, clientId);
            string post = request.GenerateRequestAndCatchExceptions();
            // A request that cannot be built would fail the same way every time, so these boxes
            // are discarded before throwing.
            if (string.IsNullOrWhiteSpace(post)) {
                foreach(var boxNumber in handledBoxNumbers) {
                    LpLogger.CachedLogs.DeleteCacheBox(boxNumber);
                }
                throw new LpOptionalTaskFailedException("Can't generate logs request");
            }
            var response = ServerRequester.SendPostRequest(post, "log", ToString()).Result;
            if (response == null) {
                return;
            }
            foreach(var boxNumber in handledBoxNumbers) {
                LpLogger.CachedLogs.DeleteCacheBox (boxNumber);
            }

            // Another send is queued whenever fewer boxes were sent than were found, whether
            // because of the cap or because empty boxes were dropped above.
            if (handledBoxNumbers.Count < boxNumbers.Count) {
                Engine.ScheduleSendLogs();
            }
        }
    }
}
