// Part of the stand-in for Android.App.Dialog: a dialog that shows a layout of its own (a bottom sheet); the host shows its views and clicks them.
// A dialog of a destroyed activity throws WindowManagerBadTokenException when shown, as on a device.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public partial class Dialog
    {
        /// <summary>Dialogs with a layout that are showing, newest last.</summary>
        public static readonly List<Dialog> Showing = new List<Dialog>();

        static Dialog() => Host.Resetting += Showing.Clear;

        readonly Context context;

        protected Dialog() { }

        public Dialog(Context context, int themeResId) { this.context = context; }

        public Context Context => context;
        public View ContentView { get; private set; }
        public Window Window { get; } = new Window();
        public bool Cancelable { get; private set; } = true;

        public void SetContentView(int layoutResID) => ContentView = new LayoutInflater(context).Inflate(layoutResID, null);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public virtual void Show()
        {
            CheckWindow(context);
            if (!Showing.Contains(this)) Showing.Add(this);
        }

        /// <summary>As on Android, a dialog of an activity that is gone has no window to show in.</summary>
        protected static void CheckWindow(Context owner)
        {
            if (owner is Activity activity && activity.State == Activity.LifeState.Destroyed) throw new WindowManagerBadTokenException();
        }

        public void Hide() => Showing.Remove(this);

        public void Dismiss() => Showing.Remove(this);

        /// <summary>A showing dialog of this activity, newest first.</summary>
        public static Dialog Top(Activity activity) => Showing.LastOrDefault(d => d.context == activity);
    }
}

namespace Android.Views
{
    [System.Flags]
    public enum GravityFlags
    {
        Left = 0x03,
        Right = 0x05,
        Center = 0x11,
        Top = 0x30,
        Bottom = 0x50,
    }

    public class WindowManagerBadTokenException : Java.Lang.Exception
    {
    }

    /// <summary>A dialog window's size and place; this device's screen shows dialogs as text, so they change nothing.</summary>
    public static class WindowLayout
    {
        public static void SetLayout(this Window window, int width, int height) { }

        public static void SetGravity(this Window window, GravityFlags gravity) { }
    }
}
