/*
 * Shows PeriodicService items as single-line rows holding each item's periodicServiceDesc. A row
 * offered by the list view is reused; otherwise one is inflated against the parent without being
 * attached.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class ServTypeListAdapter : BaseAdapter<PeriodicService>
    {
        Activity context;
        List<PeriodicService> list;

        public ServTypeListAdapter(Activity _context, List<PeriodicService> _list)
        {
            context = _context;
            list = _list;
        }

        public override PeriodicService this[int position]
        {
            get { return list[position]; }
        }

        public override int Count
        {
            get {return list.Count; }
        }

        /// <summary>
        /// The position serves as the item id, so an id follows the slot, not the item, if the list
        /// is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            try
            {
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.serviceTypeListView, parent, false);
                }
                PeriodicService ticket = this[position];
                
                view.FindViewById<TextView>(Resource.Id.listItemValue).Text = ticket.periodicServiceDesc;
            }
            catch(Exception ex)
            {
                // Errors are only logged. The row is returned as it stands, which is null if
                // inflation failed.
                Console.WriteLine(ex.Message);
            }
            return view;
        }
    }
}
