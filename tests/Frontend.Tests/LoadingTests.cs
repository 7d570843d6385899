/*
 * Follows the loading screen on the device. A first launch asks for language and city while
 * progress rises, pages through the slideshow and opens the main screen; a later launch on the
 * same data asks nothing. With no server, loading stops on a no-internet or service-unavailable
 * message offering Retry, chosen by whether the connectivity check URL answers.
 */
using System.IO;
using System.Linq;
using Tests.Shared;
using Xunit;

namespace Frontend.Tests
{
    [Collection("phone")]
    public class LoadingTests
    {
        private readonly ServerFixture _server;

        public LoadingTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void AFirstLaunchAsksLanguageAndCityShowsTheSlideshowAndOpensTheMainScreen()
        {
            using (var phone = new Phone(_server.Url))
            {
                // On the language dialog, progress is 20, the slideshow is on page 1 and Start is
                // disabled.
                var screen = phone.WaitFor("Choose your language");
                Assert.Contains("loading_progress ProgressBar progress 20", screen);
                Assert.Contains("- TextView \"1\"", screen);
                Assert.Contains("slideshow_button Button \"Start\" disabled", screen);

                phone.Do("dialog Русский");
                // Once Russian is chosen, the city prompt comes in Russian and progress reaches
                // 30.
                screen = phone.WaitFor("Выберите город");
                Assert.Contains("progress 30", screen);
                Assert.Contains("\"Центр\"", screen);

                phone.Do("dialog Центр");
                Assert.Contains("progress 100", phone.WaitFor("progress 100"));
                // Five taps move from page 1 to page 6, after which nothing on the screen is
                // disabled.
                for (int i = 0; i < 5; i++)
                    phone.Do("tap slideshow_page");
                Assert.Contains("- TextView \"6\"", phone.Screen);
                Assert.DoesNotContain("disabled", phone.Screen);

                phone.Do("tap slideshow_button");
                screen = phone.WaitFor("== screen MainScreenActivity");
                Assert.Contains("\"Bonus card\"", screen);
                // The Russian choice carries over to the main screen's button text.
                Assert.Contains("\"НЕ СЕЙЧАС\"", screen);
            }
        }

        [Fact]
        public void ALaterLaunchAsksNothingAndOpensTheMainScreen()
        {
            string data;
            using (var first = new Phone(_server.Url))
            {
                first.ToMainScreen();
                data = first.Data;
            }
            using (var phone = new Phone(_server.Url, data))
            {
                // The loading screen may have given way to the main screen before the command is read.
                var loading = phone.Do("wait 1");
                Assert.Contains("slideshow LinearLayout gone", phone.Before + loading);
                var screen = phone.WaitFor("== screen MainScreenActivity");
                Assert.Contains("\"Bonus card\"", screen);
                Assert.Contains("\"NOT THIS TIME\"", screen);
            }
        }

        [Theory]
        [InlineData(false, "An internet connection is required to continue.")]
        [InlineData(true, "The service is unavailable. Please try again later.")]
        public void WithTheServerDownLoadingStopsWithRetryWhichResumesOnceItIsUp(bool internetWorks, string message)
        {
            // url points at a local port from ServerFixture.FreePort. The connectivity check uses
            // the live server when internetWorks is true and url otherwise, which decides between
            // the two expected messages.
            string url = "http://127.0.0.1:" + ServerFixture.FreePort();
            string check = (internetWorks ? _server.Url : url) + "/library/test/success.html";
            using (var phone = new Phone(url, null, "connectivity_check_url=" + check))
            {
                var screen = phone.WaitFor(message);
                Assert.Contains("button1 Button \"Retry\"", screen);
                Assert.Contains("progress 0", screen);
                // Only the no-internet case goes on to try Retry.
                if (internetWorks)
                    return;

                // A ServerStandIn started on the same url lets Retry resume loading up to the
                // language dialog.
                using (new ServerStandIn(url))
                {
                    phone.Do("dialog Retry");
                    Assert.Contains("English", phone.WaitFor("Choose your language"));
                }
            }
        }

        [Fact]
        public void WithTheRadiosOffAndTheServerDownLoadingStopsOnTheNoInternetMessage()
        {
            string url = "http://127.0.0.1:" + ServerFixture.FreePort();
            using (var phone = new Phone(url, null, "connectivity_check_url=" + url + "/library/test/success.html"))
            {
                // The network is turned off as well, so the logs in files/logs/main must record
                // LpNetworkTurnedOffException.
                phone.Do("network off");
                Assert.Contains("button1 Button \"Retry\"", phone.WaitFor("An internet connection is required to continue."));
                var logs = Directory.GetFiles(Path.Combine(phone.Data, "files", "logs", "main")).Select(File.ReadAllText);
                Assert.Contains(logs, l => l.Contains("LpNetworkTurnedOffException"));
            }
        }
    }
}
