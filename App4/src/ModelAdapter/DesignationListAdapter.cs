/*
 * Binds each Designation to a row showing its designation_name, inflating ListItemLayoutAdd only
 * when the list gives no view to reuse.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using System.Collections.Generic;


namespace App4.ModelAdapter
{
    public class DesignationListAdapter : BaseAdapter<Designation>
    {
        Activity context;
        List<Designation> list;

        public DesignationListAdapter(Activity _context, List<Designation> _list)
        {
            context = _context;
            list = _list;
        }

        public override Designation this[int position]
        {
            get
            {
                return list[position];
            }
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        /// <summary>
        /// The row id is simply the position, so ids shift when items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = convertView;

            if (item == null)
            {
                // Passing parent with attachToRoot false gives the row the list's layout
                // parameters without adding it, which the list does itself.
                item = context.LayoutInflater.Inflate(Resource.Layout.ListItemLayoutAdd, parent, false);
            }

            Designation obj = this[position];
            // The text view is looked up on every bind since no holder is cached.
            TextView name = item.FindViewById<TextView>(Resource.Id.txtviewDegination1);
            name.Text = obj.designation_name;
            
            return item;
        }
    }
}
