// Stand-in for the support library's DrawerLayout: a layout whose drawer is open or closed.
using System.Collections.Generic;
using Android.Content;

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : Android.Views.ViewGroup
    {
        readonly HashSet<int> open = new HashSet<int>();

        public DrawerLayout(Context context) : base(context) { }

        public bool IsDrawerOpen(int gravity) => open.Contains(gravity);

        public void OpenDrawer(int gravity) => open.Add(gravity);

        public void CloseDrawer(int gravity) => open.Remove(gravity);

        /// <summary>
        /// The color is ignored here, while the real layout tints the content behind an open drawer
        /// with it.
        /// </summary>
        public void SetScrimColor(Android.Graphics.Color color) { }
    }

    public static class GravityCompat
    {
        public const int Start = 0x800003;
        public const int End = 0x800005;
    }
}

namespace Android.Support.V4.View
{
    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(Android.Views.IMenuItem item) => item.ActionView;
    }
}
