/*
 * TripHistoryListAdapter turns TrackListMob trips into rows showing a colour strip, start and end
 * times and places, distance, duration and top speed. It caches each row's views in a
 * ViewHolderTripList stored in the row's Tag. The duration is turned into day/hour or hour/minute
 * text by getFormattedDuration. The distance and speed units come from string resources.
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
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class TripHistoryListAdapter : BaseAdapter<TrackListMob>
    {

		Android.App.Activity context;
		List<TrackListMob> trackListMob;

		public TripHistoryListAdapter(List<TrackListMob> vList, Activity ctx) {
			this.trackListMob = vList;
			this.context = ctx;
		}

		public override TrackListMob this[int position]
		{
			get { return trackListMob[position]; }
		}

		public override int Count
		{
			get { return trackListMob.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

        /// <summary>
        /// The input is treated as milliseconds. Each unit is the whole count of that unit, reduced
        /// modulo the next unit up. For example, 5,400,000 gives 0 days, 1 hour and 30 minutes, so
        /// the result is "1h 30m ". 90,061,000 gives 1 day and 1 hour, so the result is "1d 1h ".
        /// The output keeps a trailing space. Negative input gives negative parts and falls into
        /// the hours branch.
        /// </summary>
        public static string getFormattedDuration(double time_sec )
        {
            string fmtDur2;

            int intSec;
            intSec = (int)(time_sec / 1000) % 60;
            int intMin;
            intMin = (int)((time_sec / (1000 * 60)) % 60);
            int intHour;
            intHour = (int)((time_sec / (1000 * 60 * 60)) % 24);
            int intDay;
            intDay = (int)(time_sec / (1000 * 60 * 60 * 24));

            // From one full day upward the minutes are dropped, and below a day the days part is
            // left out.
            if (intDay>0)
            {
                fmtDur2 = intDay + "d " + intHour + "h " ;
            }else
            {
                fmtDur2 = intHour + "h " + intMin + "m " ;
            }

            return fmtDur2;
        }

		public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderTripList holder;
            LayoutInflater inflater = context.LayoutInflater;
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.newrow_trip, null);
                holder = new ViewHolderTripList();

                holder.ll_colorstrip = convertView.FindViewById<LinearLayout>(Resource.Id.ll_colorstrip);
                holder.txt_triplist_frmtime = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_frmtime);
                holder.txt_triplist_frmlocation = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_frmlocation);
                holder.txt_triplist_totime = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_totime);
                holder.txt_triplist_tolocation = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_tolocation);

                holder.txt_triplist_distance = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_distance);
                holder.txt_triplist_duration = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_duration);
                holder.txt_triplist_maxspeed = convertView.FindViewById<TextView>(Resource.Id.txt_triplist_maxspeed);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderTripList)convertView.Tag;
            }

            TrackListMob TripObj = this[position];

            // ParseColor throws on a null or unrecognised colour string, such as one missing the
            // leading '#'. Nothing here catches that, so one bad stripColor fails the whole row.
            holder.ll_colorstrip.SetBackgroundColor(Android.Graphics.Color.ParseColor(TripObj.stripColor));
            holder.txt_triplist_frmtime.Text = TripObj.frmTm;
            holder.txt_triplist_frmlocation.Text = TripObj.frmLoc;
            holder.txt_triplist_totime.Text = TripObj.toTm;
            holder.txt_triplist_tolocation.Text = TripObj.toLoc;

            // Shows the raw distance value, then a space, then the unit resource.
            holder.txt_triplist_distance.Text = TripObj.dist + " " + Application.Context.Resources.GetString(Resource.String.unit_km);
            holder.txt_triplist_duration.Text = getFormattedDuration(TripObj.dur) + "";
            holder.txt_triplist_maxspeed.Text = TripObj.maxSp + " " + Application.Context.Resources.GetString(Resource.String.unit_kmh);
            return convertView;
        }

	}


    /// <summary>
    /// Derives from Java.Lang.Object so it can sit in View.Tag.
    /// </summary>
    public class ViewHolderTripList : Java.Lang.Object
    {
        public LinearLayout ll_colorstrip { get; set; }
        public TextView txt_triplist_frmtime { get; set; }
        public TextView txt_triplist_totime { get; set; }

        public TextView txt_triplist_frmlocation { get; set; }
        public TextView txt_triplist_tolocation { get; set; }

        public TextView txt_triplist_distance { get; set; }
        public TextView txt_triplist_duration { get; set; }
        public TextView txt_triplist_maxspeed { get; set; }
    }

}
