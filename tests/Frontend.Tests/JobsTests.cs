/*
 * Checks background jobs on a real launch. Analytics are read back as records in the screen text
 * and follow the app's lifecycle through pause, resume, close and reopen. Log boxes written during
 * a first launch are found in the phone's storage and must disappear once a second launch on the
 * same data sends them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Frontend.Tests
{
    /// <summary>
    /// Background jobs on the device: analytics (shown as records) and the log boxes in the phone's storage.
    /// </summary>
    [Collection("phone")]
    public class JobsTests
    {
        /// <summary>
        /// Prefix of the application lifecycle records that appear in the screen output.
        /// </summary>
        private const string App = "category=APPLICATION action=";
        private readonly ServerFixture _server;

        public JobsTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void AnalyticsReachTheTrackersAndFollowTheAppsLifecycle()
        {
            using (var phone = new Phone(_server.Url))
            {
                phone.ToMainScreen();
                phone.WaitFor("Welcome! +25 points");
                phone.Do("back");
                var screen = phone.Do("tap SpecialCardView");
                // One bonus-card tap reaches two trackers, both with &cd2=1632. The first gets
                // coded names and label 10, and the second gets a readable category with a
                // localized action.
                Assert.Contains("YOUR_GA_TRACKING_ID: &cd2=1632 hit=event category=BONUS_CARD action=OPENED label=10", screen);
                Assert.Contains("UA-XXXXXXXX-1: &cd2=1632 hit=event category=Bonus card action=открыт", screen);
                // Opening CardActivity records PAUSED and RESUMED for the application.
                Assert.Contains(App + "PAUSED", screen);
                Assert.Contains(App + "RESUMED", screen);

                phone.Do("back"); // the hint
                Assert.Contains("== screen MainScreenActivity", phone.Do("back"));
                // Backing out of the main screen leaves no screen and records CLOSED. Starting
                // StartApplication records OPENED and leads back to the main screen.
                screen = phone.Do("back");
                Assert.Contains("== screen none", screen);
                Assert.Contains(App + "CLOSED", screen);
                Assert.Contains(App + "OPENED", phone.Do("start StartApplication"));
                phone.WaitFor("== screen MainScreenActivity");
            }
        }

        [Fact]
        public void TheLogBoxesOfALaunchWithItsLoadingTimeAreSentOnTheNext()
        {
            string data;
            using (var first = new Phone(_server.Url))
            {
                first.ToMainScreen();
                data = first.Data;
            }
            // The xml boxes are searched recursively under files/logs of the first launch's data.
            // One of them must hold the entry for the first launch's loading time.
            var boxes = Directory.GetFiles(Path.Combine(data, "files", "logs"), "*.xml", SearchOption.AllDirectories);
            Assert.Contains("Время загрузки (первый запуск приложения)", string.Concat(boxes.Select(File.ReadAllText)));

            using (var phone = new Phone(_server.Url, data))
            {
                phone.WaitFor("== screen MainScreenActivity");
                // Polls every 100 ms while any of those box files still exists, and fails once 30
                // seconds have passed.
                for (var until = DateTime.Now.AddSeconds(30); boxes.Any(File.Exists); Thread.Sleep(100))
                    Assert.True(DateTime.Now < until, "not sent");
            }
        }
    }
}
