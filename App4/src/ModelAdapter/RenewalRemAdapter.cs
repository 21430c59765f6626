/*
 * Feeds a list of VehicleRenewalType items to an Android list view, mixing header rows and
 * reminder rows. GetItemViewType sorts each position into a header (0) or an entry (1), and
 * GetView uses that result to pick a layout. GetView then builds a holder of TextViews, stores it
 * in the view's Tag and fills it from the item. The holder fields are shared by every GetView call
 * and hold only the most recently bound row's holder.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Telephony;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using App4.Screens;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using App4.AVLViewShared.Model;
using System.Globalization;
using Android.Support.V7.Widget;
using SearchView = Android.Support.V7.Widget.SearchView;
using Android.Support.V7.App;
using Android.Support.Design.Widget;

namespace App4.ModelAdapter
{
    /// <summary>
    /// Lists renewal reminders with month header rows mixed in, using the same header rule as the
    /// fuel adapter.
    /// </summary>
    public class RenewalRemAdapter : BaseAdapter<VehicleRenewalType>
    {
        /// <summary>
        /// Held by reference, so changes the caller makes to this list show up here. A null list
        /// reports zero rows.
        /// </summary>
        private List<VehicleRenewalType> lstRenewal;
        Activity context;
        LayoutInflater inflater;
        /// <summary>
        /// Overwritten on each GetView call that renders an entry row.
        /// </summary>
        ViewHolderRenReminder holder1;
        ViewHolderRenReminderHeader holder2;

        /// <summary>
        /// The context's LayoutInflater is captured once, so ctx must not be null.
        /// </summary>
        public RenewalRemAdapter(List<VehicleRenewalType> lst, Activity ctx) : base()
        {
            lstRenewal = lst;
            context = ctx;
            inflater = ctx.LayoutInflater;
        }
        /// <summary>
        /// No bounds check is made, so an out-of-range position throws from the list indexer.
        /// </summary>
        public override VehicleRenewalType this[int position] { get { return lstRenewal[position]; } }
        public override int Count
        {
            get
            {
                if (lstRenewal == null) return 0;
                return lstRenewal.Count;
            }
        }
        /// <summary>
        /// The id is the position itself, so ids move when items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Returns 0 for a header row (Month_year or Date_expanded set) and 1 otherwise. Any
        /// failure, such as an out-of-range position, falls back to 1.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                // Both fields are tested for null, not for empty. For example, Month_year "" with
                // Date_expanded null still counts as a header (0), while both null gives an entry
                // (1).
                if (lstRenewal[position].Date_expanded != null || lstRenewal[position].Month_year != null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                return 1;
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Kept so the catch path has something to return.
            View view = convertView;
            try
            {
                // An out-of-range position throws here and is handled by the catch below.
                VehicleRenewalType item = lstRenewal[position];
                if (this.GetItemViewType(position) == 0)
                {
                    View view2 = convertView as View;
                    // Inflates a header layout and stores its holder in Tag, so a later call can
                    // read the holder back from the view.
                    if (view2 == null || view2.GetType() != typeof(ViewHolderRenReminderHeader))
                    {
                        view2 = inflater.Inflate(Resource.Layout.fuelloghdr, null);
                        holder2 = CreateViewHolderHeader(view2);
                        view2.Tag = holder2;
                    }
                    else
                    {
                        holder2 = view2.Tag as ViewHolderRenReminderHeader;
                    }
                    // Header rows drop click listeners so taps on them do nothing.
                    view2.SetOnClickListener(null);
                    view2.SetOnLongClickListener(null);
                    // Empty and null are handled alike here. For example, a header with Month_year
                    // "" and Date_expanded null returns 0 above, but both lines are then hidden.
                    if (!string.IsNullOrEmpty(item.Month_year))
                    {
                        holder2.txtHeader1.Text = item.Month_year;
                    }
                    else
                    {
                        holder2.txtHeader1.Text = "";
                        holder2.txtHeader1.Visibility = ViewStates.Gone;
                    }
                    // Unlike fuel headers, both header lines can show here, with the second line
                    // holding Date_expanded.
                    if (!string.IsNullOrEmpty(item.Date_expanded))
                    {
                        holder2.txtHeader2.Text = item.Date_expanded;
                    }
                    else
                    {
                        holder2.txtHeader2.Text = "";
                        holder2.txtHeader2.Visibility = ViewStates.Gone;
                    }
                    return view2;
                }
                // Only entry rows (view type 1) reach this point.
                View view1 = convertView as View;
                if (view1 == null || view1.GetType() != typeof(ViewHolderRenReminder))
                {
                    view1 = inflater.Inflate(Resource.Layout.RenewalRemList, null);
                    holder1 = CreateViewHolder(view1);
                    view1.Tag = holder1;
                }
                else
                {
                    holder1 = view1.Tag as ViewHolderRenReminder;
                }
                // The description, due info and title go into views whose ids were named for other
                // content.
                holder1.txtRType.Text = item.periodic_service_desc;
                holder1.txtOverdue.Text = item.dueInfo;
                holder1.txtaddRemndr.Text = item.serviceTitle1;
                return view1;
            }
            catch (System.Exception)
            {
            }
            // Exceptions are swallowed silently, and the row falls back to convertView, which may
            // be null.
            return view;
        }
        /// <summary>
        /// Header and entry holders use separate layouts. Only the entry layout is RenewalRemList;
        /// headers reuse fuelloghdr.
        /// </summary>
        private ViewHolderRenReminder CreateViewHolder(View v2)
        {
            return new ViewHolderRenReminder
            {
                txtRType = v2.FindViewById<TextView>(Resource.Id.txtOdoReading),
                txtOverdue = v2.FindViewById<TextView>(Resource.Id.txtOverdue),
                txtaddRemndr = v2.FindViewById<TextView>(Resource.Id.txtVehicleInfo),
            };
        }
        /// <summary>
        /// Reads the two header lines, hdr1 and hdr2, from the fuelloghdr layout.
        /// </summary>
        private ViewHolderRenReminderHeader CreateViewHolderHeader(View v1)
        {
            return new ViewHolderRenReminderHeader
            {
                txtHeader1 = v1.FindViewById<TextView>(Resource.Id.hdr1),
                txtHeader2 = v1.FindViewById<TextView>(Resource.Id.hdr2),
            };
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag.
    /// </summary>
    class ViewHolderRenReminder : Java.Lang.Object
    {
        public TextView txtRType { set; get; }
        public TextView txtOverdue { set; get; }
        public TextView txtaddRemndr { set; get; }
        public LinearLayout lladdRemndr { set; get; }
    }
    /// <summary>
    /// Also a Java.Lang.Object so it can be kept in a header view's Tag.
    /// </summary>
    class ViewHolderRenReminderHeader : Java.Lang.Object
    {
        public TextView txtHeader1 { set; get; }
        public TextView txtHeader2 { set; get; }
    }
}
