using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Frontend.Tests
{
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// The LpServer stand-in on a free port of 127.0.0.1, shared by the tests; its output (SMS codes) is kept.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        private readonly Process _server;
        private readonly List<string> _output = new List<string>();

        public string Url { get; } = "http://127.0.0.1:" + FreePort();

        public ServerFixture()
        {
            var listening = new ManualResetEventSlim();
            _server = Phone.Start("LpServer", "--urls " + Url);
            _server.OutputDataReceived += (s, e) =>
            {
                lock (_output)
                    _output.Add(e.Data ?? "");
                if (e.Data != null && e.Data.StartsWith("LpServer listening"))
                    listening.Set();
            };
            _server.BeginOutputReadLine();
            Assert.True(listening.Wait(60000), "LpServer did not start");
        }

        /// <summary>
        /// The last SMS code the server printed for the phone.
        /// </summary>
        public string SmsCode(string phone)
        {
            lock (_output)
                return _output.Last(l => l.StartsWith("SMS to " + phone + ": ")).Split(' ').Last();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _server.Kill(true);
        }
    }

    /// <summary>
    /// One phone (a Device process) with the app installed in its own storage folder; commands go in, screens come out.
    /// </summary>
    public class Phone : IDisposable
    {
        private readonly Process _device;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public string Data { get; }
        public string Screen { get; private set; }

        public Phone(string serverUrl, string data = null, params string[] settings)
        {
            Data = data ?? Directory.CreateTempSubdirectory("phone").FullName;
            var args = "--data " + Data + " --set server_url=" + serverUrl + string.Concat(settings.Select(s => " --set " + s));
            _device = Start("Device", args);
            _device.OutputDataReceived += (s, e) => _lines.Add(e.Data ?? "== exit");
            _device.ErrorDataReceived += (s, e) => { };
            _device.BeginOutputReadLine();
            _device.BeginErrorReadLine();
        }

        /// <summary>
        /// Runs `dotnet <name>.dll` from the build output (beside the tests with --artifacts-path, else in the project).
        /// </summary>
        internal static Process Start(string name, string args)
        {
            string root = Root();
            string dll = new[] { Path.Combine(AppContext.BaseDirectory, "..", ".."), Path.Combine(root, "stubs", name, "bin") }
                .Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, name + ".dll", SearchOption.AllDirectories)).First();
            var info = new ProcessStartInfo("dotnet", dll + " " + args)
            {
                RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            return Process.Start(info);
        }

        private static string Root([CallerFilePath] string file = null)
        {
            string dir = Path.GetDirectoryName(file);
            while (!File.Exists(Path.Combine(dir, "LoyaltyApp.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Sends a command and returns the screen printed after it (also kept in Screen).
        /// </summary>
        public string Do(string command)
        {
            _device.StandardInput.WriteLine(command);
            string line;
            while ((line = Next()) != "> " + command)
            {
            }
            var block = new StringBuilder();
            while ((line = Next()) != "== end")
                block.AppendLine(line);
            return Screen = block.ToString();
        }

        private string Next()
        {
            Assert.True(_lines.TryTake(out string line, 120000), "the device printed nothing");
            Assert.False(line == "== exit", "the device stopped");
            return line;
        }

        /// <summary>
        /// Waits until the screen shows the text (a minute at most) and returns it.
        /// </summary>
        public string WaitFor(string text)
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!Do("wait").Contains(text))
                Assert.True(DateTime.Now < until, "never shown: " + text + "\n" + Screen);
            return Screen;
        }

        /// <summary>
        /// A first launch: English, the first city, the slideshow to its end, then the main screen.
        /// </summary>
        public string ToMainScreen()
        {
            WaitFor("Choose your language");
            Do("dialog English");
            WaitFor("Choose your city");
            Do("dialog 0");
            for (int i = 0; i < 5; i++)
                Do("tap slideshow_page");
            Do("tap slideshow_button");
            return WaitFor("== screen MainScreenActivity");
        }

        public void Dispose()
        {
            if (!_device.HasExited)
                _device.Kill(true);
        }
    }
}
