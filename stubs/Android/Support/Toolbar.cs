// Stand-in for the support library's Toolbar: its navigation (Up) button raises NavigationClick when the host presses it.
using System;
using Android.Content;

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }

        public bool HasNavigation => NavigationClick != null;

        /// <summary>
        /// The resource id is ignored here, and every call sets a blank drawable, whereas Android's
        /// Toolbar loads the drawable that the id names.
        /// </summary>
        public void SetNavigationIcon(int resId) => NavigationIcon = new Android.Graphics.Drawables.Drawable();

        public Android.Graphics.Color TitleTextColor { get; private set; }

        public void SetTitleTextColor(Android.Graphics.Color color) => TitleTextColor = color;

        public void SetTitleTextColor(int color) => TitleTextColor = new Android.Graphics.Color(color);

        /// <summary>The user presses the navigation button.</summary>
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());

        public class NavigationClickEventArgs : EventArgs
        {
        }

        public Android.Views.IMenu Menu { get; } = new Android.StandIn.Menu();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void InflateMenu(int resId) => new Android.Views.MenuInflater(Context).Inflate(resId, Menu);

        /// <summary>The user taps an item of the toolbar's own menu.</summary>
        public void PerformMenuItemClick(Android.Views.IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, Android.Views.IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public Android.Views.IMenuItem Item { get; }
        }
    }
}
