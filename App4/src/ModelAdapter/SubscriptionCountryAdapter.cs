/*
 * Lists subscription plans by country. Each row shows a country name, a flag looked up by country
 * code, and a selected or unselected tick and background. The holder stored in the row Tag is also
 * kept in the holder field, which CreateViewHolder assigns and GetView then reads. Flags are found
 * by reflection on the generated drawable class, so only codes with a matching ic_flag_ drawable
 * show a flag.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App4.Screens;
using System;
using System.Collections.Generic;
using AndroidContent = Android.Content;
using App4.AVLViewShared.Model;

using MyPlans = App4.AVLViewShared.Model.MyPlans;

namespace App4.ModelAdapter
{
    public class SubscriptionCountryAdapter : BaseAdapter<MyPlans>
    {
        List<MyPlans> list;
        Activity context;
        LayoutInflater inflater;
        /// <summary>
        /// Holds the holder of the row most recently bound, as per-call scratch rather than per-row
        /// state.
        /// </summary>
        ViewHolderSubCntry holder;

        public SubscriptionCountryAdapter(Activity ctx, List<MyPlans> list)
        {
            this.list = list;
            context = ctx;
            inflater = ctx.LayoutInflater;
        }

        public override MyPlans this[int position]
        {
            get { return list[position]; }
        }
        public override int Count
        {
            get
            {
                // A null list counts as empty.
                if (list == null)
                {
                    return 0;
                }
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {


            var view = convertView;

            try
            {
                // The model is read before inflation, so a bad position throws first and the catch
                // returns convertView unchanged.
                var model = list[position];

                if (view == null)
                {

                    // Inflated without a parent.
                    view = inflater.Inflate(Resource.Layout.row_item_sub_cntry, null);
                    holder = CreateViewHolder(view);
                    view.Tag = holder;
                }
                else
                {
                    holder = (ViewHolderSubCntry)view.Tag;
                }
                var countryCode = model.countryCode;
                if (countryCode != null)
                {
                    // Example: the code "DE" is looked up as the field ic_flag_de.
                    var resourceName = ("ic_flag_" + countryCode.ToLower());
                    // GetField finds only public fields with that exact name; a missing field
                    // gives null, which becomes resource id 0.
                    var flagField = typeof(Resource.Drawable).GetField(resourceName);
                    int aux1 = flagField != null ? (int)flagField.GetValue(null) : 0;
                    // With id 0 or a null country code the flag is not set, so a recycled row
                    // keeps the flag it showed before.
                    if (aux1 != 0)
                        holder.imgFlag.SetImageResource(aux1);
                }
                // Only true picks the subscribed tick and background; anything else picks the
                // other pair.
                if (model.selected == true)
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.ic_tick_new);
                    holder.llsubcntry.SetBackgroundResource(Resource.Drawable.subscribed_bg);
                }
                else
                {
                    holder.imgSelect.SetImageResource(Resource.Drawable.tick_new);
                    holder.llsubcntry.SetBackgroundResource(Resource.Drawable.not_subscribed_bg);
                }

                holder.txtCountry.Text = model.country;


            }
            catch (System.Exception ex1)
            {
                System.Console.WriteLine(ex1.Message);
            }

            return view;
        }
        /// <summary>
        /// Builds the holder into the shared field and returns it. Failed lookups are logged, and
        /// the partly filled holder is returned.
        /// </summary>
        private ViewHolderSubCntry CreateViewHolder(View v)
        {
            try
            {
                holder = new ViewHolderSubCntry();
                holder.txtCountry = v.FindViewById<TextView>(Resource.Id.txtCountry);
                holder.imgFlag = v.FindViewById<ImageView>(Resource.Id.imgFlag);
                holder.llsubcntry = v.FindViewById<LinearLayout>(Resource.Id.linlay_whole);
                holder.imgSelect = v.FindViewById<ImageView>(Resource.Id.imgSelect);

            }
            catch (System.Exception ex1)
            {
                System.Console.WriteLine(ex1.Message);
            }


            return holder;
        }
    }
    class ViewHolderSubCntry : Java.Lang.Object
    {
        public TextView txtCountry { get; set; }
        public ImageView imgFlag { get; set; }
        public ImageView imgSelect { get; set; }
        public LinearLayout llsubcntry { get; set; }
    }

}
