/*
 * Shows a summary row for each task stage: its description, its task count and a flag icon tinted
 * with the stage's color over a fixed background icon. Row views are recycled through a private
 * holder stored in the view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using Android.Graphics;
using Java.IO;

namespace App4.ModelAdapter
{
    public class TaskSummaryAdapter : BaseAdapter<TaskSummary>
    {
        private Activity context = null;
        private List<TaskSummary> taskSummarylist;

        public TaskSummaryAdapter(List<TaskSummary> lstTaskSummery, Activity ctx)
            : base()
        {
            taskSummarylist = lstTaskSummery;
            context = ctx;
        }

        public override TaskSummary this[int position]
        {
            get { return taskSummarylist[position]; }
        }

        public override int Count
        {
            get { return taskSummarylist.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderTaskSummary holder = null;
            LayoutInflater inflater = context.LayoutInflater;

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_personnel_stage, null);
                holder = new ViewHolderTaskSummary();
                holder.ImgPersonnelStageflag = convertView.FindViewById<ImageView>(Resource.Id.ImgPersonnelStageflag);
                holder.txtersonnelStageName = convertView.FindViewById<TextView>(Resource.Id.txtersonnelStageName);
                holder.txtersonnelStageTaskCount = convertView.FindViewById<TextView>(Resource.Id.txtersonnelStageTaskCount);
                holder.ImgPersonnelStageflagb = convertView.FindViewById<ImageView>(Resource.Id.bgimage2);
                
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderTaskSummary)convertView.Tag;
            }

            TaskSummary taskSummary = this[position];
            holder.txtersonnelStageName.Text = taskSummary.taskListDesc;
            // The count is shown as plain text, so 12 becomes "12".
            holder.txtersonnelStageTaskCount.Text = taskSummary.taskCount.ToString();
            holder.ImgPersonnelStageflag.SetImageResource(Resource.Drawable.ic_stageflag);
            // Falls back to grey when the code is null, empty or a bare "#", so "#" and "" both
            // become "#808080". The single-color SetColorFilter overload tints with SrcAtop, which
            // recolors the flag while keeping its transparent areas.
            holder.ImgPersonnelStageflag.SetColorFilter(Android.Graphics.Color.ParseColor((String.IsNullOrEmpty(taskSummary.colorCode) || taskSummary.colorCode == "#") ? "#808080" : taskSummary.colorCode));
            holder.ImgPersonnelStageflagb.SetImageResource(Resource.Drawable.stageicon2);
            return convertView;
            
        }

        /// <summary>
        /// Nested and private because only this adapter binds these views, and a Java.Lang.Object
        /// so it fits in View.Tag.
        /// </summary>
        private class ViewHolderTaskSummary : Java.Lang.Object
        {
            public ImageView ImgPersonnelStageflag { get; set; }

            public TextView txtersonnelStageName { get; set; }

            public TextView txtersonnelStageTaskCount { get; set; }
            public ImageView ImgPersonnelStageflagb { get; set; }
        }
    }
}
