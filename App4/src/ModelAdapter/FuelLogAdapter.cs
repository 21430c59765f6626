/*
 * Backs an Android list of fuel log entries with two kinds of row. An entry with Date_expanded or
 * Month_year set is a header row showing the month. Any other entry shows cost, description,
 * litres, a weekday-and-day date and an attachment icon. GetItemViewType picks the kind, GetView
 * inflates the matching layout and fills a view holder kept in the view's Tag, and the two Create
 * methods bind each holder to its layout's views. A failure while building a row is written to the
 * console, and the row falls back to the recycled view.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using App4.Screens;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using App4.AVLViewShared.Model;
using Android.Text;
using Java.Lang;
using Android.Content.PM;
using System.Globalization;
using Android.Provider;
using Java.Util;
using SearchView = Android.Support.V7.Widget.SearchView;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using static System.Net.WebRequestMethods;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;

namespace App4.ModelAdapter
{
    public class FuelLogAdapter : BaseAdapter<FuelEntry>
    {
        /// <summary>
        /// Held by reference as passed. It may be null, which Count turns into zero rows, while the
        /// indexer would throw.
        /// </summary>
        private List<FuelEntry> lstFuel;
        Activity context;
        LayoutInflater inflater;
        /// <summary>
        /// These hold the row built last. GetView overwrites them on every call, so they carry
        /// nothing from one row to the next.
        /// </summary>
        ViewHolderFuel holder1;
        ViewHolderFuelHeader holder2;
        string odometer;
        string pricePerLiter;
        string fuelLogDateStr;
        public FuelLogAdapter(List<FuelEntry> message, Activity ctx) : base()
        {
            lstFuel = message;
            context = ctx;
            inflater = ctx.LayoutInflater;
           
        }
        /// <summary>
        /// There is no bounds or null check here, so an out-of-range position throws.
        /// </summary>
        public override FuelEntry this[int position] { get { return lstFuel[position]; } }
        public override int Count
        {
            get
            {
                if (lstFuel == null) return 0;
                return lstFuel.Count;
            }
        }
        /// <summary>
        /// The row id is the position itself, so ids shift when entries are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// 0 marks a header row and 1 an entry row. An entry with both Date_expanded and Month_year
        /// null is an entry row. A null list or a bad position throws inside the try and is counted
        /// as an entry row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                if (lstFuel[position].Date_expanded != null || lstFuel[position].Month_year != null)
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
            View view = convertView;
            try
            {
                FuelEntry item = lstFuel[position];
                // Header rows return within this branch; the rest of the method builds entry rows.
                if (this.GetItemViewType(position) == 0)
                {
                    View view2 = convertView as View;
                    if (view2 == null || view2.GetType() != typeof(ViewHolderFuelHeader))
                    {
                        view2 = inflater.Inflate(Resource.Layout.fuelloghdr, null);
                        holder2 = CreateViewHolderHeader(view2);
                        view2.Tag = holder2;
                    }
                    else
                    {
                        holder2 = view2.Tag as ViewHolderFuelHeader;
                    }
                    // Header rows take no clicks or long clicks.
                    view2.SetOnClickListener(null);
                    view2.SetOnLongClickListener(null);
                    // A header with no month text hides its first line, and the second line is
                    // hidden on every header.
                    if (!string.IsNullOrEmpty(item.Month_year))
                    {
                        holder2.txtHeader1.Text = item.Month_year;
                    }
                    else
                    {
                        holder2.txtHeader1.Text = "";
                        holder2.txtHeader1.Visibility = ViewStates.Gone;
                    }
                    holder2.txtHeader2.Visibility = ViewStates.Gone;
                    return view2;
                }
                View view1 = convertView as View;
                if (view1 == null || view1.GetType() != typeof(ViewHolderFuel))
                {
                    view1 = inflater.Inflate(Resource.Layout.FuelListNew, null);
                    holder1 = CreateViewHolder(view1);
                    view1.Tag = holder1;
                }
                else
                {
                    holder1 = view1.Tag as ViewHolderFuel;
                }

                odometer = "";
                odometer = item.odometer.ToString();
                pricePerLiter = "";
                pricePerLiter = item.fuelCostPerLitre.ToString();
                fuelLogDateStr = "";
                fuelLogDateStr = item.displayrefuelDate;

                holder1.txtCost.Text = item.displayPrice;
                holder1.txtInfo.Text = item.displayDesc;
                holder1.txtlitres.Text = item.displayLtrs;
                // The icon's Tag records the row position and is set anew each time the view is
                // filled.
                holder1.img_attachment.Tag = position;
                // The icon shows when any of the three bill paths holds "Y". Invisible, rather
                // than Gone, keeps its space, so entry rows line up whether or not they have a
                // bill.
                if (item.billPath == "Y" || item.billPath1 == "Y" || item.billPath2 == "Y")
                {
                    holder1.img_attachment.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder1.img_attachment.Visibility = ViewStates.Invisible;
                }
                // Before Android P the date string is read as day/month/year with text after the
                // four-digit year. It is reordered to month/day/year before parsing with the
                // invariant, month-first culture. For example, "05/03/2024 10:15" becomes
                // "03/05/2024", which is read as 5 March 2024 and shown as "Tuesday, 05".
                if (!string.IsNullOrEmpty(fuelLogDateStr) && Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.P)
                {
                    char[] spearator3 = { '/' };
                    string[] strlist3 = fuelLogDateStr.Trim().Split(spearator3);
                    // A date with fewer than two slashes, or a year part under four characters,
                    // throws here and the row falls to the catch.
                    strlist3[2] = strlist3[2].Substring(0, 4);
                    DateTime date = Convert.ToDateTime(strlist3[1] + '/' + strlist3[0] + '/' + strlist3[2], CultureInfo.InvariantCulture);
                    // The invariant culture gives English day names whatever the device language
                    // is.
                    string dateDisplay = date.ToString("dddd, dd", CultureInfo.InvariantCulture);
                    holder1.txtDate.Text = dateDisplay;
                }
                else
                {
                    // From Android P onward the day-first date part is read as such. An empty
                    // string throws here and falls to the catch.
                    DateTime date = DateTime.ParseExact(fuelLogDateStr.Split(' ')[0], "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    string dateDisplay = date.ToString("dddd, dd", CultureInfo.InvariantCulture);
                    holder1.txtDate.Text = dateDisplay;
                }
                return view1;
            }
            catch (System.Exception ex)
            {
                // On any failure the row gets convertView back unchanged, which is null when there
                // was no view to recycle.
                System.Console.WriteLine("Exception occurred : " + ex);
            }
            return view;
        }
        /// <summary>
        /// Cost goes into the layout's txtNotificationCount view and the date into txtTitle; the
        /// icon's id is img_atachment.
        /// </summary>
        private ViewHolderFuel CreateViewHolder(View v)
        {
            return new ViewHolderFuel
            {
                txtCost = v.FindViewById<TextView>(Resource.Id.txtNotificationCount),
                txtInfo = v.FindViewById<TextView>(Resource.Id.txtInfo),
                txtlitres = v.FindViewById<TextView>(Resource.Id.txtlitres),
                txtDate = v.FindViewById<TextView>(Resource.Id.txtTitle),
                img_attachment = v.FindViewById<ImageView>(Resource.Id.img_atachment),
            };
        }
        private ViewHolderFuelHeader CreateViewHolderHeader(View v)
        {
            return new ViewHolderFuelHeader
            {
                txtHeader1 = v.FindViewById<TextView>(Resource.Id.hdr1),
                txtHeader2 = v.FindViewById<TextView>(Resource.Id.hdr2)
            };
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so that an instance can be stored in a View's Tag.
    /// </summary>
    class ViewHolderFuel : Java.Lang.Object
    {
        public TextView txtCost { set; get; }
        public TextView txtlitres { set; get; }
        public TextView txtInfo { set; get; }
        public TextView txtDate { set; get; }
        public ImageView img_attachment { set; get; }
    }
    /// <summary>
    /// Works like ViewHolderFuel, for the two header lines of the fuelloghdr layout.
    /// </summary>
    class ViewHolderFuelHeader : Java.Lang.Object
    {
        public TextView txtHeader1 { set; get; }
        public TextView txtHeader2 { set; get; }
    }
}
