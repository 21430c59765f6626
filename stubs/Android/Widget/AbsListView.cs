// Stand-in for Android.Widget.AbsListView and the long press on an adapter view's row: the whole list is one screen, so every row is visible.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public partial class AdapterView
    {
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        protected bool RaiseItemLongClick(View row, int position, long id)
        {
            if (ItemLongClick == null) return false;
            // Once a handler exists, this always returns true, even if the handler sets Handled to
            // false. Xamarin.Android returns the handler's Handled instead.
            ItemLongClick(this, new ItemLongClickEventArgs(true, this, row, position, id));
            return true;
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled; Parent = parent; View = view; Position = position; Id = id;
            }

            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        View emptyView;

        protected AbsListView(Context context) : base(context) { }

        /// <summary>
        /// Nothing raises this event, so scroll-state listeners are never called.
        /// </summary>
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public abstract int Count { get; }

        public int LastVisiblePosition => Count - 1;
        public bool IsScrollContainer => true;
        public int VerticalScrollbarWidth => 0;
        public int DividerHeight { get; set; }

        public void SetScrollContainer(bool isScrollContainer) { }

        /// <summary>Shown in place of the list while the list has no rows.</summary>
        public View EmptyView
        {
            get => emptyView;
            set { emptyView = value; UpdateEmptyView(); }
        }

        protected void UpdateEmptyView()
        {
            if (emptyView == null) return;
            emptyView.Visibility = Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            Visibility = Count == 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }
}
