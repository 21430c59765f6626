/*
 * Shows the vehicle list with a name, a subtext line and two status icons per row, one for motion
 * state and one for ignition. GetView keeps a view holder in the row's Tag. It maps each item's
 * disconnected and ignitionOn strings to drawables by searching them for fixed substrings. This
 * adapter has no exception handling, so any error while binding propagates out of GetView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class VehicleListAdapter : BaseAdapter<VehicleListView>
    {
        Activity context;
        List<VehicleListView> vehicleList;

        public VehicleListAdapter(List<VehicleListView> vList, Activity ctx)
        {
            vehicleList = vList;
            context = ctx;
        }

        public override VehicleListView this[int position]
        {
            get { return vehicleList[position]; }
        }

        /// <summary>
        /// There is no null check, so a null list throws when the list view asks for Count.
        /// </summary>
        public override int Count
        {
            get { return vehicleList.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater inflater = context.LayoutInflater;
            ViewHolderVehicleList viewHolder;
            // A new row is inflated without a parent, and its four child views are found once and
            // stored in the holder. A recycled row gets the holder back from Tag.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.eachVehicleViewNewStyle, null);
                viewHolder = new ViewHolderVehicleList();
                viewHolder.img_vehlist_status = convertView.FindViewById<ImageView>(Resource.Id.img_vehstatus);
                viewHolder.img_vehlist_ignitionstatus = convertView.FindViewById<ImageView>(Resource.Id.img_ignitionstatus);
                viewHolder.txt_vehlist_vehname = convertView.FindViewById<TextView>(Resource.Id.txtVHname);

                viewHolder.txt_vehlist_platenumber = convertView.FindViewById<TextView>(Resource.Id.txt_platenumber);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolderVehicleList)convertView.Tag;
            }
            VehicleListView vView = vehicleList[position];
            viewHolder.txt_vehlist_vehname.Text = vView.vehicleDisplayName;
            viewHolder.txt_vehlist_platenumber.Text = vView.subText;
            // The first color word found wins, checked in the order grey, blue, green, red. For
            // example, "blue green" maps to legend_idle because blue is tested first. A null or
            // empty value, or one with no color word, falls back to legend_stop.
            if (string.IsNullOrEmpty(vView.disconnected))
            {
                viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_stop);
            }
            else
            {
                if (vView.disconnected.Contains("grey"))
                {
                    viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_stop);
                }
                else if (vView.disconnected.Contains("blue"))
                {
                    viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_idle);
                }
                else if (vView.disconnected.Contains("green"))
                {
                    viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_moving);
                }
                else if (vView.disconnected.Contains("red"))
                {
                    viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_standstill);
                }
                else
                {
                    viewHolder.img_vehlist_status.SetImageResource(Resource.Drawable.legend_stop);
                }
            }

            if (string.IsNullOrEmpty(vView.ignitionOn))
            {
                viewHolder.img_vehlist_ignitionstatus.SetImageResource(Resource.Drawable.ignition_icon_new);
            }
            else
            {
                // "ignition-icon-red" must be tested before "ignition-icon", because the shorter
                // marker is contained in the longer one and would otherwise send every red value
                // to the green icon. So "ignition-icon-red" gives ignition_onnew, "ignition-icon"
                // gives ignition_onnew_green, and anything else gives ignition_icon_new.
                if (vView.ignitionOn.Trim().IndexOf("ignition-icon-red") > -1)
                {
                    viewHolder.img_vehlist_ignitionstatus.SetImageResource(Resource.Drawable.ignition_onnew);
                }
                else if (vView.ignitionOn.Trim().IndexOf("ignition-icon") > -1)
                {
                    viewHolder.img_vehlist_ignitionstatus.SetImageResource(Resource.Drawable.ignition_onnew_green);
                }
                else
                {
                    viewHolder.img_vehlist_ignitionstatus.SetImageResource(Resource.Drawable.ignition_icon_new);
                }
            }
            return convertView;
        }

        /// <summary>
        /// Nested in the adapter and derived from Java.Lang.Object so it can be kept in View.Tag.
        /// </summary>
        class ViewHolderVehicleList : Java.Lang.Object
        {
            public ImageView img_vehlist_status { get; set; }
            public ImageView img_vehlist_ignitionstatus { get; set; }
            public TextView txt_vehlist_vehname { get; set; }
            public TextView txt_vehlist_platenumber { get; set; }
        }
    }
}
