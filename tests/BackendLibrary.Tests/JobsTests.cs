/*
 * Covers background tasks in cases the device does not reach. Logs are sent in batches while
 * another task holds the dispatcher, profile answers are sent only when flagged as unsent and at
 * least one is answered, and settings switches are written into the saved model file. Tests that
 * write files first set B.Cfg.StoragePath to B.Temp().
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;
using Xunit;

namespace BackendLibrary.Tests
{
    /// <summary>
    /// Branches of the background jobs that the device does not reach.
    /// </summary>
    [Collection("backend")]
    public class JobsTests
    {
        [Fact]
        public void LogsBeyondAboutFiveHundredGoWithASendScheduledAfter()
        {
            B.Fresh();
            B.Cfg.StoragePath = B.Temp();
            // 700 warnings fill more boxes than one request takes. The inline note puts one
            // request at 550 logs, which is 11 boxes, so a box holds 50.
            for (int i = 0; i < 700; i++)
                LpLogger.LOG_W("warning " + i);
            ManualResetEventSlim running = new ManualResetEventSlim(), hold = new ManualResetEventSlim();
            // The probe sets running and then blocks on hold for up to 30 seconds. Whatever send
            // is scheduled after it can only run once hold is set. Waiting on running makes sure
            // the dispatcher is occupied before the full boxes are listed.
            Engine.ScheduleTaskImmediately(new Probe(() => { running.Set(); hold.Wait(30000); }));
            running.Wait();
            var full = LpLogger.CachedLogs.GetFullBoxNumbers();
            B.Run(new SendLogsTask());
            // After the first send, only the first 11 of the listed boxes are gone. The rest
            // disappear once hold is released and the dispatcher goes idle.
            Assert.Equal(full.Skip(11), LpLogger.CachedLogs.GetFullBoxNumbers().Intersect(full)); // 550 logs in one request
            hold.Set();
            B.Idle(false);
            Assert.Empty(LpLogger.CachedLogs.GetFullBoxNumbers().Intersect(full));
        }

        [Fact]
        public void ProfileAnswersAreSentOnlyWhenMarkedUnsentAndSomeIsAnswered()
        {
            B.Fresh();
            var questions = B.M.PartnerInfo.Questions;
            string answer = Guid.NewGuid().ToString("N");
            questions[0].Answer = answer;
            // With the flag false the filled answer is not sent. With the flag true but every
            // answer blank, nothing counts as answered and the flag stays set. GetPartnerInfoTask
            // then shows that the server never stored the answer.
            B.M.HasUnsentPersonalInfo = false;
            B.Run(new SendUserDataTask());
            questions.ForEach(q => q.Answer = " ");
            B.M.HasUnsentPersonalInfo = true;
            B.Run(new SendUserDataTask());
            Assert.True(B.M.HasUnsentPersonalInfo);
            B.M.HasUnsentPersonalInfo = false;
            B.Run(new GetPartnerInfoTask());
            Assert.NotEqual(answer, B.M.PartnerInfo.Questions[0].Answer);
        }

        [Fact]
        public void SettingsSwitchesAreSavedWithTheModel()
        {
            B.Fresh();
            string model = Path.Combine(B.Cfg.StoragePath = B.Temp(), "model.xml");
            LpBackend.Instance.SwitchWPCanUseGeolocation(true);
            LpBackend.Instance.SetApplePushNatificationsStatus(true);
            Engine.ScheduleSaveModelImmediately();
            B.Idle(false);
            Assert.Matches("<AppleSubscriptionToPushStatus>true<.*<WPCanUseGeolocation>true<", File.ReadAllText(model));
            // Resets both switches so that later tests on the shared model do not start with them
            // on.
            B.M.AppleSubscriptionToPushStatus = B.M.WPCanUseGeolocation = false;
        }
    }
}
