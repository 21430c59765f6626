/*
 * Fills expiring-subscription rows from Subscription items. Each row gets a checkbox image that
 * follows the item's selected flag, plain text for plan, date, amount and subscription id, and the
 * quantity as styled HTML. GetView calls GetFormattedText to build that HTML, then chooses the
 * Html.FromHtml overload by platform level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class ExpiredSubListAdapter : BaseAdapter<Subscription>
    {
        Activity context;
        List<Subscription> list;

        public ExpiredSubListAdapter(Activity _context, List<Subscription> _list)
        {
            context = _context;
            list = _list;
        }

        public override Subscription this[int position]
        {
            get { return list[position]; }
        }

        public override int Count
        {
            get {return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            try
            {
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.expiringSubscriptionsListView, parent, false);
                }
                Subscription ticket = this[position];
                // Both branches set an image, so a recycled row never keeps the previous item's
                // checkbox state.
                if (ticket.selected)
                    view.FindViewById<ImageView>(Resource.Id.imgSteps).SetImageResource(Resource.Drawable.select_box_full);
                else
                    view.FindViewById<ImageView>(Resource.Id.imgSteps).SetImageResource(Resource.Drawable.select_box_empty);

                view.FindViewById<TextView>(Resource.Id.txtPlan).Text = ticket.plan;
                view.FindViewById<TextView>(Resource.Id.txtDate).Text = ticket.displayDt;
                string dispQty = GetFormattedText(ticket.qty);

                // From API level 24 the overload that takes flags is used, and legacy mode keeps
                // the parsing of the one-argument overload used below that level.
                if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.N)
                    view.FindViewById<TextView>(Resource.Id.txtqty).TextFormatted = Android.Text.Html.FromHtml(dispQty, FromHtmlOptions.ModeLegacy);
                else
                    view.FindViewById<TextView>(Resource.Id.txtqty).TextFormatted = Android.Text.Html.FromHtml(dispQty);
                view.FindViewById<TextView>(Resource.Id.txtAmount).Text = ticket.displayAmt;
                view.FindViewById<TextView>(Resource.Id.txtKey).Text = ticket.subscriptionId;
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return view;
        }


        /// <summary>
        /// Builds an italic HTML fragment made of "(", the number, a space, a word from resources
        /// and ")". The parentheses and word get one font color and the number another. A qty
        /// greater than one picks the st_page_veh string; 1, 0 or a negative value picks
        /// st_page_veh_sing. For example, qty 3 gives "(3 " followed by the plural string and ")".
        /// If reading the resource throws, the result is an empty string.
        /// </summary>
        private string GetFormattedText(int qty)
        {
            string retText = "";

            try 
            {
                string vehStr = qty > 1 ? Android.App.Application.Context.GetString(Resource.String.st_page_veh) : Android.App.Application.Context.GetString(Resource.String.st_page_veh_sing);
                retText = "<i>"+"<font color=#9ea2ad>"+"("+"</font>"+"</i>"+"<i>"+" <font color=#605f6d>"+ qty.ToString() + " "+"</font>"+"</i>"+"<i>"+ "<font color=#9ea2ad>"+vehStr+")"+"</i>"+"</font>";
                
            }
            catch(Exception ex)
            {
            }
            return retText;
        }

        
    }
}
