using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Frontend.Tests
{
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<ServerFixture>
    {
    }

    public class ServerFixture : ServerStandIn
    {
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
        /// <summary>
        /// What the device printed on its own before the last command was echoed (screens that changed meanwhile).
        /// </summary>
        public string Before { get; private set; }

        /// <summary>
        /// Each setting is name=value (a string setting of the app) or a device option such as "--start boot".
        /// </summary>
        public Phone(string serverUrl, string data = null, params string[] settings)
        {
            Data = data ?? Directory.CreateTempSubdirectory("phone").FullName;
            var args = "--data " + Data + " --set server_url=" + serverUrl + string.Concat(settings.Select(s => (s.StartsWith("--") ? " " : " --set ") + s));
            _device = ServerStandIn.Start("Device", args);
            _device.OutputDataReceived += (s, e) => _lines.Add(e.Data ?? "== exit");
            _device.ErrorDataReceived += (s, e) => { };
            _device.BeginOutputReadLine();
            _device.BeginErrorReadLine();
        }

        /// <summary>
        /// Sends a command and returns the screen printed after it (also kept in Screen).
        /// </summary>
        public string Do(string command)
        {
            _device.StandardInput.WriteLine(command);
            string line;
            var before = new StringBuilder();
            while ((line = Next()) != "> " + command)
                before.AppendLine(line);
            Before = before.ToString();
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
        /// Waits until the screen shows the text (a minute at most) and returns it. The SMS screen counts down every second,
        /// so a plain wait never finds it still; "wait 500" does.
        /// </summary>
        public string WaitFor(string text, string wait = "wait")
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!Do(wait).Contains(text))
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

        /// <summary>
        /// A first launch to the main screen; the welcome points message is closed.
        /// </summary>
        public string ToMainScreenWithWelcomeClosed()
        {
            if (!ToMainScreen().Contains("tvDialogPoints"))
                WaitFor("tvDialogPoints");
            return Do("tap llDialogParent");
        }

        public void Dispose()
        {
            if (!_device.HasExited)
                _device.Kill(true);
        }
    }
}
