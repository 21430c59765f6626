/*
 * Presents task stages as a single-choice list of checkboxes. The choice lives on the adapter as
 * selected_position and selectedStageId. CheckedChangeListner3Admin updates both on each click and
 * calls NotifyDataSetChanged. GetView then rebinds the rows so that only the selected position
 * stays checked, and callers read the chosen stage from selectedStageId.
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
using TrackViewShared.Model;


namespace App4.ModelAdapter
{
    public class TaskStageSelectionAdminAdapter : BaseAdapter<TaskStage>
    {
        private Activity context;
        private List<TaskStage> lstTaskStage;

        /// <summary>
        /// Sized to the item count when the adapter is constructed.
        /// </summary>
        public int[] chkBoxes;
        /// <summary>
        /// Holds the clicked checkbox's Tag text in the form "id_description". It is "" after a
        /// deselect and null until the first click.
        /// </summary>
        public string selectedStageId { get; set; }
        /// <summary>
        /// -1 means no stage is selected, which is also the starting state.
        /// </summary>
        public int selected_position { get; set; }
        /// <summary>
        /// Stored exactly as passed in.
        /// </summary>
        public long currentStageId { get; set; }

        public TaskStageSelectionAdminAdapter(List<TaskStage> lstTaskStage, Activity ctx, long currentStageId)
            : base()
        {
            this.lstTaskStage = lstTaskStage;
            context = ctx;
            selected_position = -1;
            this.currentStageId = currentStageId;
            chkBoxes = new int[lstTaskStage.Count];
        }

        public override TaskStage this[int position]
        {
            get { return lstTaskStage[position]; }
        }

        public override int Count
        {
            get { return lstTaskStage.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderStageSelectionAdmin holder = null;
            LayoutInflater inflater = context.LayoutInflater;

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.listitem_stage_selection2, null);
                holder = new ViewHolderStageSelectionAdmin();
                holder.txtStageName = convertView.FindViewById<TextView>(Resource.Id.txtStageName);
                holder.ImgColor = convertView.FindViewById<ImageView>(Resource.Id.ImgColor);
                holder.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderStageSelectionAdmin)convertView.Tag;
            }

            TaskStage StageName = this[position];
            holder.txtStageName.Text = StageName.taskStageDesc;

            // A missing color is replaced with grey, and the grey is written back into the
            // TaskStage item.
            if (String.IsNullOrEmpty(StageName.colorCode))
            {
                StageName.colorCode = "#808080";
            }

            holder.ImgColor.SetBackgroundColor(Android.Graphics.Color.ParseColor(StageName.colorCode));
            // Carries the stage identity to the click handler. For example, id 7 with description
            // "Done" gives "7_Done".
            holder.ck1.Tag = StageName.taskStageId + "_" + StageName.taskStageDesc;

            // Recomputed on every bind, so a recycled row never keeps a check from another
            // position.
            holder.ck1.Checked = (selected_position == position);
            // A new listener is attached on each bind, replacing the previous one, so clicks
            // always report the position this row now shows.
            holder.ck1.SetOnClickListener(new CheckedChangeListner3Admin(this, position));

            return convertView;
        }
    }

    class ViewHolderStageSelectionAdmin : Java.Lang.Object
    {
        public TextView txtStageName { get; set; }

        public ImageView ImgColor { get; set; }

        public CheckBox ck1 { get; set; }
    }

    /// <summary>
    /// Shares the adapter's selection state and knows which position its checkbox was bound to.
    /// </summary>
    class CheckedChangeListner3Admin : Java.Lang.Object, View.IOnClickListener
    {
        private TaskStageSelectionAdminAdapter itsAdapt;
        private int pos;

        public CheckedChangeListner3Admin(TaskStageSelectionAdminAdapter adpt, int position)
        {
            itsAdapt = adpt;
            pos = position;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The CheckBox has already toggled when OnClick runs. A box that is now checked becomes
        /// the single selection, and an unchecked one clears it. NotifyDataSetChanged then makes
        /// GetView uncheck every other row.
        /// </summary>
        public void OnClick(View v)
        {
            var checkBox = v as CheckBox;
            if (checkBox.Checked)
            {
                itsAdapt.selected_position = pos;
                itsAdapt.selectedStageId = checkBox.Tag.ToString();
            }
            else
            {
                itsAdapt.selected_position = -1;
                itsAdapt.selectedStageId = "";
            }

            itsAdapt.NotifyDataSetChanged();
        }
    }

}
