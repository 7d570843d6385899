/*
 * Posts the given black-box records with the model's ClientId and an empty log array, and throws
 * when the body is empty or no reply arrives.
 */
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Uploads black-box records through the log endpoint.
    /// </summary>
    public class SendBlackBoxTask : Task
    {
        private readonly BlackBoxRecord[] _records;

        /// <summary>
        /// The array is kept by reference and read when the task runs.
        /// </summary>
        public SendBlackBoxTask(BlackBoxRecord[] records) : base("SendBlackBoxTask")
        {
            _records = records;
        }

        public override void ExecuteTask()
        {
            string post = new LogRequest(new Log[0], _records, Engine.Instance.Model.ClientId).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(post))
            {
                throw new LpEmptyRequestException();
            }
            // Only a missing reply counts as failure; any non-null reply, whatever its type, ends
            // the task normally.
            if (ServerRequester.SendPostRequest(post, "log", ToString()).Result == null)
            {
                throw new LpNoResponseException();
            }
        }
    }
}
