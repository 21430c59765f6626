/*
 * Multi-select list of PeriodicService items, each row a description and a checkbox. The adapter
 * keeps two public parallel lists, selected ids and selected descriptions. The constructor seeds
 * them from items already marked IsChecked, and a click listener on each checkbox updates them.
 * Each click also writes IsChecked back into the PeriodicService, so recycled rows redraw with the
 * right state.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using App4.AVLViewShared.Model;



namespace App4.ModelAdapter
{
    public class ServTypeListAdapter_mul : BaseAdapter<PeriodicService>
    {
        /// <summary>
        /// The caller's list, shared by reference; clicks change IsChecked on its items.
        /// </summary>
        public List<PeriodicService> list;
        public List<string> SelectedServTypeIds;
        public List<string> SelectedServiceTypeNames;
        Activity context;
        public string lastStage;
        bool[] itemChecked;

        public ServTypeListAdapter_mul(Activity _context, List<PeriodicService> _list)
        {
            context = _context;
            list = _list;
            itemChecked = new bool[_list.Count];
            SelectedServTypeIds = new List<string>();
            SelectedServiceTypeNames = new List<string>();

            // Seeding from IsChecked means a list reopened with earlier choices starts with those
            // entries selected. Example: items A (checked), B, C (checked) give ids [A, C] and
            // names in the same order.
            foreach (PeriodicService item in list)
            {
                if (item.IsChecked == true)
                {
                    SelectedServTypeIds.Add(item.periodicServiceId);
                    SelectedServiceTypeNames.Add(item.periodicServiceDesc);
                }
            }

            context = _context;
            list = _list;
        }
        public override PeriodicService this[int position]
        {
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }
        /// <summary>
        /// Used by the listener to update IsChecked and to read the description for the names list.
        /// </summary>
        public PeriodicService GetPersonnel(int position)
        {
            return list[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderAssignee view;
            LayoutInflater inflater = context.LayoutInflater;

            try
            {
                if (convertView == null)
                {
                    // Inflated without a parent, so layout attributes on the row's root are not
                    // applied.
                    convertView = inflater.Inflate(Resource.Layout.row_item_server_type, null);

                    view = new ViewHolderAssignee();
                    view.txtAssignee = (TextView)convertView.FindViewById(Resource.Id.txtAssignee);
                    view.ck1 = (CheckBox)convertView.FindViewById(Resource.Id.chk_subscribe);

                    convertView.Tag = view;
                }
                else
                {

                    view = (ViewHolderAssignee)convertView.Tag;
                }

                var thList = list[position];

                view.txtAssignee.Text = thList.periodicServiceDesc;
                // The checkbox Tag carries the service id, which the listener adds to or removes
                // from SelectedServTypeIds.
                view.ck1.Tag = thList.periodicServiceId;
                // Checked comes from the model rather than the recycled view, so reuse does not
                // carry another row's tick over.
                view.ck1.Checked = thList.IsChecked;

                // Each bind sets a new listener bound to this position, replacing the one from the
                // row's previous use.
                view.ck1.SetOnClickListener(new CheckedChangeListner2Assignee(this, position));
            }


            catch (System.Exception ex1)
            {
                System.Console.WriteLine(ex1.Message);
            }

            return convertView;
        }
    }
    /// <summary>
    /// Holder stored in the row Tag; this adapter sets only txtAssignee and ck1.
    /// </summary>
    class ViewHolderAssignee : Java.Lang.Object
    {
        public TextView txtAssignee { get; set; }
        public ImageView ImgPersonnel { get; set; }

        public ImageView ImgPersonnelb { get; set; }

        public CheckBox ck1 { get; set; }
    }
    /// <summary>
    /// A click listener rather than a checked-change listener, so it fires on user taps and not
    /// when GetView sets Checked from code.
    /// </summary>
    class CheckedChangeListner2Assignee : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        ServTypeListAdapter_mul itsAdapt;
        int pos;

        public CheckedChangeListner2Assignee(ServTypeListAdapter_mul adpt, int position)
        {
            itsAdapt = adpt;
            pos = position;
        }

        public void Dispose()
        {
        }
        public void OnClick(View v)
        {
            // The checkbox has already toggled when OnClick runs, so Checked is the new state.
            if (((CheckBox)v).Checked == true)
            {
                itsAdapt.SelectedServTypeIds.Add((string)((CheckBox)v).Tag);
                itsAdapt.GetPersonnel(pos).IsChecked = true;
                itsAdapt.SelectedServiceTypeNames.Add(itsAdapt.GetPersonnel(pos).periodicServiceDesc);

            }
            else
            {

                // List.Remove takes out only the first equal entry, so each uncheck removes one
                // matching id and one matching name.
                itsAdapt.SelectedServTypeIds.Remove((string)((CheckBox)v).Tag);
                itsAdapt.GetPersonnel(pos).IsChecked = false;
                itsAdapt.SelectedServiceTypeNames.Remove(itsAdapt.GetPersonnel(pos).periodicServiceDesc);
            }

        }

    }
}
