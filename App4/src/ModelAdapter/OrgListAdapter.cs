/*
 * Feeds a list of Organization items to an Android list view, one row per entry, reusing rows
 * through ViewHolderOrg objects kept in each view's Tag. GetView either inflates a row and builds
 * its holder with CreateViewHolder, or reads the holder back from a recycled row. It then sets the
 * tick icon, background, name and optional last-login line. Exceptions are written to the console,
 * and the row is returned as it stands.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using App4.Screens;
using System;
using System.Collections.Generic;
using Java.Lang;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    /// <summary>
    /// Organisation picker showing a selected state and an optional last-login line.
    /// </summary>
    public class OrgListAdapter : BaseAdapter<Organization>
    {
        Android.App.Activity context;
        List<Organization> list;
        LayoutInflater inflater;
        /// <summary>
        /// Set by both GetView and CreateViewHolder, so it only refers to the row bound in the
        /// current GetView call.
        /// </summary>
        ViewHolderOrg holder;

        public OrgListAdapter(Android.App.Activity _context, List<Organization> _list)
        {

            context = _context;
            list = _list;
            inflater = _context.LayoutInflater;

        }
        public override Organization this[int position]
        {
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// The id is the position itself, so ids follow the list order rather than the
        /// organisations.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {



            var view = convertView;

            try
            {
                // Read before inflating, so an out-of-range position throws before any view is
                // made and null is returned for a fresh row.
                var model = list[position];

                if (view == null)
                {

                    view = inflater.Inflate(Resource.Layout.row_item_org, null);
                    holder = CreateViewHolder(view);
                    view.Tag = holder;

                }
                else
                {

                    // A recycled view whose Tag is not a ViewHolderOrg throws here; the catch logs
                    // it and returns that view unchanged.
                    holder = (ViewHolderOrg)view.Tag;
                }
                // Both branches set the icon and the background, so a recycled row never keeps the
                // previous organisation's selection.
                if (model.selected)
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.ic_tick_new);
                    holder.llOrg.SetBackgroundResource(Resource.Drawable.subscribed_bg);
                }
                else
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.tick_new);
                    holder.llOrg.SetBackgroundResource(Resource.Drawable.not_subscribed_bg);
                }

                holder.txtorgName.Text = model.org_unit_name;
                // A null date removes the line with Gone, so it takes no space; an empty string
                // still shows an empty line.
                if (model.loginDateDisplay != null)
                {
                    holder.txtlastlogged.Visibility = ViewStates.Visible;
                    holder.txtlastlogged.Text = model.loginDateDisplay;
                }
                else
                {
                    holder.txtlastlogged.Visibility = ViewStates.Gone;
                }

            }
            catch (System.Exception ex1)
            {
                System.Console.WriteLine(ex1.Message);
            }

            // If binding fails after inflation, this returns a row that is only partly updated.
            return view;
        }

        /// <summary>
        /// Writes the shared holder field too; GetView then stores it in the view's Tag.
        /// </summary>
        private ViewHolderOrg CreateViewHolder(View v)
        {


            try
            {
                holder = new ViewHolderOrg();
                holder.txtorgName = v.FindViewById<TextView>(Resource.Id.txtOrgName);
                holder.txtlastlogged = v.FindViewById<TextView>(Resource.Id.txtLastLogged);
                holder.imgSelect = v.FindViewById<ImageView>(Resource.Id.imgSelect);
                holder.llOrg = v.FindViewById<LinearLayout>(Resource.Id.linlay_whole);

            }
            catch (System.Exception ex1)
            {
                System.Console.WriteLine(ex1.Message);
            }


            // If a lookup throws, the holder comes back with the later fields left null.
            return holder;
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only takes Java objects.
    /// </summary>
    class ViewHolderOrg : Java.Lang.Object
    {
        public TextView txtorgName { get; set; }
        public TextView txtlastlogged { get; set; }
        public ImageView imgSelect { get; set; }
        public LinearLayout llOrg { get; set; }
    }
}
