using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// The LpServer stand-in on a free port of 127.0.0.1 (or the given address); its output, where the SMS codes it
    /// sends are printed, is kept.
    /// </summary>
    public class ServerStandIn : IDisposable
    {
        private readonly Process _server;
        private readonly List<string> _output = new List<string>();

        public string Url { get; }

        public ServerStandIn(string url = null)
        {
            Url = url ?? "http://127.0.0.1:" + FreePort();
            var listening = new ManualResetEventSlim();
            _server = Start("LpServer", "--urls " + Url);
            _server.OutputDataReceived += (s, e) =>
            {
                lock (_output)
                    _output.Add(e.Data ?? "");
                if (e.Data != null && e.Data.StartsWith("LpServer listening"))
                    listening.Set();
            };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            Assert.True(listening.Wait(60000), "LpServer did not start");
        }

        /// <summary>
        /// The last SMS code the server printed for the phone (waiting for it a while).
        /// </summary>
        public string SmsCode(string phone)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
            {
                lock (_output)
                {
                    string line = _output.LastOrDefault(l => l.StartsWith("SMS to " + phone + ": "));
                    if (line != null)
                        return line.Substring(line.LastIndexOf(' ') + 1);
                }
            }
            throw new TimeoutException("no SMS to " + phone);
        }

        /// <summary>
        /// From now on the card gateway approves ("approve") or declines ("decline") payments.
        /// </summary>
        public void Gateway(string verdict)
        {
            using (var http = new HttpClient())
                http.PostAsync(Url + "/test/gateway/" + verdict, null).Result.EnsureSuccessStatusCode();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs `dotnet name.dll` from the build output (beside the tests with --artifacts-path, else in the project).
        /// </summary>
        public static Process Start(string name, string args)
        {
            string dll = new[] { Path.Combine(AppContext.BaseDirectory, "..", ".."), Path.Combine(Root(), "stubs", name, "bin") }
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

        public void Dispose()
        {
            _server.Kill(true);
        }
    }
}
