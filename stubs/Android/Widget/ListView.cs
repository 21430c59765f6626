// Stand-in for Android.Widget.ListView and its adapters: rows come from the adapter's GetView, and the host taps them by position.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = this[position];
            return item as Java.Lang.Object ?? new JavaObject(item);
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        protected void RaiseItemClick(View row, int position, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, id));
    }

    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    /// <summary>A scrolling list; this device shows every row at once, so it never scrolls.</summary>
    public class AbsListView : AdapterView
    {
        public AbsListView(Context context) : base(context) { }

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public bool IsScrollContainer => false;

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }

        View emptyView;

        /// <summary>Shown instead of the list while the adapter has no rows (set after the adapter, as the screens do).</summary>
        public View EmptyView
        {
            get => emptyView;
            set { emptyView = value; if (value != null) value.Visibility = Count == 0 ? ViewStates.Visible : ViewStates.Gone; }
        }

        public int LastVisiblePosition => Count - 1;

        public IListAdapter Adapter { get; set; }

        public Android.Graphics.Drawables.Drawable Divider { get; set; }

        public int Count => Adapter?.Count ?? 0;

        public Java.Lang.Object GetItemAtPosition(int position) => Adapter?.GetItem(position);

        /// <summary>The row view the adapter makes for a position.</summary>
        public View GetRow(int position) => Adapter.GetView(position, null, this);

        /// <summary>The user taps a row.</summary>
        public void PerformItemClick(int position)
        {
            if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException(nameof(position), "The list has " + Count + " rows");
            RaiseItemClick(GetRow(position), position, Adapter.GetItemId(position));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}
