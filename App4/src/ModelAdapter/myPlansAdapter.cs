/*
 * Shows the user's plans as rows with the plan name, plus an icon and background that switch with
 * each item's selected flag. It uses the same view-holder pattern as the card list:
 * CreateViewHolder finds the text, image and layout views once per inflated row and keeps them in
 * the row's Tag. The shared holder field is overwritten on each call.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class MyPlansAdapter : BaseAdapter<MyPlans>
    {
        List<MyPlans> list;

        Activity context;
        LayoutInflater inflater;
        ViewHolderPlan holder;
        public MyPlansAdapter(Activity ctx, List<MyPlans> list)
        {
            this.list = list;
            context = ctx;
            inflater = ctx.LayoutInflater;
        }

        public override MyPlans this[int position]
        {
            get { return list[position]; }
        }

        /// <summary>
        /// A null list reports zero rows, so no item is requested from it.
        /// </summary>
        public override int Count
        {
            get
            {
                if (list == null)
                    return 0;
                else
                    return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View convView = convertView;
            try
            {
                
                MyPlans item = list[position];
                if (convView == null)
                {
                    // A new row gets a fresh holder in its Tag. A recycled row reads it back, so
                    // its Tag must hold a ViewHolderPlan for the cast in the else branch to
                    // succeed.
                    convView = inflater.Inflate(Resource.Layout.my_plans_item, null);
                    holder = CreateViewHolder(convView);
                    convView.Tag = holder;
                }
                else
                {
                    holder = (ViewHolderPlan)convView.Tag;
                    
                }
                
                // Selected rows get lastActive_full with layout_style13, and other rows get
                // lastActive_empty with layout_style15. Setting both the icon and the background
                // in each branch resets a recycled row completely.
                if (item.selected)
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.lastActive_full);
                    holder.llmyplans.SetBackgroundResource(Resource.Drawable.layout_style13);
                }
                else
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.lastActive_empty);
                    holder.llmyplans.SetBackgroundResource(Resource.Drawable.layout_style15);
                }

                holder.txtplan.Text = item.plan;
                

            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return convView;
        }


        /// <summary>
        /// Fills and returns the shared holder field. A failure is logged and the partly filled
        /// holder is returned.
        /// </summary>
        ViewHolderPlan CreateViewHolder(View v)
        {
            try
            {
                holder = new ViewHolderPlan();
                holder.txtplan = v.FindViewById<TextView>(Resource.Id.txtPlan);
                holder.imgSelect = v.FindViewById<ImageView>(Resource.Id.imgSelect);
                holder.llmyplans = v.FindViewById<LinearLayout>(Resource.Id.llmyplans);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return holder;
        }
        
    }

    /// <summary>
    /// Subclasses Java.Lang.Object so it can be kept in View.Tag.
    /// </summary>
    class ViewHolderPlan : Java.Lang.Object
    {

        public TextView txtplan { get; set; }
        public ImageView imgSelect { get; set; }
        public LinearLayout llmyplans { get; set; }
    }
}
