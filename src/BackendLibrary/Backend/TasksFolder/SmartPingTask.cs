/*
 * Decides the current network state by pinging the app's own server and, when that fails, a
 * platform connectivity-check page. Each server attempt tries the server's IP-based URL first and
 * then its named URL, and whichever answers is stored as the persisted server URL. The task ends
 * normally only when the server answers. Every other outcome sets Engine.NetworkState and throws
 * an exception naming the likely cause: server down while the internet works, a Wi-Fi captive
 * portal, networks switched off, or plain no internet.
 */
using System;
using System.Threading;
using System.Text;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Exceptions;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SmartPingTask : Task
    {
        private const int RetryMaxTimes = 3;
        private const int RetryDelay = 1000;

        public SmartPingTask(bool isNecessaryTask = false, Action continuationAction = null)
            : base("SmartPingTask", isNecessaryTask, continuationAction)
        {
        }

        public override void ExecuteTask()
        {
            // Up to three attempts with a one-second pause after each failure, so about three
            // seconds of pauses plus request time pass before the fallback check.
            for (int i = 0; i < RetryMaxTimes; i++) {
                var pingResponse = PingOurServer();
                // Only a body of exactly "true" or "false" counts as the server answering; null or
                // any other text is a failed attempt.
                if (pingResponse == "true" || pingResponse == "false") {
                    Engine.NetworkState = NetworkState.NormalConnection;
                    return;
                } else {
                    LpLogger.LOG_I("Smart-Ping failed: attempt " + i);
                }
                Thread.Sleep(RetryDelay);
            }
            var appleResponse = PingAppleCheckConnectionPage();
            LpLogger.LOG_W("Smart-Ping: apple response: '" + appleResponse + "'");
            if (appleResponse != null) {
                // Lowercasing makes the match case-insensitive. A page with the expected success
                // body proves general internet access, so the state is set to normal and the
                // failure is blamed on the server alone.
                if (appleResponse.ToLowerInvariant ().Contains ("<body>success</body>")) {
                    Engine.NetworkState = NetworkState.NormalConnection;
                    throw new LpServiceUnavaliableException ("Our server (" + LpBackend.Instance.ServerUrl + ") doesn't ping, but Apple pings");
                }
                // A reply that is not the expected page while on Wi-Fi points to a login page
                // intercepting traffic.
                if (LpBackend.Instance.PlatformConfiguration.IsConnectedViaWiFi ()) {
                    Engine.NetworkState = NetworkState.NoInternetConnection;
                    throw new LpWiFiCaptivePortalException ("Captive portal detected (strange response to Apple ping + connected via WiFi)");
                }
            }
            Engine.NetworkState = NetworkState.NoInternetConnection;
            // Reached when the check page returned nothing or the device is not on Wi-Fi. With
            // both cellular and Wi-Fi off, the cause is reported as networks turned off.
            if (!AnyNetworkEnabled ()) {
                Engine.NetworkState = NetworkState.NoInternetConnection;
                throw new LpNetworkTurnedOffException ("Mobile and WiFi internet connections turned off");
            }
            Engine.NetworkState = NetworkState.NoInternetConnection;
            throw new LpNoInternetException ("Smart-ping result: no internet");
        }

        private string PingOurServer()
        {
            try {
                var request = new SmartPingRequest ();
                string post = request.GenerateRequestAndCatchExceptions ();
                if (string.IsNullOrWhiteSpace (post)) {
                    throw new LpEmptyRequestException ();
                }
                // Both URLs come from the server matched to the currently stored URL, which an
                // earlier successful ping may have switched to either form.
                string ipUrl = Server.GetServerByUrl (Engine.Instance.PersistenceFields.ServerUrl).IpUrlGet;
                string url = Server.GetServerByUrl (Engine.Instance.PersistenceFields.ServerUrl).UrlGet;
                var result = ServerRequester.SendGetRequest (post, ipUrl, ToString (), 10000).Result;
                if (result != null) {
                    Engine.Instance.PersistenceFields.UseIpAddress = true;
                    Engine.Instance.PersistenceFields.ServerUrl = ipUrl;
                    return Encoding.UTF8.GetString (result, 0, result.Length);
                }
                result = ServerRequester.SendGetRequest (post, url, ToString (), 10000).Result;
                if (result != null) {
                    Engine.Instance.PersistenceFields.UseIpAddress = false;
                    Engine.Instance.PersistenceFields.ServerUrl = url;
                    return Encoding.UTF8.GetString (result, 0, result.Length);
                }
            } catch (Exception e) {
                LpLogger.LOG_W ("Smart-ping network error: " + e.Message);
            }
            return null;
        }

        private string PingAppleCheckConnectionPage()
        {
            try {
                string apple = LpBackend.Instance.PlatformConfiguration.ConnectivityCheckUrl;
                var result = ServerRequester.SendGetForOtherSite(apple, 10000).Result;
                LpLogger.LOG_W("Smart-Ping: apple response bytes: " + result);
                if (result == null) {
                    return null;
                }
                LpLogger.LOG_W("Smart-Ping: apple response first bytes: " + result[0] + ", " + result[1] + ", " + result[2]);
                LpLogger.LOG_W("Smart-Ping: apple response bytes: " + result.Length);
                return Encoding.UTF8.GetString (result, 0, result.Length);
            } catch(Exception e) {
                LpLogger.LOG_W ("Exception while ping Apple: " + e.Message);
                return null;
            }
        }

        private bool AnyNetworkEnabled()
        {
            return LpBackend.Instance.PlatformConfiguration.IsCellularDataEnabled() ||
                LpBackend.Instance.PlatformConfiguration.IsWiFiEnabled();
        }
    }
}
