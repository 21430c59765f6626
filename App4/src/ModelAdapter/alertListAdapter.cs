/*
 * Shows alert categories as rows of a name and a count taken from KeyValuePair items, and colors
 * the count by whether it is positive. The two colors are string resources that are looked up and
 * parsed every time a row is bound.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class AlertListAdapter : BaseAdapter<KeyValuePair>
    {
        Activity context;
        List<KeyValuePair> list;

        public AlertListAdapter(Activity _context, List<KeyValuePair> _list)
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
            get { return list.Count; }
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
                    view = context.LayoutInflater.Inflate(Resource.Layout.alertListItem, parent, false);
                }
                KeyValuePair ticket = this[position];

                // keyName goes into txtAlertCount and the numeric keyValue into txtAlertCategory,
                // matching the layout ids as they stand.
                view.FindViewById<TextView>(Resource.Id.txtAlertCount).Text = ticket.keyName;
                view.FindViewById<TextView>(Resource.Id.txtAlertCategory).Text = ticket.keyValue.ToString();

                // A count above zero, such as 4, takes the short_pay1bgcolr color; 0 or a negative
                // value takes profile_header_color. Both branches set a color, so a recycled row
                // never keeps the old one. A resource string that is not a valid color makes
                // ParseColor throw, which the catch below logs.
                if (ticket.keyValue > 0)
                {
                    view.FindViewById<TextView>(Resource.Id.txtAlertCategory).SetTextColor(Color.ParseColor(Application.Context.Resources.GetString(Resource.String.short_pay1bgcolr)));
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.txtAlertCategory).SetTextColor(Color.ParseColor(Application.Context.Resources.GetString(Resource.String.profile_header_color)));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return view;
        }
    }
}
