using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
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
        public void SyncWhileRunningShowsNewMessagesAndSendsBackRatingAndShownMessages()
        {
            B.Fresh();
            B.M.ServerMessages.Clear();
            B.M.ShownServerMessageIds.Clear();
            B.Run(new SyncTask());
            Assert.Contains("UpdateContent:" + LpBackend.UpdateTypeMainScreen, B.F.Calls);
            var message = Assert.Single(B.F.Messages.OfType<ServerMessage>());
            Assert.Equal(25, message.Points);
            Assert.NotNull(B.M.FeedbackCard);

            L.OnMessageEndShowing(message.Id);
            L.ShowFullFeedbackMessage(4);
            B.Msg(MessageLogicType.Feedback).OkButtonClicked();
            B.Wait(() => B.M.PendingFeedbackRating == 0 && B.M.ShownServerMessageIds.Count == 0, "sync with the rating");
            Assert.Null(B.M.FeedbackCard);
            Assert.Empty(B.M.ServerMessages);
        }

        [Fact]
        public void GeofenceZonesSyncForThisClientAndAnEnteredZoneIsReportedUntilTheServerPausesIt()
        {
            B.Fresh();
            B.Run(new SyncGeofencesTask());
            var module = Engine.GeofencingModule;
            Assert.Equal(101, Assert.Single(module.GeofenceZones).Id);
            Assert.Equal((B.M.ClientId, L.ServerUrl), (module.ClientId, module.SavedServerUrl));
            Assert.Contains("UpdateGeofenceZones", B.F.Calls);

            Engine.GeofencingModule = null; // as in a cold process: read from the cache
            B.Run(new GeofenceTriggeredTask("101"));
            B.WaitCall("SendEvent:GEOFENCING/SEND_ZONE_SUCCESS");
            Assert.False(Engine.GeofencingModule.AreGeofencesEnabled());
            B.Run(new GeofenceTriggeredTask("101"));
            Assert.Single(B.F.Calls, "SendEvent:GEOFENCING/SEND_ZONE_SUCCESS");
        }

        [Fact]
        public void FullLogBoxesStayWhileTheServerIsDownAndGoOnceSent()
        {
            B.Fresh();
            B.Cfg.StoragePath = B.Temp();
            for (int i = 0; i < 60; i++)
            {
                LpLogger.LOG_W("warning " + i);
                LpLogger.LOG_D("debug " + i);
            }
            B.Cfg.ServerUrl = B.Dead;
            B.Run(new SendLowLevelLogsTask());
            B.Run(new SendLogsTask());
            Assert.NotEmpty(LpLogger.CachedLogs.GetFullBoxNumbers());
            Assert.NotEmpty(LpLogger.CachedDebugLogs.GetFullBoxNumbers());
            B.Cfg.ServerUrl = B.Live;
            B.Run(new SendLowLevelLogsTask());
            B.Run(new SendLogsTask());
            Assert.Empty(LpLogger.CachedLogs.GetFullBoxNumbers());
            Assert.Empty(LpLogger.CachedDebugLogs.GetFullBoxNumbers());
        }

        [Fact]
        public void UnsentProfileAnswersReachTheUserDataServer()
        {
            B.Fresh();
            B.M.PartnerInfo.Questions[0].Answer = "me@example.org";
            B.M.HasUnsentPersonalInfo = true;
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
            B.M.SelectedLanguageId = 99;
            B.Run(new GetI18NTask());
            B.M.SelectedLanguageId = language;
            var message = Assert.Single(B.F.Messages);
            Assert.Equal((MessageLogicType.ErrorResponse, "unknown-language: 99"), (message.Type, message.Text));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SmartPingWithTheServerDownTellsAnUnavailableServiceFromNoInternet(bool internetWorks)
        {
            B.Fresh();
            B.F.Clear();
            B.Cfg.ServerUrl = B.Dead;
            B.Cfg.ConnectivityCheckUrl = (internetWorks ? B.Live : B.Dead) + "/library/test/success.html";
            B.Run(new SmartPingTask(true));
            Assert.Equal(internetWorks ? I18N.SERVICE_UNAVAILABLE : I18N.INET_REQUIRED_TO_CONTINUE, Assert.Single(B.F.Messages).Text);
        }
    }
}
