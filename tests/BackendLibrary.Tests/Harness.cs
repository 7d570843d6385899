using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.config;
using BackendLibrary.Frontend.Abstract;
using BackendLibrary.UserInterface;
using Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackendLibrary.Tests
{
    /// <summary>
    /// Test classes marked [Collection("backend")] share one Fixture instance, created before their
    /// first test and disposed after their last, so B's static state carries over between tests.
    /// </summary>
    [CollectionDefinition("backend")]
    public class BackendCollection : ICollectionFixture<Fixture>
    {
    }

    /// <summary>
    /// Starts the LpServer stand-in on a free port and initializes the one backend of the process.
    /// </summary>
    public class Fixture : IDisposable
    {
        public Fixture()
        {
            B.Start();
        }

        public void Dispose()
        {
            // The dispatcher is drained first, so no queued task is still using the server or the
            // storage folders when they are removed below.
            B.Idle();
            B.Server.Dispose();
            // Dirs holds the storage path from Start plus every folder a test made through Temp;
            // each one is deleted recursively.
            B.Dirs.ForEach(d => Directory.Delete(d, true));
        }
    }

    public static class B
    {
        /// <summary>
        /// F is static readonly so that the instance handed to LpBackend.Initialize stays the one
        /// tests inspect.
        /// </summary>
        public static readonly Front F = new Front();
        public static readonly Config Cfg = new Config();
        public static readonly List<string> Dirs = new List<string>();
        public static ServerStandIn Server;
        public static string Live, Dead;

        public static Model M => Engine.Instance.Model;

        internal static void Start()
        {
            // The server comes first because its Url fills Live and Cfg.ServerUrl, and Cfg must be
            // complete before Initialize reads it.
            Server = new ServerStandIn();
            Live = Server.Url;
            Dead = "http://127.0.0.1:" + ServerStandIn.FreePort();
            Cfg.ServerUrl = Live;
            Cfg.StoragePath = Temp();
            LpBackend.Initialize(Cfg, F);
        }

        public static string Temp()
        {
            Dirs.Add(Directory.CreateTempSubdirectory("btests").FullName);
            return Dirs.Last();
        }

        /// <summary>
        /// Runs the task directly rather than through the dispatcher queue and blocks until the
        /// object returned by DoTaskAndCatchExceptions completes.
        /// </summary>
        public static void Run(Task task) => task.DoTaskAndCatchExceptions().Wait();

        /// <summary>
        /// Waits until the dispatcher has finished its running task (with cancel) or its whole queue,
        /// and leaves it idle with an empty queue.
        /// </summary>
        public static void Idle(bool cancel = true)
        {
            if (cancel)
                TaskDispatcher.Instance().CancelTasks();
            // The probe's own action cancels whatever is still queued when it runs. Done is set in
            // a finally block, so the wait ends even if that call throws.
            var probe = new Probe(() => TaskDispatcher.Instance().CancelTasks());
            Engine.ScheduleTaskImmediately(probe);
            // Waits up to 60 s, then fails the test with "dispatcher busy" instead of hanging.
            Assert.True(probe.Done.Wait(60000), "dispatcher busy");
        }

        /// <summary>
        /// An idle running engine, online, with a clean frontend and the partner's info (and cards).
        /// </summary>
        public static void Fresh(int partner = 1632, bool sync = false)
        {
            Idle();
            // Clearing the recorder makes Calls and Messages hold only what this test causes.
            F.Clear();
            Cfg.PartnerId = partner;
            // ServerUrl is reset because a test may have pointed it at Dead or at a Fake server.
            Cfg.ServerUrl = Live;
            // Forces the engine's private static state to Running through reflection, whatever
            // state an earlier test left it in.
            Set(typeof(Engine), "_state", EngineState.Running);
            Engine.NetworkState = NetworkState.NormalConnection;
            Run(new GetPartnerInfoTask());
            if (sync)
                Run(new SyncTask());
            // A second Idle cancels anything the partner-info or sync task left queued, so the
            // test starts with an empty dispatcher.
            Idle();
        }

        public static void Set(Type type, string field, object value)
        {
            // GetField returns null for a missing or public field, so a wrong name surfaces as a
            // NullReferenceException here. A value of the wrong type makes SetValue throw
            // ArgumentException.
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        public static void Wait(Func<bool> done, string what)
        {
            // done() is checked before every 20 ms sleep, so a condition that already holds
            // returns at once. Otherwise the test fails after about 30 s.
            for (var watch = Stopwatch.StartNew(); !done(); Thread.Sleep(20))
                Assert.True(watch.ElapsedMilliseconds < 30000, "timed out waiting for " + what);
        }

        /// <summary>
        /// Matches whole recorded entries: "ShowMainScreen", or "ShowCardScreen:5" for a call with
        /// an argument.
        /// </summary>
        public static void WaitCall(string call) => Wait(() => F.Calls.Contains(call), call);

        public static ApplicationMessage Msg(MessageLogicType type)
        {
            ApplicationMessage message = null;
            // The lambda stores the match as a side effect, so the method returns the latest
            // message of that type seen by the final poll.
            Wait(() => (message = F.Messages.LastOrDefault(m => m.Type == type)) != null, type.ToString());
            return message;
        }

        /// <summary>
        /// A server that answers every request with this XML, encrypted.
        /// </summary>
        public static HttpListener Fake(string xml, out string url)
        {
            // HttpListener prefixes must end with "/", hence the slash added below.
            url = "http://127.0.0.1:" + ServerStandIn.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            // The background loop ignores each request and replies with the same encrypted body.
            // It ends only when GetContext throws, so the caller must stop the returned listener.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.ASCII.GetBytes(Crypto.Encrypt(xml));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }
    }

    /// <summary>
    /// A task running an action; necessary by default, so it leaves the loading indicator alone.
    /// </summary>
    public class Probe : Task
    {
        private readonly Action _action;
        public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

        /// <summary>
        /// Without a name, each probe gets a fresh GUID, so no two probes share a name.
        /// </summary>
        public Probe(Action action, bool necessary = true, string name = null) : base(name ?? Guid.NewGuid().ToString(), necessary)
        {
            _action = action;
        }

        public override void ExecuteTask()
        {
            try
            {
                _action?.Invoke();
            }
            finally
            {
                Done.Set();
            }
        }
    }

    public class Config : IPlatformConfiguration
    {
        public bool IsDebugConfiguration => false;
        public int PartnerId { get; set; }
        public string ServerUrl { get; set; }
        /// <summary>
        /// The key is 32 ASCII bytes and the IV 16, each base64-encoded as the property expects.
        /// </summary>
        public string CryptoKey => Convert.ToBase64String(Encoding.ASCII.GetBytes("0123456789abcdef0123456789abcdef"));
        public string CryptoIv => Convert.ToBase64String(Encoding.ASCII.GetBytes("abcdef9876543210"));
        public string ConnectivityCheckUrl { get; set; }
        public string StoragePath { get; set; }
        /// <summary>
        /// All network checks report false and the device values are fixed, so the backend sees the
        /// same device in every run.
        /// </summary>
        public bool IsCellularDataEnabled() => false;
        public bool IsWiFiEnabled() => false;
        public bool IsConnectedViaWiFi() => false;
        public string GetManufacturer() => "Google";
        public int GetScreenWidthPx() => 720;
    }

    /// <summary>
    /// Records every call as "Member" or "Member:argument", and the messages shown.
    /// </summary>
    public class Front : IFrontend, ILpGoogleAnalyticsTracker
    {
        private readonly List<string> _calls = new List<string>();
        private readonly List<ApplicationMessage> _messages = new List<ApplicationMessage>();

        /// <summary>
        /// Returns a copy taken under the lock, so a polling test can iterate while backend calls
        /// keep appending.
        /// </summary>
        public List<string> Calls
        {
            get { lock (_calls) return _calls.ToList(); }
        }

        public List<ApplicationMessage> Messages
        {
            // Both lists share the _calls lock, so Clear empties them together.
            get { lock (_calls) return _messages.ToList(); }
        }

        public void Clear()
        {
            lock (_calls)
            {
                _calls.Clear();
                _messages.Clear();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the interface member's name. The invariant format records
        /// ShowBankCardInputScreen(12.5m) as "ShowBankCardInputScreen:12.5" whatever the machine's
        /// culture.
        /// </summary>
        private void A(object arg = null, [CallerMemberName] string name = null)
        {
            lock (_calls)
                _calls.Add(arg == null ? name : string.Format(CultureInfo.InvariantCulture, "{0}:{1}", name, arg));
        }

        public void ShowMessage(ApplicationMessage message)
        {
            lock (_calls)
                _messages.Add(message);
        }

        public void ShowLoadingIndicator(string text) => A(text);
        public void HideLoadingIndicator() => A();
        public void ShowSmsAuthorizationScreen(string phone) => A(phone);
        public void ShowExternalRegistrationFormScreen(string phone) => A(phone);
        public void ShowExternalRegistrationStartScreen() => A();
        public void RestartSmsAuthorizationTimer() => A();
        /// <summary>
        /// Only the error type is recorded; the error text is dropped.
        /// </summary>
        public void SetTextFieldError(string error, TextFieldErrorType type) => A(type);
        public void OpenUrl(string url, bool openInFullBrowser) => A(url);
        public void ExitApplication() => A();
        public void UpdateGeofenceZones() => A();
        public ILpGoogleAnalyticsTracker GetLpGoogleAnalyticsTracker() => this;
        public void ShowBillingsListScreen() => A();
        public void ShowBillScreen(Bill bill) => A(bill.Id);
        public void SetLoadingScreenProgressBarValue(int percent) => A(percent);
        public void ShowDigitalLoyaltyCardCode(string code) => A(code);
        public void ShowLoyaltyCardQrCode() => A();
        public void RemoveAllHintsFromLoyaltyValidationScreen() => A();
        public void ShowPopup(string text) => A(text);
        public void ShowMainScreen() => A();
        public void UpdateContent(int updateType) => A(updateType);
        public void ShowCardScreen(int cardId) => A(cardId);
        public void ShowDeliveryMenuScreen() => A();
        public void ShowDeliveryCategoryScreen(int categoryId) => A(categoryId);
        public void ShowBankCardListScreen() => A();
        public void ShowBankCardInputScreen(decimal amount) => A(amount);
        public void ShowCardsPaymentScreen(decimal amount) => A(amount);
        /// <summary>
        /// Recorded as "SendEvent:category/action"; label and value are dropped.
        /// </summary>
        public void SendEvent(string category, string action, string label, long value) => A(category + "/" + action);
        /// <summary>
        /// The per-partner and page-tracking calls below record nothing.
        /// </summary>
        public void SendEventForPartnerId(string category, string action, string trackerId, string label, long value) { }
        public void SetValue(int index, string value) { }
        public void SetValueForPartnerId(int index, string value, string trackerId) { }
        public void TrackPage(string screen) { }
        public void TrackPageForPartnerId(string screen, string trackerId) { }
    }
}
