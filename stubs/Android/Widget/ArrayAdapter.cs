// Stand-in for Android.Widget.ArrayAdapter<T>: rows showing each item's text.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly List<T> items;

        /// <summary>
        /// textViewResourceId is ignored. Android would inflate that layout for each row, but here
        /// each row is a plain TextView.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            items = new List<T>(objects);
        }

        public override int Count => items.Count;
        public override T this[int position] => items[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = items[position]?.ToString() };

        public void NotifyDataSetChanged() { }
    }
}
