/*
 * Shows FormSelect items as checkboxes labelled with each item's Value and keeps SelectedStageIds,
 * the Values of ticked items, in step with each item's IsChecked flag. The constructor seeds
 * SelectedStageIds from items already checked. After that, a CheckedChangeListner22 attached to
 * each row updates both the list and the item on every click.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App4;
using App4.TrackViewShared.Model;
using System.Collections.Generic;
using System.Net.Http;

using Java.IO;
using Java.Lang;


namespace App4.ModelAdapter
{
    public class FormCheckListSelectionAdapter : BaseAdapter<FormSelect>
    {

        Activity context;
        List<FormSelect> lstTaskStage;
        bool[] itemChecked;
        public List<string> SelectedStageIds;
        public string lastStage;

        public FormCheckListSelectionAdapter(Activity ctx, List<FormSelect> taskStageList)
        {
            this.context = ctx;
            this.lstTaskStage = taskStageList;
            this.itemChecked = new bool[lstTaskStage.Count];
            SelectedStageIds = new List<string>();
            foreach (FormSelect r in taskStageList)
            {
                if (r.IsChecked == true)
                {
                    SelectedStageIds.Add(r.Value);
                }
            }
        }
        public override FormSelect this[int position]
        {
            get { return lstTaskStage[position]; }
        }

        public override int Count { get { return lstTaskStage.Count; } }

        public FormSelect GetStage(int position)
        {
            return lstTaskStage[position];
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            ViewHolderFormCheckList holder = null;
            LayoutInflater inflater = this.context.LayoutInflater;


            // Rows are inflated once and their views cached in a holder in Tag; recycled rows are
            // rebound from the item at the current position.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.StageSelect, null);

                holder = new ViewHolderFormCheckList();
                holder.txtStageName = convertView.FindViewById<TextView>(Resource.Id.stageselect1);
                holder.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
                convertView.Tag = holder;


            }
            else
            {
                holder = (ViewHolderFormCheckList)convertView.Tag;
            }

            FormSelect r = this[position];


            holder.txtStageName.Text = r.Value;
            // The Tag holds the item's Value, which the click listener reads back as the id to add
            // or remove.
            holder.ck1.Tag = r.Value;
            holder.ck1.Checked = r.IsChecked;

            // A new listener is attached on each bind so it refers to this row's current position.
            holder.ck1.SetOnClickListener(new CheckedChangeListner22(this, position));

            return convertView;
        }

    }

    class ViewHolderFormCheckList : Java.Lang.Object
    {
        public TextView txtStageName { get; set; }
        public CheckBox ck1 { get; set; }
    }

    class CheckedChangeListner22 : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        FormCheckListSelectionAdapter itsAdapt;
        int pos;

        public CheckedChangeListner22(FormCheckListSelectionAdapter adpt, int position)
        {
            this.itsAdapt = adpt;
            this.pos = position;

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// For example, with items "A" and "B" where only "B" starts checked, SelectedStageIds is
        /// ["B"]; ticking "A" makes it ["B", "A"] and then unticking "B" leaves ["A"]. Remove drops
        /// only the first equal entry.
        /// </summary>
        public void OnClick(View v)
        {
            // A CheckBox toggles its state before calling the click listener, so Checked here is
            // the new state.
            if (((CheckBox)v).Checked)
            {
                itsAdapt.SelectedStageIds.Add(((View)v).Tag.ToString());
                itsAdapt.GetStage(pos).IsChecked = true;


            }
            else
            {
                itsAdapt.SelectedStageIds.Remove(((View)v).Tag.ToString());
                itsAdapt.GetStage(pos).IsChecked = false;

            }
        }
    }
}
