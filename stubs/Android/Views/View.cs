// Stand-in for Android.Views.View and ViewGroup: views hold their state, raise the events the host gives them, and find each other by id.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum Keycode
    {
        Enter = 66,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public float RawX { get; set; }
    }

    public partial class View
    {
        public View() { }

        public View(Context context) { Context = context; }

        public Context Context { get; internal set; }
        public int Id { get; set; }
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; }
        public int BackgroundResource { get; private set; }
        /// <summary>
        /// Here this is always null, unlike Android, where an attached view returns its window's
        /// token.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;

        public event EventHandler Click;
        public event EventHandler<KeyEventArgs> KeyPress;

        public bool HasClickHandler => Click != null || clickListener != null;

        public bool IsFocused => (Context as Android.App.Activity)?.CurrentFocus == this;

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        public void SetPadding(int left, int top, int right, int bottom) { }

        public void SetScrollContainer(bool isScrollContainer) { }

        /// <summary>
        /// Here focus moves even to a view that is not Focusable or not visible, and the result is
        /// always true, whereas Android refuses such views and returns false.
        /// </summary>
        public bool RequestFocus()
        {
            if (Context is Android.App.Activity activity) MoveFocus(activity, this);
            return true;
        }

        public bool RequestFocusFromTouch() => RequestFocus();

        public void ClearFocus()
        {
            if (Context is Android.App.Activity activity && activity.CurrentFocus == this) MoveFocus(activity, null);
        }

        /// <summary>The user taps the view.</summary>
        public bool PerformClick()
        {
            // Here a disabled view ignores the call, but Android's performClick calls the listener
            // even when the view is disabled, since only touch handling checks Enabled.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return HasClickHandler;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        /// <summary>A view class reads its own attributes from the layout XML here.</summary>
        internal virtual void ReadAttributes(System.Xml.Linq.XElement element, Android.StandIn.AppResources app) { }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>This view and the views inside it, in layout order.</summary>
        public virtual IEnumerable<View> Tree() { yield return this; }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public partial class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public virtual void AddView(View child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public override View FindViewById(int id) => Tree().FirstOrDefault(v => v.Id == id);

        public override IEnumerable<View> Tree() => new[] { (View)this }.Concat(children.ToList().SelectMany(c => c.Tree()));
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public enum ShowFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2,
    }

    /// <summary>The device has no on-screen keyboard; the host types into fields directly.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, int flags) => false;

        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) => false;
    }
}
