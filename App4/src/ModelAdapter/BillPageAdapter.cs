/*
 * A ViewPager adapter that shows a list of bitmaps as pages, one ImageView per page.
 * InstantiateItem builds the image view, adds it to the pager and also records it in saveimg. A
 * long press on any page passes that whole list to the hosting FuelLogAdd screen, so the context
 * given to the constructor must be that activity or the cast throws. The page key handed back to
 * the pager is the view itself, which is what IsViewFromObject compares.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Util;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using Android.Support.V4.View;

namespace App4.ModelAdapter
{
    public class BillPageAdapter : PagerAdapter
    {
        Android.Content.Context context;
        System.Collections.Generic.List<Android.Graphics.Bitmap> bill_bmp;
        /// <summary>
        /// Added to in InstantiateItem and never removed from in this class, so it keeps every
        /// image view created, including ones the pager has since removed.
        /// </summary>
        public System.Collections.Generic.List<Android.Widget.ImageView> saveimg = new System.Collections.Generic.List<Android.Widget.ImageView>();
        public BillPageAdapter(Android.Content.Context context,System.Collections.Generic.List<Android.Graphics.Bitmap> fuelCatalog)
        {
            this.context = context;
            this.bill_bmp = fuelCatalog;
        }
               

        public override int Count
        {
            get { return bill_bmp.Count; }
        }
        [ObsoleteAttribute]
        public override Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
        {

            ImageView imageView = new ImageView(this.context);

            try
            {
                // A null bitmap still returns a new ImageView, but that view is neither shown in
                // the pager nor recorded in saveimg.
                if (bill_bmp[position] != null)
                {
                    imageView.SetImageBitmap(bill_bmp[position]);
                    imageView.Visibility = ViewStates.Visible;
                    // The Tag holds the page index, boxed into a Java object.
                    imageView.Tag = position;
                    imageView.LongClick += ImageView_LongClick;
                    saveimg.Add(imageView);
                    // The container must really be a ViewPager for this cast to succeed; any
                    // failure is caught below and only logged.
                    container.JavaCast<ViewPager>().AddView(imageView);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + "****HELPPAGE****");
            }

            return imageView;
        }
        /// <summary>
        /// The sender is ignored. The screen always receives the full saveimg list, whichever page
        /// was pressed.
        /// </summary>
        void ImageView_LongClick(object sender, View.LongClickEventArgs e)
        {
            ((App4.Screens.FuelLogAdd)context).ViewPager_LongClick(this.saveimg);
        }

        [ObsoleteAttribute]
        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            try
            {
                container.JavaCast<ViewPager>().RemoveView(view as View);
                // This clears only the local parameter; the pager's own reference to the object is
                // unaffected.
                view = null;
            }
            catch (Exception)
            {
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }
    }
}
