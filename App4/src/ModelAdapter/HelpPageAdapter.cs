/*
 * Pages a ViewPager through help images, one ImageView per page. The page count and each page's
 * image resource come from a HelpCatalog. InstantiateItem creates and adds the page view and
 * returns that same view as the page key. Because of this, IsViewFromObject can compare by
 * reference and DestroyItem can remove the key directly.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using App4.Screens;
using System;

namespace App4.ModelAdapter
{
    public class HelpPageAdapter : PagerAdapter
    {
        Context context;
        public HelpCatalog helpCatalog;

        public HelpPageAdapter(Context context, HelpCatalog helpCatalog)
        {
            this.context = context;
            this.helpCatalog = helpCatalog;
        }

        public override int Count
        {
            get { return helpCatalog.NumHelp; }
        }

        /// <summary>
        /// Uses the View-based overload. Errors while setting the image or adding the view are
        /// logged with a marker suffix, and the ImageView is still returned as the key.
        /// </summary>
        [System.Obsolete]
        public override Java.Lang.Object
         InstantiateItem(View container, int position)
        {
            var imageView = new ImageView(context);
            try
            {


                imageView.SetImageResource(helpCatalog[position].imageId);
                container.JavaCast<ViewPager>().AddView(imageView);
            }
            catch (System.Exception ex1)
            {
                Console.WriteLine(ex1.Message + "****HELPPAGE****");
            }
            return imageView;

        }

        [System.Obsolete]
        public override void DestroyItem(View container, int position, Java.Lang.Object view)
        {
            try
            {
                // The key passed in is the ImageView returned by InstantiateItem, so casting it
                // back to View finds the page to remove. Any failure here is ignored.
                container.JavaCast<ViewPager>().RemoveView(view as View);
                view = null;
            }
            catch (System.Exception)
            {
                
            }

        }

        /// <summary>
        /// Reference equality is enough because the page key is the view itself.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object obj)
        {
            return view == obj;
        }



    }
}
