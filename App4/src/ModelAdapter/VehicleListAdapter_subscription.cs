/*
 * Adapter that feeds a list of VehicleLite items to an Android list. GetView inflates a
 * subscription row only when no recycled view is given, caches its child views in a
 * ViewHolderVehicleList_sub kept in the view's Tag, and then rebinds every field for the current
 * item. That covers name, plate, status icon and text, status value, last-seen markup and device
 * number. The last-seen markup comes from GetFormattedText. The list and activity passed to the
 * constructor are the only state.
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
    /// Binds VehicleLite rows using single-letter status codes, along with the last-seen time and
    /// device number.
    /// </summary>
    public class VehicleListAdapter_subscription : BaseAdapter<VehicleLite>
    {

        /// <summary>
        /// Used only to reach the LayoutInflater; string and colour lookups go through
        /// Application.Context instead.
        /// </summary>
        Android.App.Activity context;
        /// <summary>
        /// The list is held by reference, so the indexer, Count and GetView all read the caller's
        /// list as it is at call time.
        /// </summary>
        List<VehicleLite> vehicleList;

        public VehicleListAdapter_subscription(List<VehicleLite> vList, Activity ctx)
        {
            this.vehicleList = vList;
            this.context = ctx;
        }

        public override VehicleLite this[int position]
        {
            get { return vehicleList[position]; }
        }

        public override int Count
        {
            get { return vehicleList.Count; }
        }

        /// <summary>
        /// The id is just the position, so it is not stable if the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Every field is written on every call, including the empty and default cases, because a
        /// recycled row still holds the previous item's values.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderVehicleList_sub holder;
            LayoutInflater inflater = context.LayoutInflater;
            if (convertView == null)
            {
                // Inflating with a null root means layout parameters from the parent are not
                // applied to the row.
                convertView = inflater.Inflate(Resource.Layout.newrow_subscriptionlist, null);

                holder = new ViewHolderVehicleList_sub();

                holder.img_vehlist_status = convertView.FindViewById<ImageView>(Resource.Id.img_vehlist_status);
                // Keeps the icon from the layout so the unknown-status branch can put it back
                // after a recycled row showed a status icon.
                holder.img_vehlist_status_default = holder.img_vehlist_status.Drawable;
                holder.txt_vehlist_vehname = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehname);
                holder.txt_vehlist_platenumber = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_platenumber);
                holder.txt_vehlist_vehstatus = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehstatus);
                holder.txt_vehlist_vehstatusVal = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehstatusVal);
                holder.txt_vehlist_lastseen = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_lastseen);
                holder.txt_vehlist_imei_no = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_imei_no);


                convertView.Tag = holder;
            }
            else
            {
                // A recycled view already carries its holder, so no FindViewById lookups are
                // repeated.
                holder = (ViewHolderVehicleList_sub)convertView.Tag;
            }

            // The position comes from the list view; a position outside the list makes List throw
            // ArgumentOutOfRangeException.
            VehicleLite objVehiclelist = vehicleList[position];

            holder.txt_vehlist_vehname.Text = objVehiclelist.vehicleName;
            holder.txt_vehlist_platenumber.Text = objVehiclelist.plate;

            // The "moving" text stays only when the status is "M", null or an unknown code. In all
            // those cases the icon is reset to the row's layout default.
            string status = Application.Context.Resources.GetString(Resource.String.moving);

            if (objVehiclelist.status=="S")
            {
                holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_stopped);
                // Each non-moving status text gets a trailing space appended.
                status = Application.Context.Resources.GetString(Resource.String.vehicle_stopped) + " ";
            }
            else if (objVehiclelist.status == "R")
            {
                holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_connected);
                // Codes "R" and "D" lead to the same icon and the same text.
                status = Application.Context.Resources.GetString(Resource.String.device_disconnected) + " ";
            }
            else if (objVehiclelist.status == "D")
            {
                holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_connected);
                status = Application.Context.Resources.GetString(Resource.String.device_disconnected) + " ";
            }
            else if (objVehiclelist.status == "I")
            {
                holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_idle);
                status = Application.Context.Resources.GetString(Resource.String.engine_idle) + " ";
            }
            else
            {
                holder.img_vehlist_status.SetImageDrawable(holder.img_vehlist_status_default);
            }

            // A null status adds " -" after the default moving text. Both non-null branches set
            // the same text.
            if (objVehiclelist.status !=null)
            {
                if (objVehiclelist.status == "M")
                {
                    holder.txt_vehlist_vehstatus.Text = status;
                }
                else
                {
                    holder.txt_vehlist_vehstatus.Text = status;
                }
            }
            else
            {
                holder.txt_vehlist_vehstatus.Text = status + " -";
            }
            
            // The status value is shown as given, next to the status text.
            holder.txt_vehlist_vehstatusVal.Text = objVehiclelist.statusValue;

            // The formatted text is built before the null check. When lastUpdateStr is null it is
            // discarded and the label is cleared.
            string formattedText = GetFormattedText( Application.Context.Resources.GetString(Resource.String.last_seen), objVehiclelist.lastUpdateStr);
            if (objVehiclelist.lastUpdateStr !=null)
            {


                // The two-argument FromHtml only exists from API 24. Older devices fall back to
                // the one-argument overload, which is deprecated on newer ones.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                {
                    holder.txt_vehlist_lastseen.TextFormatted = Android.Text.Html.FromHtml(formattedText, Android.Text.FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    holder.txt_vehlist_lastseen.TextFormatted = Android.Text.Html.FromHtml(formattedText);
                }

            }
            else
            {
                // Clearing the text matters for recycled rows, which would otherwise keep the
                // last-seen time of an earlier vehicle.
                holder.txt_vehlist_lastseen.Text = "";

            }

            // The device number is copied straight from the imei field.
            holder.txt_vehlist_imei_no.Text = objVehiclelist.imei;
            


            return convertView;
        }


        /// <summary>
        /// Builds a bracketed HTML fragment in two greys from a label and a value. Both language
        /// branches currently produce identical markup, and the inputs are inserted without HTML
        /// escaping.
        /// </summary>
        string GetFormattedText(string str1,string str2)
        {
            // Starts empty, so an exception in the try block makes the method return an empty
            // string.
            string formattedString="";

            try
            {

                if (SharedUtilityFunctions.lang == "ar")
                {
                    formattedString = "<font color=#61616d>(</font> <font color=#a3a3a3>" + str1 + " </font><font color=#61616d>" + str2 + ")</font>";

                }
                else
                {
                    formattedString = "<font color=#61616d>(</font> <font color=#a3a3a3>" + str1 + " </font><font color=#61616d>" + str2 + ")</font>";
                }

            }
            catch(Exception)
            {
            }

            // For label "Last seen" and value "10:30" the markup renders as "( Last seen 10:30)",
            // with the brackets and value in one grey and the label in the other.
            return formattedString;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag, which holds Java
    /// objects.
    /// </summary>
    public class ViewHolderVehicleList_sub : Java.Lang.Object
    {
        public ImageView img_vehlist_status { get; set; }
        public TextView txt_vehlist_vehname { get; set; }
        public TextView txt_vehlist_platenumber { get; set; }
        public TextView txt_vehlist_vehstatus { get; set; }
        public TextView txt_vehlist_vehstatusVal { get; set; }
        public TextView txt_vehlist_lastseen { get; set; }
        public TextView txt_vehlist_imei_no { get; set; }
        /// <summary>
        /// Captured once at inflation, before any status icon is set on this row.
        /// </summary>
        public Drawable img_vehlist_status_default { get; set; }
        
    }


}
