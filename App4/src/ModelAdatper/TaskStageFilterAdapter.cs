/*
 * Multi-select list of TaskStage rows, each with a name, a colour swatch and a checkbox. Selection
 * is kept in two places that move together. One is the IsChecked flag on each TaskStage, which
 * GetView reads to draw the checkbox. The other is SelectedStageIds, which the constructor seeds
 * from stages already checked and CheckedChangeListner2 updates on each click. Rows are recycled
 * through a ViewHolder kept in each row's Tag.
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
    class TaskStageAdapter
    {
    }
    public class TaskStageFilterAdapter : BaseAdapter<TaskStage>
    {
        private Activity context;
        private List<TaskStage> lstTaskStage;
        private bool[] itemChecked;
        /// <summary>
        /// Public so the hosting screen can read the chosen stage ids; they appear in the order
        /// they were checked.
        /// </summary>
        public List<long> SelectedStageIds;
        public string lastStage;
        public TaskStageFilterAdapter(Activity ctx, List<TaskStage> taskStageList)
        {
            this.context = ctx;
            this.lstTaskStage = taskStageList;
            itemChecked = new bool[lstTaskStage.Count];
            SelectedStageIds = new List<long>();
            // Stages that arrive already checked are preselected, so the id list matches the
            // checkboxes before any click.
            foreach (TaskStage stage in taskStageList)
            {
                if (stage.IsChecked)
                {
                    SelectedStageIds.Add(stage.taskStageId);
                }

            }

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

        /// <summary>
        /// Returns the same item as the indexer; the click listener uses it to write IsChecked
        /// back.
        /// </summary>
        public TaskStage GetStage(int position)
        {
            return lstTaskStage[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

       

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
           
            ViewHolder vh;
            LayoutInflater layoutInflater = context.LayoutInflater;
            if (convertView == null)
            {
                convertView = layoutInflater.Inflate(Resource.Layout.tasktypelistrow, null);
                vh = new ViewHolder();

                vh.txtStageName = convertView.FindViewById<TextView>(Resource.Id.txtStageName);
                vh.ImgColor = convertView.FindViewById<ImageView>(Resource.Id.ImgColor);
                vh.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.txtCkStage);

                convertView.Tag = vh;

            }
            else
            {
                vh = (ViewHolder)convertView.Tag;

            }

            var item = this[position];
            vh.txtStageName.Text = item.taskStageDesc;

            // A missing colour is replaced with grey and stored on the TaskStage itself, so the
            // default stays on that object.
            if (item.colorCode == null || item.colorCode == "")
            {
                item.colorCode = "#808080";
            }
            
            vh.ImgColor.SetBackgroundColor(Android.Graphics.Color.ParseColor(item.colorCode));

            // The stage id rides in the checkbox Tag so the click handler can add or remove it
            // without looking up the stage.
            vh.ck1.Tag = item.taskStageId;
            vh.ck1.Checked = item.IsChecked;
            // A fresh listener on each bind carries the current position and replaces the one a
            // recycled checkbox held.
            vh.ck1.SetOnClickListener(new CheckedChangeListner2(this, position));

            return convertView;
          
        }

  
        
    }
    class ViewHolder : Java.Lang.Object
    {
        public TextView txtStageName { get; set; }
        public ImageView ImgColor { get; set; }
        public CheckBox ck1 { get; set; }
    }




    /// <summary>
    /// Click handler for one checkbox of a TaskStageFilterAdapter, keeping the id list and the
    /// stage's IsChecked flag in step.
    /// </summary>
    class CheckedChangeListner2 : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        TaskStageFilterAdapter itsAdapt;
        int pos;
        public CheckedChangeListner2(TaskStageFilterAdapter adpt, int position)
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
                itsAdapt.SelectedStageIds.Add((int)v.Tag);
                // Writing IsChecked back keeps the box right when this row is recycled and
                // redrawn; no NotifyDataSetChanged is needed, as the clicked box already shows its
                // new state and other rows are unaffected.
                itsAdapt.GetStage(pos).IsChecked = true;

            }
            else
            {
                // List.Remove returns false when the value is absent, so removing an id that is
                // not in the list changes nothing.
                itsAdapt.SelectedStageIds.Remove((int)v.Tag);
                itsAdapt.GetStage(pos).IsChecked = false;
            }

        }


    }




}
