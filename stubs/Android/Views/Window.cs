// Stand-in for Android.Views.Window and the system UI flags an activity sets on its decor view.
using System;

namespace Android.Views
{
    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        LayoutStable = 0x100,
        Immersive = 0x800,
        ImmersiveSticky = 0x1000,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View();

        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }

    public partial class View : Java.Lang.Object
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public int BackgroundColor { get; private set; }
        /// <summary>
        /// Only records the color. Android's setBackgroundColor also replaces Background with a
        /// ColorDrawable, but here Background stays as it was.
        /// </summary>
        public virtual void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;
    }
}
