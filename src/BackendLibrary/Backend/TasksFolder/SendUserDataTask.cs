/*
 * Sends the partner's answered personal-info questions to a separate user-data server address. The
 * model's unsent flag is cleared once a reply of the expected type arrives. The task does nothing
 * when there is no partner info, nothing is marked unsent, or no question has an answer. Network
 * and parsing errors are caught and only logged, so the flag stays set and a later run retries.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SendUserDataTask : Task
    {
        public SendUserDataTask(Action successContinuationAction = null, Action failContinuationAction = null)
            : base("SendUserDataTask", false, successContinuationAction, failContinuationAction)
        {
        }

        public override void ExecuteTask()
        {
            if (Engine.Instance.Model.PartnerInfo == null || !Engine.Instance.Model.HasUnsentPersonalInfo)
                return;

            // When every question is unanswered there is nothing to send; this includes zero
            // questions, where 0 equals 0.
            int emptyQuestionsCounter = Engine.Instance.Model.PartnerInfo.Questions.Count(q => !q.HasAnswer());
            if (emptyQuestionsCounter == Engine.Instance.Model.PartnerInfo.Questions.Count)
                return;

            var request = new SendUserDataRequest();
            string post = request.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(post))
                throw new LpEmptyRequestException();
            
            try
            {
                var response = ServerRequester.SendPostRequest(post, "", ToString(), 1, Engine.Instance.Model.UserDataServerAddress).Result;
                if (response is SendUserDataResponse)
                {
                    ApplyResponseToModel(response as SendUserDataResponse);
                    // The flag is cleared even when the server reports Result false; that case is
                    // only logged.
                    Engine.Instance.Model.HasUnsentPersonalInfo = false;
                }
            }
            catch (Exception exception)
            {
                LpLogger.LOG_W("Cannot send user data because of exception: " + exception.Message);
            }
        }

        private void ApplyResponseToModel(SendUserDataResponse response)
        {
            if (!response.Result)
                LpLogger.LOG_W("Server does not accept user data");
        }
    }
}
