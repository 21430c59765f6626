// Stand-in for the support library's RecyclerView: every item's row is made and bound by the adapter and shown as a child; the host taps rows.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }

        public bool HasFixedSize { get; set; }

        public void SetLayoutManager(LayoutManager layout) { }

        public void AddItemDecoration(ItemDecoration decoration) { }

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter adapter)
        {
            foreach (var h in holders) RemoveView(h.ItemView);
            holders.Clear();
            this.adapter = adapter;
            if (adapter == null) return;
            adapter.Recycler = this;
            Bind();
        }

        /// <summary>The item a row shows, or -1 for a view that is not a row.</summary>
        public int GetChildAdapterPosition(View child) => holders.FindIndex(h => h.ItemView == child);

        /// <summary>Makes a row for each new item, binds every row to its item again, and drops rows past the end.</summary>
        void Bind()
        {
            int count = adapter.ItemCount;
            while (holders.Count > count)
            {
                RemoveView(holders[^1].ItemView);
                holders.RemoveAt(holders.Count - 1);
            }
            for (int i = 0; i < count; i++)
            {
                if (i == holders.Count)
                {
                    holders.Add(adapter.OnCreateViewHolder(this, 0));
                    AddView(holders[i].ItemView);
                }
                adapter.OnBindViewHolder(holders[i], i);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Recycler;

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged()
            {
                if (Recycler?.adapter == this) Recycler.Bind();
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }

            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }
    }

    public class GridLayoutManager : RecyclerView.LayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) { }
    }
}
