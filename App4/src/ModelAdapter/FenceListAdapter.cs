/*
 * Binds a list of key/value pairs to list rows. Each row shows the pair's keyName and one of two
 * tick images, chosen by keyTag1. The list is held by reference, so Count and the indexer reflect
 * whatever the caller's list holds when the widget asks. GetView reuses a recycled row when one is
 * passed in and inflates a new row only when convertView is null.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class FenceListAdapter : BaseAdapter<AVLViewShared.Model.KeyValuePair>
    {
        /// <summary>
        /// Activity whose LayoutInflater builds new rows.
        /// </summary>
        Android.App.Activity context;

        List<AVLViewShared.Model.KeyValuePair> list;

        public FenceListAdapter(Android.App.Activity _context, List<AVLViewShared.Model.KeyValuePair> _list)
        {

            context = _context;
            list = _list;

        }

        /// <summary>
        /// Position indexes straight into the list, so an out-of-range position throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override AVLViewShared.Model.KeyValuePair this[int position]
        {
            get { return list[position]; }
        }


        public override int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// The item id is the position itself, so an item's id changes if the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var aux1 = convertView;

            try
            {
                // The parent supplies layout params, but attachToRoot is false so the row is not
                // added to it here.
                if (aux1 == null)


                    aux1 = context.LayoutInflater.Inflate(Resource.Layout.row_item_fenceListType, parent, false);

                var aux2 = this[position];

                TextView txtFenceName = aux1.FindViewById<TextView>(Resource.Id.txtFenceName);

                txtFenceName.Text = aux2.keyName;

                // Only the exact string "Y" picks ic_tick; any other value picks tick. A null
                // keyTag1 throws NullReferenceException, which the catch below takes.
                if (aux2.keyTag1.Equals("Y"))
                { 
                    aux1.FindViewById<ImageView>(Resource.Id.imgFence).SetImageResource(Resource.Drawable.ic_tick);
                }
                else
                {
                    aux1.FindViewById<ImageView>(Resource.Id.imgFence).SetImageResource(Resource.Drawable.tick);
                }


            }
            
            catch (System.Exception ex1)
            {
                // Exceptions are only written to the console, and aux1 is still returned, whether
                // partly filled or null if inflation failed.
                System.Console.WriteLine(ex1.Message);
            }
            return aux1;
        }
    }
}
