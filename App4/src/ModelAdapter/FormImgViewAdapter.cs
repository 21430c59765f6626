/*
 * Feeds a ViewPager one page per FormImages entry, each an ImageView showing the file at its
 * imagepath. InstantiateItem adds the view to the pager and returns the view itself as the page
 * key, so IsViewFromObject matches by reference and DestroyItem removes that same view.
 */
using System;
using System.Collections.Generic;
using App4.TrackViewShared.Model;
using Android.Graphics;
using Android.Runtime;
using System.Net.Http;
using Android.Support.V4.View;
using Android.Content;
using Java.IO;
using Android.Widget;
using System.IO;

namespace App4.ModelAdapter
{
    public class FormImgViewAdapter : PagerAdapter
    {
        Context context;
        List<FormImages> formimages;
        Java.IO.File imageFile;
        int position;
        public FormImgViewAdapter(Context context, List<FormImages> formimages)
        {
            this.context = context;
            this.formimages = formimages;
        }

        public override int Count
        {
            get
            {
                return formimages.Count;
            }
        }
        /// <summary>
        /// Defers to the base implementation, which reports every page as unchanged.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object formimages)
        {
            return base.GetItemPosition(formimages);
        }
        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object obj)
        {
            return view == obj;
        }
        [Obsolete]
        public override Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
        {
            ImageView imageView = new ImageView(context);
            imageView.SetAdjustViewBounds(true);
            var imgfile = formimages[position].imagepath;
            // A null, empty or missing path still adds a page, just an empty ImageView.
            if (!string.IsNullOrEmpty(imgfile) && System.IO.File.Exists(imgfile))
            {
                imageFile = new Java.IO.File(imgfile);
                // The whole file is decoded at full resolution each time a page is created.
                Bitmap MyBitmap = BitmapFactory.DecodeFile(imageFile.AbsolutePath);
                imageView.SetImageBitmap(MyBitmap);
                MyBitmap = null;
            }

            container.JavaCast<ViewPager>().AddView(imageView);
            return imageView;
        }

        [Obsolete]
        public override void DestroyItem(Android.Views.View container, int position, Java.Lang.Object view)
        {
            container.JavaCast<ViewPager>().RemoveView(view as Android.Views.View);
        }
    }
}
