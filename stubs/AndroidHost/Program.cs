// Stand-in for the device: starts a launcher activity and drives it with typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.StandIn;

namespace AndroidHost
{
    public static class Program
    {
        /// <summary>Each part of the screen that can describe the current activity adds a renderer here (null = nothing to show).</summary>
        public static readonly List<Func<Activity, string>> Renderers = new List<Func<Activity, string>>();

        static readonly Dictionary<string, List<Func<string[], bool>>> commands = new Dictionary<string, List<Func<string[], bool>>>();
        static int toastsShown;

        /// <summary>Adds a handler for a typed verb; handlers are tried in turn until one takes the command.</summary>
        public static void On(string verb, Func<string[], bool> handler)
        {
            if (!commands.TryGetValue(verb, out var list)) commands[verb] = list = new List<Func<string[], bool>>();
            list.Add(handler);
        }

        static bool registered;

        public static void Register()
        {
            if (registered) return;
            registered = true;
            On("back", a => { Host.Back(); return true; });
            On("dialog", a =>
            {
                var dialog = Host.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("No dialog is showing");
                dialog.Click(string.Join(" ", a));
                return true;
            });
            On("allow", a => { Host.AnswerPermissions(true); return true; });
            On("deny", a => { Host.AnswerPermissions(false); return true; });
            On("wait", a => { Host.Run(TimeSpan.FromMilliseconds(a.Length > 0 ? int.Parse(a[0]) : 500)); return true; });
            On("network", a => { Host.NetworkAvailable = a.Length == 0 || a[0] != "off"; return true; });
            On("start", a =>
            {
                var intent = new Android.Content.Intent();
                foreach (var pair in a.Skip(1))
                {
                    int eq = pair.IndexOf('=');
                    intent.PutExtra(pair.Substring(0, eq), pair.Substring(eq + 1));
                }
                Host.Start(a[0], intent);
                return true;
            });
            FormsScreen.Register();
            GameScreen.Register();
            LocationCommand.Register();
            MenuCommands.Register();
            PushCommands.Register();
            CamCommands.Register();
            PictureCommands.Register();
            ActivityScreen.Register();
            MapCommands.Register();
            WebViewScreen.Register();
        }

        /// <summary>Runs one typed command line; returns what went wrong, or null.</summary>
        public static string Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            if (!commands.TryGetValue(parts[0], out var handlers)) return "unknown command: " + parts[0];
            var args = parts.Skip(1).ToArray();
            try
            {
                bool done = handlers.Any(h => h(args));
                Host.RunPending();
                return done ? null : "nothing here takes: " + line;
            }
            catch (Exception e)
            {
                Host.RunPending();
                return "error: " + (e.InnerException ?? e).Message;
            }
        }

        /// <summary>The current screen as text.</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            var activity = Host.Current;
            if (Host.InBackground) text.AppendLine("(the app is in the background)");
            if (activity == null) text.AppendLine("(no activity)");
            else
            {
                text.AppendLine($"== {activity.GetType().FullName} ==");
                foreach (var render in Renderers)
                {
                    var part = render(activity);
                    if (!string.IsNullOrEmpty(part)) text.Append(part);
                }
            }
            foreach (var dialog in Host.Dialogs) text.AppendLine(dialog.ToString());
            if (Host.PendingPermissionRequest is { } request) text.AppendLine("Permission asked: " + string.Join(", ", request.permissions) + " (allow/deny)");
            foreach (var toast in Host.Toasts.Skip(toastsShown)) text.AppendLine("Toast: " + toast);
            toastsShown = Host.Toasts.Count;
            return text.ToString();
        }

        const string Help = "commands: show, back, dialog BUTTON, allow, deny, wait MS, network on|off, start CLASS [key=value ...], location LAT LON [gps|network], quit;\n" +
            "Forms pages: tap NAME|TEXT, row LIST INDEX (or GROUP.INDEX), flyout;\n" +
            "Android screens: click ID|TEXT, type ID TEXT, row [LIST] INDEX, swipe [PAGER] [back], up; see README for the rest";

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: AndroidHost <launcher activity class>");
                return 2;
            }
            Register();
            Host.Start(args[0]);
            Console.Write(Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line == "help") { Console.WriteLine(Help); continue; }
                if (line != "show")
                {
                    var error = Execute(line);
                    if (error != null) Console.WriteLine(error);
                }
                Console.Write(Show());
            }
            return 0;
        }
    }
}
