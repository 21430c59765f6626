/*
 * Shows PeriodicRate items as rows of a period label and its rate converted to text. A row is
 * reused when the list view offers one and inflated against the parent otherwise. Any error while
 * filling a row is only logged.
 */
using System;
using System.Collections.Generic;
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
    public class RateListAdapter : BaseAdapter<PeriodicRate>
    {
        Activity context;
        List<PeriodicRate> list;

        public RateListAdapter(Activity _context, List<PeriodicRate> _list)
        {
            context = _context;
            list = _list;
        }

        public override PeriodicRate this[int position]
        {
            get { return list[position]; }
        }

        public override int Count
        {
            get {return list.Count; }
        }

        /// <summary>
        /// The position serves as the id, so ids follow slots rather than items.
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
                    view = context.LayoutInflater.Inflate(Resource.Layout.managePlanRateListItem, parent, false);
                }
                PeriodicRate ticket = this[position];

                view.FindViewById<TextView>(Resource.Id.txtPeriod).Text = ticket.period;
                // The rate is written, as its default ToString text, into the field whose id is
                // txtVehicle.
                view.FindViewById<TextView>(Resource.Id.txtVehicle).Text = ticket.rate.ToString();
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return view;
        }

        
    }
}
