/*
 * Feeds an Android list view from a list of time zone models, showing each zone's name in a row
 * inflated from listitem_timezone. Count and the indexer read the stored list directly. GetView
 * inflates a row only when no recycled row is passed in, then sets its text each time.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using TimeZone = App4.TrackViewShared.Model.TimeZone;
using Android.OS;


namespace App4.ModelAdapter
{
    /// <summary>
    /// TimeZone here is the model type from App4.TrackViewShared.Model, not System.TimeZone.
    /// </summary>
    public class TimeZoneAdapter : BaseAdapter<TimeZone>
    {
        private Activity context;
        /// <summary>
        /// Stored by reference, so the caller's later edits to this list change what Count and the
        /// indexer return.
        /// </summary>
        private List<TimeZone> list;

        public TimeZoneAdapter(Activity _context, List<TimeZone> _list)
            : base()
        {
            context = _context;
            list = _list;
        }

        public override TimeZone this[int position]
        {
            get
            {
                return this.list[position];
            }
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The id is the row position: the zone at index 3 gets id 3.
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.listitem_timezone, parent, false);
            }
            TimeZone timezone = this[position];
            // Set on every call because a recycled row still carries the name of the zone it
            // showed before.
            view.FindViewById<TextView>(Resource.Id.txtTimeZoneName).Text = timezone.name;
            return view;
        }
    }
}
