/*
 * Shows Country objects as one-line text rows, reusing the SessionListRow layout and writing each
 * countryName into its txtSessionRow view. A view handed back by the list is reused, and a new one
 * is inflated only when convertView is null.
 */
using System.Collections.Generic;
using App4;
using Android.Widget;
using Android.Views;
using TrackViewShared.Model;

namespace App4.ModelAdatper
{
    public class CountryListAdapter : BaseAdapter<Country>
    {
        private Android.App.Activity context;
        private List<Country> list;

        public CountryListAdapter(Android.App.Activity _context, List<Country> _list)
        {
            context = _context;
            list = _list;
        }

        public override Country this[int position]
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
                // Inflating against parent with attachToRoot false applies the layout's size
                // settings without adding the row to parent, which the list does itself.
                view = context.LayoutInflater.Inflate(Resource.Layout.SessionListRow, parent, false);
            }
            Country item = this[position];
            
            view.FindViewById<TextView>(Resource.Id.txtSessionRow).Text = item.countryName;
            return view;
        }
    }

}
