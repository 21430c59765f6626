/*
 * Lists temperature readings as rows of a sensor name from keyName and a value from keyValue
 * converted to text. A row is recycled when offered and inflated against the parent otherwise. A
 * failure is logged and the row returned as far as it was filled.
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
    public class TemperatureAdapter : BaseAdapter<KeyValuePair>
    {
        Activity context;
        List<KeyValuePair> list;

        public TemperatureAdapter(Activity _context, List<KeyValuePair> _list)
        {
            context = _context;
            list = _list;
        }

        public override KeyValuePair this[int position]
        {
            get { return list[position]; }
        }

        /// <summary>
        /// Reads the list directly, so a null list makes Count throw rather than show an empty
        /// list.
        /// </summary>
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
                    view = context.LayoutInflater.Inflate(Resource.Layout.temperatureListItem, parent, false);
                }
                KeyValuePair ticket = this[position];
                
                view.FindViewById<TextView>(Resource.Id.txtSensor).Text = ticket.keyName;
                view.FindViewById<TextView>(Resource.Id.txtTemp).Text = ticket.keyValue.ToString();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return view;
        }
    }
}
