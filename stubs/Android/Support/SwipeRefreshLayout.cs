// Stand-in for the support library's SwipeRefreshLayout: the host pulls to refresh (raises Refresh); Refreshing shows the spinner.
using System;
using Android.Content;

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : Android.Views.ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public void SetColorSchemeColors(params int[] colors) { }

        /// <summary>The user pulls the list down.</summary>
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
