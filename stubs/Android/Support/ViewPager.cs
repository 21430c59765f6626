// Stand-in for the support library's ViewPager and PagerAdapter: one page at a time, made by the adapter; the host swipes.
using System;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object obj);

        public const int PositionUnchanged = -1, PositionNone = -2;

        /// <summary>Where an item now is after a data change; by default items keep their place.</summary>
        public virtual int GetItemPosition(Java.Lang.Object obj) => PositionUnchanged;

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((Android.Views.View)container, position);

        [Obsolete]
        public virtual Java.Lang.Object InstantiateItem(Android.Views.View container, int position) => throw new NotSupportedException("InstantiateItem is not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => DestroyItem((Android.Views.View)container, position, obj);

        [Obsolete]
        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object obj) { }
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object page;
        int current;

        public ViewPager(Context context) : base(context) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null && page != null) adapter.DestroyItem(this, current, page);
                adapter = value;
                current = 0;
                page = adapter != null && adapter.Count > 0 ? adapter.InstantiateItem(this, 0) : null;
            }
        }

        public int CurrentItem
        {
            get => current;
            set
            {
                // Here an index outside 0..Count-1 is ignored, whereas Android's ViewPager clamps
                // it to the first or last page.
                if (adapter == null || value < 0 || value >= adapter.Count || value == current) return;
                // Here only the current page exists, while Android's ViewPager also keeps one page
                // on each side by default.
                if (page != null) adapter.DestroyItem(this, current, page);
                current = value;
                page = adapter.InstantiateItem(this, current);
                PageScrolled?.Invoke(this, new PageScrolledEventArgs(current, 0, 0));
            }
        }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        public void StopNestedScroll() { }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float offset, int offsetPixels) { Position = position; PositionOffset = offset; PositionOffsetPixels = offsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }
    }
}
