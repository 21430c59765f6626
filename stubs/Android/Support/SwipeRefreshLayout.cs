// Stand-in for the support library's SwipeRefreshLayout: the host's pull-down raises Refresh and shows the spinner until the app clears it.
using System;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public void SetColorSchemeColors(params int[] colors) { }

        /// <summary>The user pulls the content down.</summary>
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
