// Stand-in for Android.App.Activity: the lifecycle the host drives and the calls an activity makes on itself.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Activity : ContextThemeWrapper
    {
        public enum LifeState { None, Destroyed, Created, Stopped, Started, Paused, Resumed }

        public LifeState State { get; private set; }
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public Window Window { get; } = new Window();
        public virtual ActionBar ActionBar { get; } = new ActionBar();
        public string Title { get; set; }

        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// OnCreate always gets a null bundle in this stub, even after Recreate, unlike Android,
        /// which hands a recreated activity its saved state.
        /// </summary>
        internal void PerformCreate() { State = LifeState.Created; Application.UseAppOf(this); OnCreate(null); }
        internal void PerformStart() { State = LifeState.Started; OnStart(); }
        internal void PerformRestart() { OnRestart(); PerformStart(); PerformResume(); }
        internal void PerformResume() { State = LifeState.Resumed; OnResume(); if (optionsMenu == null) Host.Loop.PostDelayed(() => _ = OptionsMenu, TimeSpan.Zero); }
        internal void PerformPause() { if (State != LifeState.Resumed) return; State = LifeState.Paused; OnPause(); }
        internal void PerformStop() { if (State < LifeState.Started) return; State = LifeState.Stopped; OnStop(); }
        internal void PerformDestroy() { State = LifeState.Destroyed; OnDestroy(); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void MarkFinishing() => IsFinishing = true;

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Host.Finish(this);
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartFrom(this, intent, requestCode);

        public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public bool MoveTaskToBack(bool nonRoot)
        {
            Host.MoveToBack(this);
            return true;
        }

        /// <summary>The views the activity shows (set by SetContentView).</summary>
        public View ContentView { get; private set; }

        public View CurrentFocus { get; internal set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public void SetContentView(View view)
        {
            ContentView = view;
            CurrentFocus = null;
        }

        public View FindViewById(int id) => ContentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>Destroys this activity and makes it anew with the same intent (after a configuration change).</summary>
        public void Recreate() => Host.Recreate(this);

        public ComponentName ComponentName => new ComponentName(PackageName, GetType().FullName);

        /// <summary>
        /// This stub always posts the action to the loop, unlike Android, which runs it at once
        /// when called on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Host.Loop.PostDelayed(action, TimeSpan.Zero);

        public Permission CheckSelfPermission(string permission) =>
            Host.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        public void RequestPermissions(string[] permissions, int requestCode) => Host.RequestPermissions(this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => Host.ShouldShowRationale(permission);

        /// <summary>The user is leaving for Home; this device has no Home key, so nothing calls it.</summary>
        protected virtual void OnUserLeaveHint() { }

        public virtual void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Android.Content.Res.Configuration newConfig) { }

        /// <summary>This device shows no picture-in-picture window.</summary>
        public bool EnterPictureInPictureMode(PictureInPictureParams parameters) => false;

        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        IMenu optionsMenu;

        /// <summary>The action bar's menu, made by OnCreateOptionsMenu after the activity resumes (or when first asked for).</summary>
        public IMenu OptionsMenu
        {
            get
            {
                if (optionsMenu == null && State >= LifeState.Created && !IsFinishing)
                {
                    optionsMenu = new Android.StandIn.Menu();
                    OnCreateOptionsMenu(optionsMenu);
                }
                return optionsMenu;
            }
        }

        public void InvalidateOptionsMenu()
        {
            optionsMenu = null;
            Host.Loop.PostDelayed(() => _ = OptionsMenu, TimeSpan.Zero);
        }

        public FragmentManager FragmentManager { get; }

        /// <summary>Finishes this activity and those below it in the task.</summary>
        public void FinishAffinity()
        {
            foreach (var a in Host.Activities.TakeWhile(a => a != this).Append(this).ToList()) a.Finish();
        }

        public Activity() { FragmentManager = new FragmentManager(this); }
    }

    public class PictureInPictureParams : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The ratio is ignored in this stub, unlike Android, where the built params carry it.
            /// </summary>
            public Builder SetAspectRatio(Android.Util.Rational ratio) => this;
            public PictureInPictureParams Build() => new PictureInPictureParams();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool SupportsPictureInPicture { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}
