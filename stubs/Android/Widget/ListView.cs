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
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        /// <summary>
        /// This does nothing. The list reads the adapter afresh each time, but its empty view is
        /// only updated when Adapter or EmptyView is set. On Android, this notice updates the empty
        /// view as well.
        /// </summary>
        public void NotifyDataSetChanged() { }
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

    public partial class AdapterView : ViewGroup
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

        public virtual Java.Lang.Object GetItemAtPosition(int position) => null;

        protected void RaiseItemClick(View row, int position, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, id));
    }

    public class ListView : AbsListView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set { adapter = value; UpdateEmptyView(); }
        }

        public Android.Graphics.Drawables.Drawable Divider { get; set; }

        public Android.Graphics.Drawables.Drawable Selector { get; set; }

        public override int Count => Adapter?.Count ?? 0;

        public override Java.Lang.Object GetItemAtPosition(int position) => Adapter?.GetItem(position);

        /// <summary>The row view the adapter makes for a position.</summary>
        public View GetRow(int position) => Adapter.GetView(position, null, this);

        /// <summary>The user taps a row.</summary>
        public void PerformItemClick(int position)
        {
            if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException(nameof(position), "The list has " + Count + " rows");
            RaiseItemClick(GetRow(position), position, Adapter.GetItemId(position));
        }

        /// <summary>The user presses and holds a row.</summary>
        public bool PerformItemLongClick(int position)
        {
            if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException(nameof(position), "The list has " + Count + " rows");
            return RaiseItemLongClick(GetRow(position), position, Adapter.GetItemId(position));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
    }
}
