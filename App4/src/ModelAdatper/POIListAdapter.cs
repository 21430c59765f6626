/*
 * Displays WayPoint names in TaskListpoiRow rows using a view holder. A row is inflated only when
 * convertView is null. Its single TextView is then cached in a ViewHolderWayPointSelection kept in
 * the row's Tag, and later calls cast the Tag back and just set the text. The adapter reads the
 * list it was given without copying it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TrackViewShared.Model;


namespace App4.ModelAdatper
{
    public class POIListAdapter : BaseAdapter<WayPoint>
    {
        private List<WayPoint> lstWayPoints;
        private Activity context;
        public POIListAdapter(List<WayPoint> lstWayPoints, Activity ctx)
        {
            this.lstWayPoints = lstWayPoints;
            this.context = ctx;
        }

        public override WayPoint this[int position]
        {
            get
            {
                return lstWayPoints[position];
            }
        }

        public override int Count
        {
            get
            {
                return lstWayPoints.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderWayPointSelection vh;
            LayoutInflater layoutInflater = context.LayoutInflater;
            if (convertView == null)
            {
                convertView = layoutInflater.Inflate(Resource.Layout.TaskListpoiRow, null);
                vh = new ViewHolderWayPointSelection();

                // In this layout the waypoint name goes into the view with id txtErroDesc.
                vh.poiName = convertView.FindViewById<TextView>(Resource.Id.txtErroDesc);
                convertView.Tag = vh;

            }
            else
            {
                vh = (ViewHolderWayPointSelection)convertView.Tag;

            }

            WayPoint wayPoint = this[position];

            vh.poiName.Text = wayPoint.wayPointName;

            return convertView;
        }



    }

   /// <summary>
   /// Derives from Java.Lang.Object so it can be stored as a View Tag.
   /// </summary>
   internal class ViewHolderWayPointSelection : Java.Lang.Object
    {
        public TextView poiName { get; set; }
    }

}
