/*
 * Presents FormSelect items as checkboxes of which at most one is ticked, tracked by
 * selected_position (-1 for none) and selectedStageId, the ticked item's Value. Each row gets a
 * CheckedChangeListner33 that updates those two properties on click and asks the adapter to
 * redraw. GetView ticks only the row at selected_position.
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

using View = Android.Views.View;


namespace App4.ModelAdapter
{
    public class FormRadioSelectionAdapter : BaseAdapter<FormSelect>
    {

        Activity context;
        List<FormSelect> lstTaskStage;
        public int[] chkBoxes;
        public string selectedStageId { get; set; }
        public int selected_position { get; set; }
        public long currentStageId { get; set; }
        public FormRadioSelectionAdapter(List<FormSelect> lstTaskStage, Activity ctx)
        {
            this.lstTaskStage = lstTaskStage;
            context = ctx;
            // -1 means nothing is selected, since no row position is negative.
            selected_position = -1;
            currentStageId = currentStageId;
            chkBoxes = new int[lstTaskStage.Count];

        }
        public override FormSelect this[int position]
        {
            get { return lstTaskStage[position]; }
        }

        public override int Count { get { return lstTaskStage.Count; } }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            ViewHolderFormRadioSelection holder = null;
            LayoutInflater inflater = this.context.LayoutInflater;


            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.StageSelect, null);

                holder = new ViewHolderFormRadioSelection();
                holder.txtStageName = convertView.FindViewById<TextView>(Resource.Id.stageselect1);
                holder.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
                convertView.Tag = holder;

            }
            else
            {
                holder = (ViewHolderFormRadioSelection)convertView.Tag;
            }

            FormSelect r = this[position];


            holder.txtStageName.Text = r.Value;
            // The Tag carries the item's Value for the listener to copy into selectedStageId.
            holder.ck1.Tag = r.Value;



            // A row's tick comes only from selected_position, not from the item's IsChecked, so a
            // redraw clears the previous choice.
            holder.ck1.Checked = selected_position == position ? true : false;



            holder.ck1.SetOnClickListener(new CheckedChangeListner33(this, position));

            return convertView;
        }

    }

    class ViewHolderFormRadioSelection : Java.Lang.Object
    {
        public TextView txtStageName { get; set; }
        public CheckBox ck1 { get; set; }
    }

    class CheckedChangeListner33 : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        FormRadioSelectionAdapter itsAdapt;
        int pos;

        public CheckedChangeListner33(FormRadioSelectionAdapter adpt, int position)
        {
            this.itsAdapt = adpt;
            this.pos = position;

        }

        public void Dispose()
        {
        }



        public void OnClick(View v)
        {

            // For example, with row 2 selected, ticking row 4 sets selected_position to 4 and
            // selectedStageId to row 4's Value, and the redraw shows row 2 unticked; unticking row
            // 4 resets them to -1 and an empty string.
            if (((CheckBox)v).Checked)
            {

                itsAdapt.selected_position = pos;
                itsAdapt.selectedStageId = ((View)v).Tag.ToString();


            }
            else
            {

                itsAdapt.selected_position = -1;
                itsAdapt.selectedStageId = "";


            }

            // Without the redraw the old row would stay ticked on screen until it was next
            // rebound.
            itsAdapt.NotifyDataSetChanged();

        }

    }

}
