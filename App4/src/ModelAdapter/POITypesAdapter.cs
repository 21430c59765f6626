/*
 * Lists location-type key/value pairs, one row per pair showing only its keyName. The list is held
 * by reference and indexed by position. Rows are reused when Android passes in a recycled view and
 * inflated otherwise.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using App4.AVLViewShared.Model;
using App4.Screens;

namespace App4.ModelAdapter
{
    public class POITypesAdapter : BaseAdapter<AVLViewShared.Model.KeyValuePair>
    {
        Android.App.Activity context;

        List<AVLViewShared.Model.KeyValuePair> list;

        public POITypesAdapter(Android.App.Activity _context, List<AVLViewShared.Model.KeyValuePair> _list)
        {

            context = _context;
            list = _list;

        }

        public override AVLViewShared.Model.KeyValuePair this[int position]
        {
            get { return list[position]; }
        }


        /// <summary>
        /// Assumes the constructor received a non-null list.
        /// </summary>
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

            var aux1 = convertView;

            try
            {
                // New rows take layout params from the parent but are not attached to it.
                if (aux1 == null)


                    aux1 = context.LayoutInflater.Inflate(Resource.Layout.row_item_newPOILocationType, parent, false);

                var aux2 = this[position];

                // FindViewById runs on every bind because no holder is cached.
                aux1.FindViewById<TextView>(Resource.Id.txtLocationType).Text = aux2.keyName;
            }

            catch (System.Exception ex1)
            {
                // Errors are logged, and aux1 is still returned, possibly null if inflation
                // failed.
                System.Console.WriteLine(ex1.Message);
            }
            return aux1;
        }
    }
}
