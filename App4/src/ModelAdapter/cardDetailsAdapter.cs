/*
 * Lists payment cards with a selection checkbox, the card number, expiry text from Text3 and a
 * brand icon. It uses the view-holder pattern: when a row is inflated, CreateViewHolder finds its
 * child views once and the holder is stored in the row's Tag. Later calls for a recycled row read
 * the holder back. The holder field is overwritten on every GetView call, and CreateViewHolder
 * writes to that field as well as returning it.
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
    public class CardDetailsAdapter : BaseAdapter<Card>
    {
        List<Card> list;

        Activity context;
        LayoutInflater inflater;
        ViewHolderCard holder;
        public CardDetailsAdapter(Activity ctx, List<Card> list)
        {
            this.list = list;
            context = ctx;
            inflater = ctx.LayoutInflater;
        }

        public override Card this[int position]
        {
            get { return list[position]; }
        }

        /// <summary>
        /// A null list reports zero rows, so the list view does not ask for any item from it.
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
                
                Card item = list[position];
                if (convView == null)
                {
                    // A new row is inflated without a parent. Its fresh holder is kept in Tag so
                    // the else branch can cast it back when the row is recycled.
                    convView = inflater.Inflate(Resource.Layout.cardItemView, null);
                    holder = CreateViewHolder(convView);
                    convView.Tag = holder;
                }
                else
                {
                    holder = (ViewHolderCard)convView.Tag;
                    
                }
                if (item.selected)
                    holder.imgSelect.SetImageResource(Resource.Drawable.select_box_full);
                else
                    holder.imgSelect.SetImageResource(Resource.Drawable.select_box_empty);

                holder.txtCard.Text = item.CardNo;
                holder.txtexpiry.Text = item.Text3;

                // The icon name is built from the brand with spaces removed and letters
                // lower-cased, so a brand "Gold Plus" becomes "ic_goldplus". A null or empty brand
                // uses ic_paymentcard.
                string imgName = "ic_paymentcard";
                if (!string.IsNullOrEmpty(item.brand))
                {
                    imgName = "ic_" + item.brand.Replace(" ", "").ToLower();
                }
                else
                    imgName = "ic_paymentcard";

                // GetIdentifier returns 0 when no drawable has the built name, and that 0 goes
                // straight to SetImageResource instead of raising an exception.
                int resID = Android.App.Application.Context.Resources.GetIdentifier(imgName, "drawable", Android.App.Application.Context.PackageName);
                holder.imgCard.SetImageResource(resID);


            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return convView;
        }


        /// <summary>
        /// Looks up each child view once per inflated row so that GetView does not repeat
        /// FindViewById. If a lookup throws, the error is logged and the holder is returned with
        /// only the fields set before it.
        /// </summary>
        ViewHolderCard CreateViewHolder(View v)
        {
            try
            {
                holder = new ViewHolderCard();
                holder.txtCard = v.FindViewById<TextView>(Resource.Id.txtCard);
                holder.txtexpiry = v.FindViewById<TextView>(Resource.Id.txtexpiry);
                holder.txtRemove = v.FindViewById<TextView>(Resource.Id.txtRemove);
                holder.imgSelect = v.FindViewById<ImageView>(Resource.Id.imgSteps);
                holder.imgCard = v.FindViewById<ImageView>(Resource.Id.imgradioMale);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return holder;
        }
        
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag can only hold Java objects.
    /// </summary>
    class ViewHolderCard : Java.Lang.Object
    {

        public TextView txtCard { get; set; }
        public TextView txtexpiry { get; set; }
        public TextView txtRemove { get; set; }
        public ImageView imgSelect { get; set; }
        public ImageView imgCard { get; set; }
    }
}
