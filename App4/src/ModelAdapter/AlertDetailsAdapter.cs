/*
 * Binds a list of KeyValuePair items to alert detail rows, putting each item's keyName and keyTag1
 * into two text fields. The adapter stores the list it is given rather than copying it, so it
 * reads whatever that list holds at draw time.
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
    public class AlertDetailsAdapter : BaseAdapter<KeyValuePair>
    {
        Activity context;
        List<KeyValuePair> list;

        public AlertDetailsAdapter(Activity _context, List<KeyValuePair> _list)
        {
            context = _context;
            list = _list;
        }

        public override KeyValuePair this[int position]
        {
            get { return list[position]; }
        }

        public override int Count
        {
            get {return list.Count; }
        }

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
                    // A recycled row is refilled as it is. A new row is inflated with the parent
                    // so its layout parameters apply, but it is not attached, because the list
                    // view attaches rows itself.
                    view = context.LayoutInflater.Inflate(Resource.Layout.alertDetailsListItem, parent, false);
                }
                KeyValuePair ticket = this[position];
                
                view.FindViewById<TextView>(Resource.Id.txtAlertType).Text = ticket.keyName;
                view.FindViewById<TextView>(Resource.Id.txtAlertTime).Text = ticket.keyTag1;
            }
            catch(Exception ex)
            {
                // Any failure, such as a missing view id, is only logged. The row is returned as
                // far as it was filled, or null if inflation itself failed.
                Console.WriteLine(ex.Message);
            }
            return view;
        }
    }
}
