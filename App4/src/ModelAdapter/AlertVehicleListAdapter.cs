/*
 * Two list adapters turn alert data into Android list rows. AlertVehicleListAdapter shows one row
 * per VehicleAlertCount with vehicle name, plate and alert count. It caches the row's views in a
 * ViewHolderAlertVehicleList kept in the row's Tag, so a recycled row skips the view lookups.
 * AlertListAdapter_New shows one row per Alert with the alert type name and count, and looks up
 * its views again on every call. Both colour the count red when it is above zero and blue
 * otherwise, parsing the colour from a string resource.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Util;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;


namespace App4.ModelAdapter
{
    /// <summary>
    /// Holds a reference to the caller's list, so Count and the indexer read that same list and
    /// never copy it.
    /// </summary>
    public class AlertVehicleListAdapter : BaseAdapter<VehicleAlertCount>
    {

        Android.App.Activity context;
        List<VehicleAlertCount> vehicleList;

        /// <summary>
        /// vList must not be null, because Count and the indexer read it without a check.
        /// </summary>
        public AlertVehicleListAdapter(List<VehicleAlertCount> vList, Activity ctx)
        {
            this.vehicleList = vList;
            this.context = ctx;
        }

        public override VehicleAlertCount this[int position]
        {
            get { return vehicleList[position]; }
        }

        public override int Count
        {
            get { return vehicleList.Count; }
        }

        /// <summary>
        /// The id is just the row position, so it follows the item's place in the list rather than
        /// the item itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderAlertVehicleList holder;
            LayoutInflater inflater = context.LayoutInflater;

            if (convertView == null)
            {
                // With a null root the inflated row is not tied to the list's layout parameters;
                // the list sets them when it adds the row.
                convertView = inflater.Inflate(Resource.Layout.newrow_alert, null);

                holder = new ViewHolderAlertVehicleList();

                // This item is read only to pick the first colour of a newly inflated row; the
                // text is filled in below for every call.
                var obj_vehicleList = this[position];

                holder.txt_vehlist_vehname = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehname);
                holder.txt_vehlist_platenumber = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_platenumber);
                holder.txtAlertCount = convertView.FindViewById<TextView>(Resource.Id.txtAlertCount);

                // The colour is first set when the view is inflated, using that first item.
                // It is set again on every call below, together with the count text, so
                // recycled rows match the item they show.
                if (obj_vehicleList.alertCount > 0)
                {
                    holder.txtAlertCount.SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorred)));
                }
                else
                {
                    holder.txtAlertCount.SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorBlue)));
                }

                holder.ll_vehlist = convertView.FindViewById<LinearLayout>(Resource.Id.ll_vehlist);

                // The Tag is what the cast in the else branch reads back, so every recycled row
                // handed in must have been made by this method.
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderAlertVehicleList)convertView.Tag;
            }

            // Read again on every call, because a recycled row may have been inflated for a
            // different position.
            VehicleAlertCount objVehiclelist = vehicleList[position];

            holder.txt_vehlist_vehname.Text = objVehiclelist.vehicleName;
            holder.txt_vehlist_platenumber.Text = objVehiclelist.plate;
            holder.txtAlertCount.Text = objVehiclelist.alertCount.ToString();
            if (objVehiclelist.alertCount > 0)
            {
                holder.txtAlertCount.SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorred)));
            }
            else
            {
                holder.txtAlertCount.SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorBlue)));
            }



            return convertView;
        }

    }
    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag, which takes a Java
    /// object.
    /// </summary>
    public class ViewHolderAlertVehicleList : Java.Lang.Object
    {
        public TextView txt_vehlist_vehname { get; set; }
        public TextView txt_vehlist_platenumber { get; set; }
        public TextView txtAlertCount { get; set; }

        public LinearLayout ll_vehlist { get; set; }
    }


    /// <summary>
    /// Unlike the adapter above, this one keeps no holder, so each bind repeats the FindViewById
    /// lookups for the row.
    /// </summary>
    public class AlertListAdapter_New : BaseAdapter<Alert>
    {
        Activity context;
        List<Alert> list;
        public AlertListAdapter_New(Activity _context, List<Alert> _list)
        {
            this.context = _context;
            list = _list;
        }
        public override Alert this[int position] { get { return list[position]; } }
        public override int Count { get { return list.Count; } }
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            // Any exception in binding is written to the console and the row is still returned. If
            // inflation itself fails, that return value is null.
            try
            {
                if (row == null)
                {
                    // Passing the parent with attachToRoot false applies the layout's own
                    // parameters but leaves adding the row to the list.
                    row =context.LayoutInflater.Inflate(Resource.Layout.newrow_alert_vehiclelist, parent, false);
                }
                var alerts = this[position];
                row.FindViewById<TextView>(Resource.Id.txtAlertName).Text = alerts.alertTypeName;
                row.FindViewById<TextView>(Resource.Id.txtAlertCount).Text =alerts.alertCount.ToString();

                // A count of 3 gives red. A count of 0, or any negative count, gives blue.
                if (alerts.alertCount > 0)
                {
                    row.FindViewById<TextView>(Resource.Id.txtAlertCount).SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorred)));
                }
                else
                {
                    row.FindViewById<TextView>(Resource.Id.txtAlertCount).SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorBlue)));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return row;
        }
    }

}
