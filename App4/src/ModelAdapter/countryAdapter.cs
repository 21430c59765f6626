/*
 * Binds a list of Country items to rows that show only the country name. A recycled row is
 * refilled; otherwise a new row is inflated against the parent without being attached to it.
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
    public class CountryAdapter : BaseAdapter<Country>
    {
        Activity context;
        List<Country> list;

        public CountryAdapter(Activity _context, List<Country> _list)
        {
            context = _context;
            list = _list;
        }

        public override Country this[int position]
        {
            get { return list[position]; }
        }

        /// <summary>
        /// Count reads the list directly, so this adapter needs a list that is not null.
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
                    view = context.LayoutInflater.Inflate(Resource.Layout.countryListItem, parent, false);
                }
                Country ticket = this[position];
                view.FindViewById<TextView>(Resource.Id.txtCountry).Text = ticket.countryName;
                
            }
            catch(Exception ex)
            {
                // A failure is only logged. The row is returned as far as it was filled, or null
                // if inflation failed.
                Console.WriteLine(ex.Message);
            }
            return view;
        }     
    }
}
