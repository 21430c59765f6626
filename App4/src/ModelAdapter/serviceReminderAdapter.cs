/*
 * Shows service reminders as a mixed list of section headers and reminder rows built from
 * VehicleServiceSchedule items. GetItemViewType treats an item with overdue or Month_year set as a
 * header. GetView then fills either a header, using overdue first and Month_year second, or a
 * reminder row with type, interval, overdue message, title and due date. The holders come from
 * separate factory methods and are kept in holder1 and holder2, replaced on every call. If filling
 * fails, a blank layout of the matching kind is inflated and returned instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class ServiceReminderAdapter : BaseAdapter<VehicleServiceSchedule>
    {
        List<VehicleServiceSchedule> lstServ;

        Activity context;
        LayoutInflater inflater;

        ViewHolderServReminder holder1;
        ViewHolderServReminderHeader holder2;
        public ServiceReminderAdapter(List<VehicleServiceSchedule> list, Activity ctx)
        {
            lstServ = list;
            context = ctx;
            inflater = ctx.LayoutInflater;
        }

        public override VehicleServiceSchedule this[int position]
        {
            get { return lstServ[position]; }
        }

        public override int Count
        {
            get
            {
                if (lstServ == null)
                    return 0;
                else
                    return lstServ.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returns 0 for a header when overdue or Month_year is not null, an empty string included,
        /// and 1 otherwise. A position outside the list falls into the catch and reads as a row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                if (lstServ[position].overdue != null || lstServ[position].Month_year != null)
                    return 0;
                else
                    return 1;
            }
            catch (Exception EX)
            {
                return 1;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View convView = convertView;
            try
            {
                VehicleServiceSchedule allServ = lstServ[position];

                if (GetItemViewType(position) == 0)
                {
                    View view = convertView;
                    if (view != null && convertView.GetType() == typeof(ViewHolderServReminderHeader))
                    {
                        holder2 = (ViewHolderServReminderHeader)convertView.Tag;
                    }
                    else
                    {
                        // Headers reuse the service log's section header layout and its ids.
                        view = inflater.Inflate(Resource.Layout.serviceLogSectionHeader, null);
                        holder2 = CreateViewHolderServRemHeader(view);
                        view.Tag = holder2;
                    }
                    view.SetOnClickListener(null);
                    view.SetOnLongClickListener(null);
                    // Only the first header line carries text; the second is hidden for every
                    // header.
                    holder2.txtHeader2.Visibility = ViewStates.Gone;

                    // overdue takes precedence over Month_year, so an item with both shows the
                    // overdue text. A Month_year equal to "January 9999", or an item where both
                    // are empty, gives a header whose text is hidden.
                    if (!string.IsNullOrEmpty(allServ.overdue))
                    {
                        holder2.txtHeader1.Text = allServ.overdue;
                    }
                    else if (!string.IsNullOrEmpty(allServ.Month_year))
                    {
                        if (allServ.Month_year == "January 9999")
                        {
                            holder2.txtHeader1.Text = "";
                            holder2.txtHeader1.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            holder2.txtHeader1.Text = allServ.Month_year;
                        }
                    }
                    else
                    {
                        holder2.txtHeader1.Text = "";
                        holder2.txtHeader1.Visibility = ViewStates.Gone;
                    }

                    return view;
                }
                else
                {
                    View v2 = convertView;
                    if (v2 != null && convertView.GetType() == typeof(ViewHolderServReminder))
                    {
                        holder1 = (ViewHolderServReminder)convertView.Tag;
                    }
                    else
                    {
                        v2 = inflater.Inflate(Resource.Layout.serviceReminderListItem, null);
                        holder1 = CreateViewHolder(v2);
                        v2.Tag = holder1;
                    }
                    holder1.txtType.Text = allServ.periodicServiceDesc;
                    holder1.txtInterval.Text = allServ.service_interval_text;
                    holder1.txtOverdue.Text = allServ.overDueMessage;
                    holder1.txtRemnInfo.Text = allServ.serviceTitle1;
                    // txtDate is set only when a due date exists. A reused view would then keep
                    // the old date, but views are never reused here because of the type check. The
                    // date is read as "dd-MMM-yyyy", e.g. "05-Mar-2020" shows as "Thursday, 05";
                    // any other form leaves it blank.
                    if (allServ.serviceDueDateStr != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParseExact(allServ.serviceDueDateStr, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                            holder1.txtDate.Text = dt.ToString("dddd, dd", CultureInfo.InvariantCulture);
                        else
                            holder1.txtDate.Text = "";
                    }

                    return v2;
                }
            }
            catch (Exception esSum)
            {
                // Inflates an empty layout of the kind the item would have used, so the list still
                // receives a view for this position.
                return inflater.Inflate(GetItemViewType(position) == 0 ? Resource.Layout.serviceLogSectionHeader : Resource.Layout.serviceReminderListItem, null);
            }
        }
        /// <summary>
        /// Looks up all five reminder text fields once for a newly inflated row.
        /// </summary>
        ViewHolderServReminder CreateViewHolder(View v2)
        {
            return new ViewHolderServReminder
            {
                txtType = v2.FindViewById<TextView>(Resource.Id.txtType),
                txtInterval = v2.FindViewById<TextView>(Resource.Id.txtInterval),
                txtRemnInfo = v2.FindViewById<TextView>(Resource.Id.txtRemnInfo),
                txtOverdue = v2.FindViewById<TextView>(Resource.Id.txtOverdue),
                txtDate = v2.FindViewById<TextView>(Resource.Id.txtDate)
            };
        }
        /// <summary>
        /// Uses the same header ids as the service log's header layout.
        /// </summary>
        ViewHolderServReminderHeader CreateViewHolderServRemHeader(View v1)
        {
            return new ViewHolderServReminderHeader
            {
                txtHeader1 = v1.FindViewById<TextView>(Resource.Id.txtServLogHeader1),
                txtHeader2 = v1.FindViewById<TextView>(Resource.Id.txtServLogHeader2)
            };
        }
    }
    /// <summary>
    /// Subclasses Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    class ViewHolderServReminder : Java.Lang.Object
    {
        public TextView txtType { get; set; }
        public TextView txtInterval { get; set; }
        public TextView txtOverdue { get; set; }
        public TextView txtRemnInfo { get; set; }
        public TextView txtDate { get; set; }
    }
    class ViewHolderServReminderHeader : Java.Lang.Object
    {
        public TextView txtHeader1 { get; set; }
        public TextView txtHeader2 { get; set; }
    }
}
