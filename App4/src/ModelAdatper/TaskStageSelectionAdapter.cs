/*
 * Single-choice stage picker. selected_position and selectedStageId hold the choice. A click on a
 * row's checkbox sets them from that row or clears them, then redraws the list so only the
 * selected row stays checked. When the picker opens for an existing task, a non-zero
 * currentStageId preselects the matching stage the first time GetView binds that row.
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
    public class TaskStageSelectionAdapter : BaseAdapter<TaskStage>
    {
        private Activity context;
        private List<TaskStage> lstTaskStage;
        public int[] chkBoxes;
        /// <summary>
        /// Holds "&lt;id&gt;_&lt;description&gt;" of the chosen stage, copied from the checkbox
        /// Tag, or "" after unchecking; it stays unset until a selection is made.
        /// </summary>
        public string selectedStageId { get; set; }
        public int selected_position { get; set; }

        //this is current task stage id, if the activily is load as edit task
        public long currentStageId { get; set; }

        public TaskStageSelectionAdapter(List<TaskStage> lstTaskStage, Activity ctx,long currentStageId)
        {
            this.lstTaskStage = lstTaskStage;
            this.context = ctx;
            // -1 matches no position, so nothing is checked until a stage is chosen.
            this.selected_position = -1;
            this.currentStageId = currentStageId;
            chkBoxes = new int[lstTaskStage.Count];
        }
        public override global::TrackViewShared.Model.TaskStage this[int position]
        {
            get
            {
                return lstTaskStage[position];
            }
        }
        public override int Count
        {
            get
            {
                return lstTaskStage.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

    

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderStageSelection vh;
            LayoutInflater layoutInflater = context.LayoutInflater;
            if (convertView == null)
            {
                convertView = layoutInflater.Inflate(Resource.Layout.pickerrow, null);
                vh = new ViewHolderStageSelection();

                vh.txtStageName = convertView.FindViewById<TextView>(Resource.Id.txtPickerStageName);
                vh.ImgColor = convertView.FindViewById<ImageView>(Resource.Id.ImgPickerColor);
                vh.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.ckPicker);

                convertView.Tag = vh;

            }
            else
            {
                vh = (ViewHolderStageSelection)convertView.Tag;

            }

            TaskStage stage = this[position];

            // Preselection fires once, and only when the matching row is bound. For example, with
            // currentStageId 7 and the stage at position 2 having id 7 and description "Open",
            // binding position 2 sets selected_position to 2 and selectedStageId to "7_Open". It
            // then resets currentStageId to 0, so later binds and clicks decide the choice. A
            // currentStageId of 0 means no preselection.
            if (currentStageId != 0 && stage.taskStageId == currentStageId)
            {
                vh.ck1.Checked = true;
                selected_position = position;
                selectedStageId = stage.taskStageId + "_" + stage.taskStageDesc;
                currentStageId = 0;
            }

            vh.txtStageName.Text = stage.taskStageDesc;

            // A lone "#" is treated like an empty colour and replaced with grey, since ParseColor
            // cannot read it.
            if (string.IsNullOrEmpty(stage.colorCode) || stage.colorCode == "#"){
                stage.colorCode = "#808080";
            }

            vh.ImgColor.SetBackgroundColor(Android.Graphics.Color.ParseColor(stage.colorCode));
            vh.ck1.Tag = stage.taskStageId+"_"+stage.taskStageDesc;
            // The checked state comes from selected_position on every bind, so a recycled checkbox
            // never keeps another row's state.
            vh.ck1.Checked = selected_position == position;
            vh.ck1.SetOnClickListener(new CheckedChangeListner3(this, position));
            return convertView;
        }


    }
    class ViewHolderStageSelection : Java.Lang.Object
    {
        public TextView txtStageName { get; set; }
        public ImageView ImgColor { get; set; }
        public CheckBox ck1 { get; set; }

    }


    /// <summary>
    /// Click handler binding one checkbox to one position of a TaskStageSelectionAdapter.
    /// </summary>
    class CheckedChangeListner3 : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        TaskStageSelectionAdapter itsAdapt;
        int pos;
        public CheckedChangeListner3(TaskStageSelectionAdapter adpt, int position)
        {
            itsAdapt = adpt;
            pos = position;

        }
        public void Dispose()
        {

        }
        public void OnClick(View v)
        {
         
            bool checkBoxResult = ((CheckBox)v).Checked;
            if (checkBoxResult)
            {
                itsAdapt.selected_position = pos;
                itsAdapt.selectedStageId = v.Tag.ToString();

            }
            else
            {
                itsAdapt.selected_position = -1;
                itsAdapt.selectedStageId = "";
            }
            // Redrawing every row clears the box on the previously selected row, keeping at most
            // one checked.
            itsAdapt.NotifyDataSetChanged();


        }


    }
}
