/*
 * VehicleListAdapter_new turns VehicleListView items into rows with name, plate, a status icon and
 * text, an ignition label, durations, distance and hours. Status and ignition are worked out by
 * substring matches on the text fields disconnected and ignitionOn. The status duration and last
 * update are wrapped in brackets whose placement depends on SharedUtilityFunctions.lang being
 * "ar". Row views are cached in a ViewHolderVehicleList_new kept in the row's Tag.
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
	public class VehicleListAdapter_new : BaseAdapter<VehicleListView>
    {

		Android.App.Activity context;
		List<VehicleListView> vehicleList;

		public VehicleListAdapter_new(List<VehicleListView> vList, Activity ctx)
		{
			this.vehicleList = vList;
			this.context = ctx;
		}

		public override VehicleListView this[int position]
		{
			get { return vehicleList[position]; }
		}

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
			ViewHolderVehicleList_new holder;
			// LayoutInflater comes from the activity passed to the constructor, which must
			// therefore not be null.
			LayoutInflater inflater = context.LayoutInflater;

			if (convertView == null)
			{
                convertView = inflater.Inflate(Resource.Layout.newrow_vehiclelist, null);

                holder = new ViewHolderVehicleList_new();

				holder.img_vehlist_status = convertView.FindViewById<ImageView>(Resource.Id.img_vehlist_status);

				holder.txt_vehlist_vehname = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehname);
				holder.txt_vehlist_platenumber = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_platenumber);
				holder.txt_vehlist_vehstatus = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehstatus);
				holder.txt_vehlist_ignitionstatus = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_ignitionstatus);

				holder.txt_vehlist_vehstatusVal = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_vehstatusVal);
				holder.txt_vehlist_lastupdate = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_lastupdate);

				holder.txt_vehlist_ignitiondur = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_ignitiondur);
				holder.txt_vehlist_distcovered = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_distcovered);
				holder.txt_vehlist_hrsplied = convertView.FindViewById<TextView>(Resource.Id.txt_vehlist_hrsplied);

				holder.ll_vehlist = convertView.FindViewById<LinearLayout>(Resource.Id.ll_vehlist);

				convertView.Tag = holder;
			}
			else {
				// Only valid if every recycled row was inflated by this method, since only those
				// carry this holder type in their Tag.
				holder = (ViewHolderVehicleList_new)convertView.Tag;
			}

			VehicleListView objVehiclelist = vehicleList[position];

			holder.txt_vehlist_vehname.Text = objVehiclelist.vehicleDisplayName;
			holder.txt_vehlist_platenumber.Text = objVehiclelist.plateNumber;

			// This starting value is always replaced, because every branch below sets status.
			string status = Application.Context.Resources.GetString(Resource.String.moving);

			// The checks run in order and the first colour word found wins, case-sensitively. For
			// example, "marker-green" gives the moving icon and text. A null, empty, "grey" or
			// unmatched value all give the connected icon with the disconnected text.
			if (String.IsNullOrEmpty(objVehiclelist.disconnected))
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_connected);
				status = Application.Context.Resources.GetString(Resource.String.device_disconnected) + " ";
			}
			else if (objVehiclelist.disconnected.Contains("grey"))
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_connected);
				status = Application.Context.Resources.GetString(Resource.String.device_disconnected) + " ";
			}
			else if (objVehiclelist.disconnected.Contains("blue"))
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_idle);
				status = Application.Context.Resources.GetString(Resource.String.engine_idle) + " ";
			}
			else if (objVehiclelist.disconnected.Contains("green"))
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_moving);
				status = Application.Context.Resources.GetString(Resource.String.moving) + " ";
			}
			else if (objVehiclelist.disconnected.Contains("red"))
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_stopped);
				status = Application.Context.Resources.GetString(Resource.String.vehicle_stopped) + " ";
			}
			else
			{
				holder.img_vehlist_status.SetImageResource(Resource.Drawable.imglist_connected);
				status = Application.Context.Resources.GetString(Resource.String.device_disconnected) + " ";
			}

            // The "ignition-icon-red" test must come before "ignition-icon", because any string
            // containing the first also contains the second. If they were swapped, a red icon
            // would read as ignition on. A null, empty or unmatched value shows ignition off in
            // red.
            if (String.IsNullOrEmpty(objVehiclelist.ignitionOn))
            {
                holder.txt_vehlist_ignitionstatus.Text = " " + Application.Context.Resources.GetString(Resource.String.ignition_off);
                holder.txt_vehlist_ignitionstatus.SetTextColor(Android.Graphics.Color.Red);
            }
            else if (objVehiclelist.ignitionOn.Trim().IndexOf("ignition-icon-red") > -1)
            {
                holder.txt_vehlist_ignitionstatus.Text = " " + Application.Context.Resources.GetString(Resource.String.ignition_off);
                holder.txt_vehlist_ignitionstatus.SetTextColor(Android.Graphics.Color.Red);
            }
            else if (objVehiclelist.ignitionOn.Trim().IndexOf("ignition-icon")>-1)
            {
                holder.txt_vehlist_ignitionstatus.Text = " " + Application.Context.Resources.GetString(Resource.String.ignition_on);
                holder.txt_vehlist_ignitionstatus.SetTextColor(Android.Graphics.Color.ParseColor(Application.Context.Resources.GetString(Resource.Color.colorBlue)));
            }
            else
            {
                holder.txt_vehlist_ignitionstatus.Text = " " + Application.Context.Resources.GetString(Resource.String.ignition_off);
                holder.txt_vehlist_ignitionstatus.SetTextColor(Android.Graphics.Color.Red);
            }

            // The status text keeps the trailing space added in each branch.
            holder.txt_vehlist_vehstatus.Text = status;

			// These two views together show the status duration and last update inside brackets.
			// For a language other than "ar", "5m" and "10:00" become "5m (" and "10:00)". With
			// "ar", the first view instead gets " )" before movDur and the second gets "(" before
			// lastUpdate.
			if (SharedUtilityFunctions.lang == "ar")
				holder.txt_vehlist_vehstatusVal.Text = " )" + objVehiclelist.movDur;
			else
				holder.txt_vehlist_vehstatusVal.Text = (objVehiclelist.movDur + " (");

			if (SharedUtilityFunctions.lang == "ar")
				holder.txt_vehlist_lastupdate.Text = "(" + objVehiclelist.lastUpdate;
			else
				holder.txt_vehlist_lastupdate.Text = objVehiclelist.lastUpdate + ")";

			holder.txt_vehlist_ignitiondur.Text = objVehiclelist.igDur;

			// distance_covered is shown through its default ToString, with no unit or rounding
			// added.
			holder.txt_vehlist_distcovered.Text = objVehiclelist.distance_covered.ToString();
			holder.txt_vehlist_hrsplied.Text = objVehiclelist.hoursPlied;

			return convertView;
		}

	}

	/// <summary>
	/// Derives from Java.Lang.Object so it can be held in View.Tag. This adapter fills only the
	/// properties it looks up in GetView.
	/// </summary>
	public class ViewHolderVehicleList_new : Java.Lang.Object
	{
		public ImageView img_vehlist_status { get; set; }
		public ImageView img_vehlist_ignitionstatus { get; set; }
		public ImageView img_vehlist_distcovered { get; set; }
		public ImageView img_vehlist_hrsplied { get; set; }
		public TextView txt_vehlist_vehname { get; set; }
		public TextView txt_vehlist_platenumber { get; set; }
		public TextView txt_vehlist_vehstatus { get; set; }
		public TextView txt_vehlist_vehstatusVal { get; set; }
		public TextView txt_vehlist_lastupdate { get; set; }
		public TextView txt_vehlist_ignitionstatus { get; set; }
		public TextView txt_vehlist_ignitiondur { get; set; }
		public TextView txt_vehlist_distcovered { get; set; }
		public TextView txt_vehlist_hrsplied { get; set; }

		public LinearLayout ll_playhistory { get; set; }
		public LinearLayout ll_playlive { get; set; }

		public LinearLayout ll_vehlist { get; set; }
	}


}
