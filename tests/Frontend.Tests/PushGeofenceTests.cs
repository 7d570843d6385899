/*
 * These tests check how a push message is shown in three app states and how entering a geofence
 * zone is reported, using the device's push, notification, geofence and boot commands. Open brings
 * a new phone to the main screen with the welcome message closed. Enter reports zone 101 and then
 * waits, and Count counts the records in the combined output. Two tests keep a phone's data folder
 * and start a second Phone on it, which stands for a later process that finds the first one's
 * saved state.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Frontend.Tests
{
    [Collection("phone")]
    public class PushGeofenceTests
    {
        /// <summary>
        /// These are the record texts for zone 101: its entry, and the server's successful answer
        /// to that entry.
        /// </summary>
        private const string Entered = "action=ZONE_ENTERED label=101", Sent = "action=SEND_ZONE_SUCCESS label=101";

        private readonly ServerFixture _server;

        public PushGeofenceTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// A first launch to the main screen with the welcome points message closed.
        /// </summary>
        private Phone Open()
        {
            var phone = new Phone(_server.Url);
            phone.ToMainScreenWithWelcomeClosed();
            return phone;
        }

        /// <summary>
        /// Zone 101 entered; the records of the entry and of the server's answer to it.
        /// </summary>
        private static string Enter(Phone phone)
        {
            // The wait's output is added so that the server's answer, which arrives after the
            // geofence command returns, is counted with the entry.
            return phone.Do("geofence 101") + phone.Do("wait 2000");
        }

        private static int Count(string screen, string text)
        {
            // Regex.Escape turns the text into a literal pattern, so "=" and spaces match only
            // themselves. A screen holding Sent once gives 1.
            return Regex.Matches(screen, Regex.Escape(text)).Count;
        }

        [Fact]
        public void PushWithAnActivityOpenIsShownAsAMessage()
        {
            using (var phone = Open())
            {
                var screen = phone.Do("push Table ready");
                // With an activity open, the push shows as a dialog whose title is empty and gone,
                // and no notification is posted.
                Assert.Contains("== dialog\ntitle TextView \"\" gone\nmessage TextView \"Table ready\"", screen);
                Assert.DoesNotContain("== notification", screen);
            }
        }

        [Fact]
        public void PushWithTheEngineRunningAndNoActivityShownOpensTheMainScreen()
        {
            using (var phone = Open())
            {
                // Back closes the only activity, leaving the app with no screen while the phone
                // stays open.
                Assert.Contains("== screen none", phone.Do("back"));
                Assert.Matches("== notification \\d+ \"Loyalty\" \"Table ready\"", phone.Do("push Table ready"));
                // The notification command taps the posted notification, which must open the main
                // screen and leave no notification behind.
                var screen = phone.Do("notification");
                Assert.Contains("== screen MainScreenActivity", screen);
                Assert.DoesNotContain("== notification", screen);
            }
        }

        [Fact]
        public void PushBeforeTheEngineRunsOpensTheLoadingScreen()
        {
            // This phone skips the first-launch steps, so the push arrives before the app has
            // loaded anything.
            using (var phone = new Phone(_server.Url))
            {
                Assert.Matches("== notification \\d+ \"Loyalty\" \"Table ready\"", phone.Do("push Table ready"));
                var screen = phone.Do("notification");
                Assert.Contains("== screen StartApplication", screen);
                Assert.DoesNotContain("== notification", screen);
            }
        }

        [Fact]
        public void ZoneEnteredIsSentOnceThenDisabledByTheServersAnswer()
        {
            using (var phone = Open())
            {
                // The first entry is recorded and sent once.
                var screen = Enter(phone);
                Assert.Equal(1, Count(screen, Entered));
                Assert.Equal(1, Count(screen, Sent));
                // The second entry is still recorded, but it is not sent again once the server's
                // answer to the first has disabled it.
                screen = Enter(phone);
                Assert.Equal(1, Count(screen, Entered));
                Assert.Equal(0, Count(screen, Sent));
            }
        }

        /// <summary>
        /// The later process cannot load (its server is unreachable): the entry goes out with the cached zones' client and server.
        /// </summary>
        [Fact]
        public void ZoneEnteredWithTheProcessColdIsSentFromTheCache()
        {
            string data;
            // Leaving the using block kills the first process, but its data folder stays for the
            // next phone.
            using (var phone = Open())
                data = phone.Data;
            // FreePort gives a port that is free at the moment of the call and starts nothing on
            // it, so the second phone's server is unreachable.
            using (var phone = new Phone("http://127.0.0.1:" + ServerFixture.FreePort(), data))
                Assert.Equal(1, Count(Enter(phone), Sent));
        }

        [Fact]
        public void BootSetsTheZonesUpAgain()
        {
            string data;
            using (var phone = Open())
            {
                // After the boot command the zone must still be set up, so the entry is recorded
                // and no "! no zone" line is printed.
                phone.Do("boot");
                var screen = phone.Do("geofence 101");
                Assert.DoesNotContain("! no zone", screen);
                Assert.Contains(Entered, screen);
                data = phone.Data;
            }
            // After a restart the app's process starts for the boot broadcast alone, with no activity.
            using (var phone = new Phone(_server.Url, data, "--start boot"))
                Assert.Contains("== screen none", phone.WaitFor(Entered, "geofence 101"));
        }
    }
}
