/*
 * Runs server tasks that the jobs do not reach and checks what the tasks do when an answer is
 * missing, of the wrong type or an error. The cases are log boxes kept while the server is down,
 * unsent profile answers being stored, and the message each failure shows.
 */
using System.Linq;
using BackendLibrary.Backend.ExternalIntegration.CheckClientExistence;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Xunit;

namespace BackendLibrary.Tests
{
    /// <summary>
    /// Server tasks outside the jobs' paths, and what the tasks do when the answer is missing or wrong.
    /// </summary>
    [Collection("backend")]
    public class TaskTests
    {
        private static LpBackend L => LpBackend.Instance;

        [Fact]
        public void FullLogBoxesStayWhileTheServerIsDown()
        {
            B.Fresh();
            B.Cfg.StoragePath = B.Temp();
            // 60 warnings and 60 debug entries leave full boxes in both caches. Those boxes must
            // still exist after both send tasks fail.
            for (int i = 0; i < 60; i++)
            {
                LpLogger.LOG_W("warning " + i);
                LpLogger.LOG_D("debug " + i);
            }
            // The URL is set back to B.Live only at the end, so a failing assertion here leaves it
            // pointing at B.Dead.
            B.Cfg.ServerUrl = B.Dead;
            B.Run(new SendLowLevelLogsTask());
            B.Run(new SendLogsTask());
            Assert.NotEmpty(LpLogger.CachedLogs.GetFullBoxNumbers());
            Assert.NotEmpty(LpLogger.CachedDebugLogs.GetFullBoxNumbers());
            B.Cfg.ServerUrl = B.Live;
        }

        [Fact]
        public void UnsentProfileAnswersReachTheUserDataServer()
        {
            B.Fresh();
            B.M.PartnerInfo.Questions[0].Answer = "me@example.org";
            B.M.HasUnsentPersonalInfo = true;
            // Sending clears the flag. Fetching partner info again returns the same answer, so the
            // server stored it.
            B.Run(new SendUserDataTask());
            Assert.False(B.M.HasUnsentPersonalInfo);
            B.Run(new GetPartnerInfoTask());
            Assert.Equal("me@example.org", B.M.PartnerInfo.Questions[0].Answer);
        }

        [Fact]
        public void NoAnswerIsShownAsServiceUnavailableOrAsNoInternetForTheExternalSystem()
        {
            B.Fresh(1658);
            B.F.Clear();
            // Both the main server and the external integration point at B.Dead. The main failure
            // shows as service unavailable and the external check as no internet, in that order.
            B.Cfg.ServerUrl = B.Dead;
            B.M.PartnerInfo.ExternalIntegration.ServerUrl = B.Dead;
            B.Run(new GetPartnerInfoTask());
            B.Run(new CheckClientExistenceTask("+79161234567", "x"));
            Assert.Equal(new[] { I18N.SERVICE_UNAVAILABLE, I18N.INET_REQUIRED_TO_CONTINUE }, B.F.Messages.Select(m => m.Text));
        }

        [Fact]
        public void AnAnswerOfAnotherTypeFailsTheTask()
        {
            B.Fresh(1658);
            B.F.Clear();
            string url;
            // Every request gets a response of type log, which neither task expects. The existence
            // check fails as a first-launch failure and the partner info request as a necessary
            // task.
            using (B.Fake("<response protocol-version='9' type='log'><received value='1'/></response>", out url))
            {
                B.M.PartnerInfo.ExternalIntegration.ServerUrl = url;
                B.Cfg.ServerUrl = url;
                B.Run(new CheckClientExistenceTask("+79161234567", "x")); // no type string: ERROR
                B.Run(new GetPartnerInfoTask(true));
            }
            Assert.Equal(new[] { I18N.FIRST_LAUNCH_FAILED, I18N.NECESSARY_TASK_FAILED }, B.F.Messages.Select(m => m.Text));
        }

        [Fact]
        public void AnErrorAnswerShowsTheServersMessage()
        {
            B.Fresh();
            B.F.Clear();
            int language = B.M.SelectedLanguageId;
            // Language id 99 is set only for the GetI18NTask run and restored right after. The
            // server's own error text, which names the id, becomes the message.
            B.M.SelectedLanguageId = 99;
            B.Run(new GetI18NTask());
            B.M.SelectedLanguageId = language;
            var message = Assert.Single(B.F.Messages);
            Assert.Equal((MessageLogicType.ErrorResponse, "unknown-language: 99"), (message.Type, message.Text));
        }
    }
}
