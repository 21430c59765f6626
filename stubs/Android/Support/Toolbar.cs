// Stand-in for the support library's Toolbar: its navigation (Up) button raises NavigationClick when the host presses it.
using System;
using Android.Content;

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public int NavigationIcon { get; private set; }

        public bool HasNavigation => NavigationClick != null;

        public void SetNavigationIcon(int resId) => NavigationIcon = resId;

        public Android.Graphics.Color TitleTextColor { get; private set; }

        public void SetTitleTextColor(Android.Graphics.Color color) => TitleTextColor = color;

        /// <summary>The user presses the navigation button.</summary>
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());

        public class NavigationClickEventArgs : EventArgs
        {
        }
    }
}
