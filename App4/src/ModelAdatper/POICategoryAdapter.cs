/*
 * Lists WayPoint objects as single text rows in the ListRow layout, showing each wayPointName. A
 * convertView from the list is reused, so only the text is rewritten on each call. Count reads the
 * constructor's list directly, so changes to that list show once the adapter is notified.
 */
using System.Collections.Generic;
using TrackViewShared.Model;
using Android.Widget;
using Android.Views;

namespace App4.ModelAdatper
{
    public class POICategoryAdapter : BaseAdapter<WayPoint>
    {
        private Android.App.Activity context;
        private List<WayPoint> list;

        public POICategoryAdapter(Android.App.Activity _context, List<WayPoint> _list)
        {
            context = _context;
            list = _list;
        }

        public override WayPoint this[int position]
        {
            get { return list[position];}
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.ListRow, parent, false);
            }
            WayPoint item = this[position];
            
            view.FindViewById<TextView>(Resource.Id.txtListRow).Text = item.wayPointName;
            return view;
        }

    }
}
