// Stand-in for the Android system: the activity back stack, the main loop, and what the device records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.StandIn
{
    /// <summary>
    /// The device as the apps see it. Activities start and finish through the queue, in order, the way
    /// Android delivers them; the host (or a test) pumps the queue.
    /// </summary>
    public static class Host
    {
        public static UiLoop Loop { get; private set; } = new UiLoop();
        public static Thread UiThread { get; private set; }

        /// <summary>The back stack, bottom first.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<Intent> StartedIntents = new List<Intent>();
        public static readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<Intent> Broadcasts = new List<Intent>();
        public static bool NetworkAvailable = true;
        public static bool InBackground { get; internal set; }

        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        static readonly Dictionary<string, int> denials = new Dictionary<string, int>();
        public static (Activity activity, string[] permissions, int requestCode)? PendingPermissionRequest { get; private set; }

        public static Activity Current => Activities.LastOrDefault(a => !a.IsFinishing);

        /// <summary>Forgets every activity, dialog and record, as a fresh boot would; work the old run still posts goes to its old loop, which nothing runs.</summary>
        public static void Reset()
        {
            Loop = new UiLoop();
            EnsureUiThread();
            foreach (var a in Activities.ToList()) a.MarkFinishing();
            Activities.Clear();
            StartedIntents.Clear();
            Dialogs.Clear();
            Toasts.Clear();
            Broadcasts.Clear();
            GrantedPermissions.Clear();
            denials.Clear();
            PendingPermissionRequest = null;
            NetworkAvailable = true;
            InBackground = false;
            Resetting?.Invoke();
        }

        /// <summary>Other parts of the stand-in clear their own state here.</summary>
        public static event Action Resetting;

        public static void EnsureUiThread()
        {
            // The UI thread becomes whichever thread last called in here, unlike Android, whose
            // main thread stays the same for the life of the process.
            UiThread = Thread.CurrentThread;
            if (SynchronizationContext.Current != Loop) SynchronizationContext.SetSynchronizationContext(Loop);
        }

        public static Type FindType(string className)
        {
            // The apps' assemblies sit beside the host and load on first use, so load them to look inside.
            foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "App4*.dll"))
                System.Reflection.Assembly.Load(System.IO.Path.GetFileNameWithoutExtension(file));
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(className, false);
                if (t != null) return t;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.Name == className && typeof(Activity).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Starts an activity as the launcher or an intent would, then runs what is due.</summary>
        public static Activity Start(string className, Intent intent = null)
        {
            var type = FindType(className) ?? throw new ArgumentException("No activity class " + className);
            return Start(type, intent);
        }

        public static Activity Start(Type type, Intent intent = null)
        {
            EnsureUiThread();
            InBackground = false;
            intent = intent ?? new Intent();
            intent.ActivityType = type;
            Deliver(null, intent, -1);
            RunPending();
            return Current;
        }

        /// <summary>
        /// An intent with no activity class starts nothing here: it is recorded, and Pictures keeps
        /// it only if it is a camera or chooser request made for a result. Android would instead
        /// hand it to another app, or throw ActivityNotFoundException when no app can take it.
        /// </summary>
        internal static void StartFrom(Activity caller, Intent intent, int requestCode)
        {
            StartedIntents.Add(intent);
            if (intent.ActivityType == null) { Pictures.Request(caller, intent, requestCode); return; }
            Loop.PostDelayed(() => Deliver(caller, intent, requestCode), TimeSpan.Zero);
        }

        static void Deliver(Activity caller, Intent intent, int requestCode)
        {
            var flags = intent.Flags;
            if ((flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in Activities.ToList()) Destroy(a);
            }
            else if ((flags & ActivityFlags.ClearTop) != 0)
            {
                int at = Activities.FindIndex(a => a.GetType() == intent.ActivityType && !a.IsFinishing);
                if (at >= 0) foreach (var a in Activities.Skip(at).ToList()) Destroy(a);
            }
            var previous = Current;
            // A new instance is always created, because launch modes and the single-top flag are
            // not read. On Android, a singleTop activity already on top would get the intent
            // through onNewIntent instead.
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            Activities.Add(activity);
            previous?.PerformPause();
            activity.PerformCreate();
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            if (activity.IsFinishing) Remove(activity);
            else previous?.PerformStop();
            // An activity declared NoHistory leaves the stack once another one covers it.
            if (previous != null && !activity.IsFinishing && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) previous.Finish();
        }

        internal static void Recreate(Activity old)
        {
            Loop.PostDelayed(() =>
            {
                int at = Activities.IndexOf(old);
                if (at < 0 || old.IsFinishing) return;
                Destroy(old);
                var activity = (Activity)Activator.CreateInstance(old.GetType());
                activity.Intent = old.Intent;
                activity.Caller = old.Caller;
                activity.RequestCode = old.RequestCode;
                Activities.Insert(at, activity);
                activity.PerformCreate();
                if (activity.IsFinishing) { Remove(activity); return; }
                activity.PerformStart();
                if (Activities.LastOrDefault() == activity) activity.PerformResume();
            }, TimeSpan.Zero);
        }

        internal static void Finish(Activity activity)
        {
            Loop.PostDelayed(() => Remove(activity), TimeSpan.Zero);
        }

        static void Remove(Activity activity)
        {
            if (!Activities.Contains(activity)) return;
            bool wasTop = Activities.LastOrDefault() == activity;
            Destroy(activity);
            if (activity.RequestCode >= 0 && activity.Caller != null && Activities.Contains(activity.Caller))
                activity.Caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            var top = Activities.LastOrDefault();
            if (wasTop && top != null && !top.IsFinishing && !InBackground) top.PerformRestart();
        }

        static void Destroy(Activity activity)
        {
            activity.MarkFinishing();
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Owner == activity);
            if (activity.State >= Activity.LifeState.Resumed) activity.PerformPause();
            if (activity.State >= Activity.LifeState.Started) activity.PerformStop();
            if (activity.State >= Activity.LifeState.Created) activity.PerformDestroy();
        }

        /// <summary>The device's Back key, delivered to the top activity.</summary>
        public static void Back()
        {
            EnsureUiThread();
            Current?.OnBackPressed();
            RunPending();
        }

        internal static void MoveToBack(Activity activity)
        {
            // The activity argument is ignored, and the current top activity is paused and
            // stopped. On Android, the call moves the whole task that holds the calling activity
            // behind others.
            InBackground = true;
            var top = Current;
            if (top == null) return;
            top.PerformPause();
            top.PerformStop();
        }

        /// <summary>Runs all queued work that is due now.</summary>
        public static void RunPending()
        {
            EnsureUiThread();
            int guard = 0;
            while (Loop.RunOne() && ++guard < 100000) { }
        }

        /// <summary>Pumps the loop for the given time, running timers and async continuations as they fall due.</summary>
        public static void Run(TimeSpan time)
        {
            EnsureUiThread();
            var end = DateTime.UtcNow + time;
            while (true)
            {
                RunPending();
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) break;
                Loop.Wait(left);
            }
        }

        /// <summary>Pumps until the condition holds or the time is up; says whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            EnsureUiThread();
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (condition()) return true;
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return false;
                Loop.Wait(left < TimeSpan.FromMilliseconds(20) ? left : TimeSpan.FromMilliseconds(20));
            }
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // Every request waits for AnswerPermissions, even for permissions already granted,
            // which Android answers at once without asking the user. A second request replaces any
            // request still pending.
            PendingPermissionRequest = (activity, permissions, requestCode);
        }

        /// <summary>The user answers the pending permission request.</summary>
        public static void AnswerPermissions(bool allow)
        {
            var request = PendingPermissionRequest ?? throw new InvalidOperationException("No permission request is pending");
            PendingPermissionRequest = null;
            foreach (var p in request.permissions)
            {
                if (allow) GrantedPermissions.Add(p);
                else denials[p] = denials.TryGetValue(p, out var n) ? n + 1 : 1;
            }
            var results = request.permissions.Select(p => GrantedPermissions.Contains(p) ? Permission.Granted : Permission.Denied).ToArray();
            request.activity.OnRequestPermissionsResult(request.requestCode, request.permissions, results);
            RunPending();
        }

        /// <summary>After one denial the app may explain itself; after a second, Android stops asking.</summary>
        internal static bool ShouldShowRationale(string permission) =>
            !GrantedPermissions.Contains(permission) && denials.TryGetValue(permission, out var n) && n == 1;
    }
}
