// Device: stand-in for the phone. Starts the app as Android does, runs its UI thread on the main thread, takes typed
// commands from standard input and prints the screen (format and commands: README.md).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Device
{
    public static class Program
    {
        private static bool _quit;
        // A block is due after a command; the next command waits for it.
        private static volatile bool _due = true;
        private static int _printedVersion = -1;
        private static int _records;
        private static string _printed;

        public static void Main(string[] args)
        {
            DeviceHost.DataDir = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
            bool boot = false;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                    DeviceHost.DataDir = args[i + 1];
                else if (args[i] == "--set")
                    DeviceHost.Settings[args[i + 1].Split('=')[0]] = args[i + 1].Substring(args[i + 1].IndexOf('=') + 1);
                else if (args[i] == "--start")
                    boot = args[i + 1] == "boot";
            }
            // The app is the assembly with [ResourceDesigner(IsApplication = true)]; the manifest facts are its attributes.
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                Assembly.LoadFrom(file);
            var types = DeviceHost.AppAssembly.GetTypes();
            var app = (Application)Activator.CreateInstance(types.First(t => t.IsDefined(typeof(ApplicationAttribute))),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
            var launcher = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            DeviceHost.Post(() =>
            {
                app.OnCreate();
                // A phone that has just restarted starts the app's process for the boot broadcast, with no activity.
                if (boot)
                    DeviceHost.Boot();
                else
                    app.StartActivity(new Intent(app, launcher));
            });
            new Thread(ReadCommands) { IsBackground = true }.Start();
            while (!_quit)
            {
                DeviceHost.RunOne(100);
                if (DeviceHost.IsIdle && (_due || DeviceHost.Version != _printedVersion))
                    Print();
            }
            Environment.Exit(0);
        }

        // A command runs once the UI work of the one before has finished.
        private static void ReadCommands()
        {
            string line;
            Drain();
            while ((line = Console.ReadLine()) != null)
            {
                var command = line.Trim();
                if (command.Length == 0)
                    continue;
                int ms;
                if (command.Split(' ')[0] == "wait")
                    Settle(int.TryParse(command.Substring(4), out ms) ? ms : 1500);
                DeviceHost.Post(() => Execute(command));
                Drain();
            }
            DeviceHost.Post(() => _quit = true);
        }

        // Until the UI queue is empty, no intent service is working and the due block is printed.
        private static void Drain()
        {
            while (true)
            {
                var ran = new ManualResetEventSlim();
                DeviceHost.Post(ran.Set);
                ran.Wait();
                if (DeviceHost.IsIdle && !_due)
                    return;
                Thread.Sleep(20);
            }
        }

        // The backend works on its own thread, so idle also means the screen kept still for ms.
        private static void Settle(int ms)
        {
            var still = Stopwatch.StartNew();
            int version = DeviceHost.Version;
            while (still.ElapsedMilliseconds < ms)
            {
                Thread.Sleep(50);
                Drain();
                if (DeviceHost.Version != version)
                {
                    version = DeviceHost.Version;
                    still.Restart();
                }
            }
        }

        private static void Execute(string command)
        {
            var words = command.Split(new[] { ' ' }, 3);
            string arg = words.Length > 1 ? words[1] : null, rest = words.Length > 2 ? words[2] : null;
            var error = Run(words[0], arg, rest, command.Substring(words[0].Length).Trim());
            Console.Out.Write("> " + command + "\n" + (error == null ? "" : "! " + error + "\n"));
            _due = true;
        }

        // Returns an error text or null.
        private static string Run(string verb, string arg, string rest, string all)
        {
            switch (verb)
            {
                case "tap":
                case "check":
                    return Tap(Find(arg, rest), all);
                case "type":
                    var field = Find(arg, null) as TextView;
                    return field == null ? "no field " + arg : DeviceHost.Type(field, rest ?? "") ? null : "not editable " + arg;
                case "backspace":
                    var edited = Find(arg, rest) as TextView;
                    return edited == null ? "no field " + arg : DeviceHost.Backspace(edited) ? null : "not editable " + arg;
                case "back":
                    DeviceHost.Back();
                    return null;
                case "up":
                    DeviceHost.Up();
                    return null;
                case "dialog":
                    return Press(DeviceHost.Dialogs.LastOrDefault() as AlertDialog, all);
                case "notification":
                    if (DeviceHost.Notifications.Count == 0)
                        return "no notification";
                    DeviceHost.Open(DeviceHost.Notifications.Last());
                    return null;
                case "push":
                    DeviceHost.Push(all);
                    return null;
                case "geofence":
                    return DeviceHost.EnterGeofence(all) ? null : "no zone " + all;
                case "boot":
                    DeviceHost.Boot();
                    return null;
                case "network":
                    if (!new[] { "wifi", "mobile", "off" }.Contains(arg))
                        return "no network " + arg;
                    DeviceHost.Network = arg;
                    return null;
                case "start":
                    // As an instrumentation test starts an activity of the app: start <Activity> [name=int …]
                    var intent = new Intent(DeviceHost.App, DeviceHost.AppAssembly.GetTypes().FirstOrDefault(t => t.Name == arg));
                    // Each extra must be name=int and goes in as an int, whereas an Android intent
                    // also takes strings, booleans and other types.
                    foreach (var extra in (rest ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        intent.PutExtra(extra.Split('=')[0], int.Parse(extra.Split('=')[1]));
                    DeviceHost.App.StartActivity(intent);
                    return null;
                case "wait":
                    return null;
                case "quit":
                    _quit = true;
                    return null;
            }
            return "unknown command";
        }

        // target: id name, or name:n for the n-th shown view with that id in tree order (index may also follow as a word).
        private static View Find(string target, string index)
        {
            var parts = (target ?? "").Split(':');
            int n;
            var window = DeviceHost.Dialogs.Count > 0 ? DeviceHost.Dialogs.Last().Window : DeviceHost.Top?.Window;
            if (window == null || !int.TryParse(index ?? (parts.Length > 1 ? parts[1] : "0"), out n))
                return null;
            return Shown(window.DecorView).Where(v => v.Visibility == ViewStates.Visible && Name(v) == parts[0]).ElementAtOrDefault(n);
        }

        // As a finger: the tap goes up to the first view that takes it, or to the list the row is in.
        private static string Tap(View view, string target)
        {
            if (view == null)
                return "no view " + target;
            // A disabled view ends the tap here with an error, whereas on Android a disabled
            // clickable view still takes the touch and just does not click.
            if (!view.Enabled)
                return "disabled " + target;
            for (; view != null; view = view.Parent as View)
            {
                var list = view.Parent as AdapterView;
                if (list != null)
                {
                    int i = Enumerable.Range(0, list.ChildCount).First(c => list.GetChildAt(c) == view);
                    // The row index is passed as both position and id, whereas Android passes the
                    // adapter's item id for that position as the id.
                    list.PerformItemClick(view, i, i);
                    return null;
                }
                if (view.PerformClick() || view is Button)
                    return null;
            }
            return null;
        }

        private static string Press(AlertDialog dialog, string what)
        {
            if (dialog == null)
                return "no dialog";
            foreach (int which in new[] { -1, -2, -3 })
            {
                var button = dialog.GetButton(which);
                if (button != null && (button.Text == what || Name(button) == what))
                {
                    button.PerformClick();
                    return null;
                }
            }
            var list = dialog.ListView;
            for (int i = 0; list != null && i < list.ChildCount; i++)
                if ((list.GetChildAt(i) as TextView)?.Text == what || i.ToString() == what)
                {
                    list.PerformItemClick(list.GetChildAt(i), i, i);
                    return null;
                }
            return "no button or item " + what;
        }

        private static IEnumerable<View> Shown(View view)
        {
            yield return view;
            var group = view as ViewGroup;
            for (int i = 0; group != null && view.Visibility == ViewStates.Visible && i < group.ChildCount; i++)
                foreach (var child in Shown(group.GetChildAt(i)))
                    yield return child;
        }

        private static string Name(View view)
        {
            var name = view.Id == View.NoId ? "id/-" : DeviceHost.NameOf(view.Id);
            return name != null && name.StartsWith("id/") ? name.Substring(3) : view.Id.ToString();
        }

        // Prints only when the text differs from the last block, or after a command.
        private static void Print()
        {
            _printedVersion = DeviceHost.Version;
            var text = new StringBuilder("== screen ").Append(DeviceHost.Top == null ? "none" : DeviceHost.Top.GetType().Name).Append('\n');
            var bar = (DeviceHost.Top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
            if (!string.IsNullOrEmpty(bar?.Title))
                text.Append("title ").Append(Quote(bar.Title)).Append('\n');
            if (DeviceHost.Top != null)
                Walk(DeviceHost.Top.Window.DecorView, 0, -1, text);
            foreach (var dialog in DeviceHost.Dialogs)
                Walk(dialog.Window.DecorView, 0, -1, text.Append("== dialog\n"));
            foreach (var n in DeviceHost.Notifications)
                text.Append("== notification ").Append(n.Id).Append(' ').Append(Quote(n.Title)).Append(' ').Append(Quote(n.Text)).Append('\n');
            // Records (analytics, opened links) since the block of the command before: a command's block has them all.
            string[] records;
            lock (DeviceHost.Records)
                records = DeviceHost.Records.ToArray();
            foreach (var record in records.Skip(_records))
                text.Append("== record ").Append(record).Append('\n');
            var block = text.Append("== end\n").ToString();
            if (block == _printed && !_due)
                return;
            Console.Out.Write(block);
            _printed = block;
            if (_due)
                _records = records.Length;
            _due = false;
        }

        // Views without id or text are left out (their children move up); nothing below a hidden view is shown.
        private static void Walk(View view, int depth, int row, StringBuilder text)
        {
            var line = Describe(view, row);
            if (line != null)
                text.Append(' ', depth * 2).Append(line).Append('\n');
            var group = view as ViewGroup;
            for (int i = 0; group != null && view.Visibility == ViewStates.Visible && i < group.ChildCount; i++)
                Walk(group.GetChildAt(i), line == null ? depth : depth + 1, view is AdapterView || view is RecyclerView ? i : -1, text);
        }

        private static string Describe(View view, int row)
        {
            var label = view as TextView;
            var input = view as TextInputLayout;
            if (view.Id == View.NoId && label == null && row < 0)
                return null;
            var line = new StringBuilder(row < 0 ? "" : "#" + row + " ").Append(Name(view)).Append(' ').Append(view.GetType().Name);
            if (label != null)
                line.Append(label.Text.Length == 0 && label.Hint != null ? " hint " + Quote(label.Hint) : " " + Quote(label.Text));
            if (input != null && input.Error != null)
                line.Append(" error ").Append(Quote(input.Error));
            if ((view as ImageView)?.Drawable != null)
                line.Append(" image");
            if (view is ProgressBar)
                line.Append(" progress ").Append(((ProgressBar)view).Progress);
            if (view.Visibility != ViewStates.Visible)
                line.Append(' ').Append(view.Visibility.ToString().ToLowerInvariant());
            if (!view.Enabled)
                line.Append(" disabled");
            if (view is CompoundButton)
                line.Append(((CompoundButton)view).Checked ? " checked" : " unchecked");
            return line.ToString();
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }
    }
}
