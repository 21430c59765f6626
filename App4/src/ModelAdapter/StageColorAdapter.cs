/*
 * Lists stage colors, showing each stage's name beside a swatch filled with its color code, and
 * reuses row views through a holder kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using Android.Graphics;

namespace App4.ModelAdapter
{
    public class StageColorAdapter : BaseAdapter<StageColor>
    {

        private Activity context = null;
        private List<StageColor> lstColors;

        /// <summary>
        /// Keeps a reference to the caller's list, so Count and the rows follow that list.
        /// </summary>
        public StageColorAdapter(List<StageColor> lstColors, Activity ctx)
            : base()
        {
            this.lstColors = lstColors;
            context = ctx;

        }

        public override StageColor this[int position]
        {
            get { return lstColors[position]; }
        }

        public override int Count
        {
            get { return lstColors.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderStageColor holder = null;
            LayoutInflater inflater = context.LayoutInflater;

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_stagecolor, null);
                holder = new ViewHolderStageColor();
                holder.imgColor = convertView.FindViewById<ImageView>(Resource.Id.imgtype);
                holder.txtColorCode = convertView.FindViewById<TextView>(Resource.Id.txttype);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderStageColor)convertView.Tag;
            }


            StageColor stageColor = this[position];
            holder.txtColorCode.Text = stageColor.StageColorName;
            // ParseColor accepts forms such as "#RRGGBB" and "#AARRGGBB". A null or malformed code
            // throws while the row is being bound.
            holder.imgColor.SetBackgroundColor(Android.Graphics.Color.ParseColor(stageColor.StageColorCode));

           
            return convertView;
        }

    }

    /// <summary>
    /// A Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    class ViewHolderStageColor : Java.Lang.Object
    {
        public TextView txtColorCode { get; set; }

        public ImageView imgColor { get; set; }
    }
}
