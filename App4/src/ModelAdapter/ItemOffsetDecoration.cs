using Android.Support.V7.Widget;

namespace App4.ModelAdapter
{
    /// <summary>
    /// Spacing around each gallery thumbnail, in pixels.
    /// </summary>
    public class ItemOffsetDecoration : RecyclerView.ItemDecoration
    {
        int mItemOffset;

        public ItemOffsetDecoration(int itemOffset)
        {
            mItemOffset = itemOffset;
        }
    }
}
