/*
 * Shows a service log as a mixed list of section headers and service rows built from
 * VehicleServiceSchedule items. GetItemViewType marks an item as a header when Date_expanded or
 * Month_year is set. GetView uses that type to pick the header or row layout, each with its own
 * holder from the matching factory method. The reuse check compares the view's class with a holder
 * class, and a View is never a holder. So every call inflates a fresh layout and simply replaces
 * the holder fields.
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
    public class ServiceLogAdapter : BaseAdapter<VehicleServiceSchedule>
    {
        List<VehicleServiceSchedule> lstServ;

        Activity context;
        LayoutInflater inflater;

        ViewHolderServLog holder1;
        ViewHolderServLogHeader holder2;
        public ServiceLogAdapter(List<VehicleServiceSchedule> list, Activity ctx)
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
        /// An item whose Date_expanded or Month_year is not null, even if empty, is a header (0);
        /// anything else is a row (1). A position outside the list falls into the catch and is
        /// treated as a row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                if (lstServ[position].Date_expanded != null || lstServ[position].Month_year != null)
                {
                    return 0;
                }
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
                    if (view != null && convertView.GetType() == typeof(ViewHolderServLogHeader))
                    {
                        holder2 = (ViewHolderServLogHeader)convertView.Tag;
                    }
                    else
                    {
                        view = inflater.Inflate(Resource.Layout.serviceLogSectionHeader, null);
                        holder2 = CreateViewHolderServLogHeader(view);
                        view.Tag = holder2;
                    }
                    // Listeners set directly on the header view are removed, so a header carries
                    // no click or long-click handler of its own.
                    view.SetOnClickListener(null);
                    view.SetOnLongClickListener(null);

                    // A header built from Date_expanded alone, with Month_year empty, hides its
                    // first text line. The second line is hidden for every header.
                    if (!string.IsNullOrEmpty(allServ.Month_year))
                    {
                        holder2.txtHeader1.Text = allServ.Month_year;
                    }
                    else
                    {
                        holder2.txtHeader1.Text = "";
                        holder2.txtHeader1.Visibility = ViewStates.Gone;
                    }
                    holder2.txtHeader2.Visibility = ViewStates.Gone;
                    return view;
                }
                else
                {
                    View v2 = convertView;
                    if (v2 != null && convertView.GetType() == typeof(ViewHolderServLog))
                    {
                        holder1 = (ViewHolderServLog)convertView.Tag;
                    }
                    else
                    {
                        v2 = inflater.Inflate(Resource.Layout.serviceLogListItem, null);
                        holder1 = CreateViewHolder(v2);
                        v2.Tag = holder1;
                    }
                    // Price, description and service type are copied as already formatted strings
                    // from the item.
                    holder1.txtslAmount.Text = allServ.displayPrice;
                    holder1.txtslInfo.Text = allServ.displayDesc;
                    holder1.txtServtype.Text = allServ.periodicServiceDesc;

                    // lastServiceDateStr is expected in the "dd-MMM-yyyy" form, e.g. "05-Mar-2020". If
                    // it does not match, or is null, dt keeps its default value and the filled row
                    // is still returned.
                    DateTime dt;
                    DateTime.TryParseExact(allServ.lastServiceDateStr, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                    string dateStr = dt.ToString("dddd, dd", CultureInfo.InvariantCulture);
                    return v2;
                }
            }
            catch (Exception esSum)
            {
                // On any error the original convertView is returned unchanged, and that is null
                // when the list view had no row to offer.
                Console.WriteLine("Exception occurred");
                return convView;
            }
        }
        ViewHolderServLog CreateViewHolder(View v2)
        {
            return new ViewHolderServLog
            {
                txtslAmount = v2.FindViewById<TextView>(Resource.Id.txtslAmount),
                txtslInfo = v2.FindViewById<TextView>(Resource.Id.txtslInfo),
                txtServtype = v2.FindViewById<TextView>(Resource.Id.txtServtype)
            };
        }
        ViewHolderServLogHeader CreateViewHolderServLogHeader(View v1)
        {
            return new ViewHolderServLogHeader
            {
                txtHeader1 = v1.FindViewById<TextView>(Resource.Id.txtServLogHeader1),
                txtHeader2 = v1.FindViewById<TextView>(Resource.Id.txtServLogHeader2)
            };
        }
    }
    /// <summary>
    /// Holds a service row's three text fields and is stored in View.Tag, hence the
    /// Java.Lang.Object base.
    /// </summary>
    class ViewHolderServLog : Java.Lang.Object
    {
        public TextView txtslAmount { get; set; }
        public TextView txtServtype { get; set; }
        public TextView txtslInfo { get; set; }
    }
    /// <summary>
    /// Holds the two text fields of a section header.
    /// </summary>
    class ViewHolderServLogHeader : Java.Lang.Object
    {
        public TextView txtHeader1 { get; set; }
        public TextView txtHeader2 { get; set; }
    }
}
