/*
 * Shows full-size gallery images one per ViewPager page, decoding each file from disk when its
 * page is created. The decode first reads only the image bounds, then picks a power-of-two sample
 * size against the screen size, so large photos load at reduced resolution. The inflated page
 * layout is both the page view and the page key, which IsViewFromObject and DestroyItem rely on.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using AndroidViews = Android.Views;
using AndroidContent = Android.Content;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class ImageViewerPagerAdapter : PagerAdapter
    {
        Activity _activity;
        List<GalleryImageItem> _imageItems;
        LayoutInflater inflater;

        public ImageViewerPagerAdapter(Activity activity, List<GalleryImageItem> imageItems)
        {
            this._activity = activity;
            this._imageItems = imageItems;
        }


        public override int Count
        {
            get { return _imageItems.Count; }
        }

        public override bool IsViewFromObject(AndroidViews.View view, Java.Lang.Object @object)
        {
            // The key is the root view returned by InstantiateItem. The cast expects a
            // LinearLayout and throws InvalidCastException for any other root.
            return view == (LinearLayout)@object;
        }

        public override Java.Lang.Object InstantiateItem(AndroidViews.ViewGroup container, int position)
        {
            inflater = (LayoutInflater)_activity.GetSystemService(AndroidContent.Context.LayoutInflaterService);
            var viewLayout = inflater.Inflate(Resource.Layout.gallery_image_item, container, false);
            var imgDisplay = viewLayout.FindViewById<ImageView>(Resource.Id.imgPhotoGallery);
            // The file is decoded as ARGB_8888, which takes 4 bytes per pixel, so it is first
            // sampled down towards the screen size.
            Android.Graphics.BitmapFactory.Options opts = new Android.Graphics.BitmapFactory.Options();
            // With InJustDecodeBounds set, DecodeFile fills OutWidth and OutHeight without
            // allocating pixels.
            opts.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(_imageItems[position].FilePath, opts);
            var metrics = _activity.Resources.DisplayMetrics;
            // Image and screen sides are both passed longest first, so they are compared by
            // length, not orientation. Example: a 4000x3000 image on a 1920x1080 screen gives 2,
            // because 2000≥1920 and 1500≥1080, while the next halving gives 1000<1920.
            opts.InSampleSize = CalculateInSampleSize(Math.Max(opts.OutWidth, opts.OutHeight), Math.Min(opts.OutWidth, opts.OutHeight), Math.Max(metrics.WidthPixels, metrics.HeightPixels), Math.Min(metrics.WidthPixels, metrics.HeightPixels));
            opts.InJustDecodeBounds = false;
            opts.InPreferredConfig = Android.Graphics.Bitmap.Config.Argb8888;
            // The second decode applies the sample size. BitmapFactory returns null if the file
            // cannot be decoded.
            Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeFile(_imageItems[position].FilePath, opts);
            imgDisplay.SetImageBitmap(bitmap);
            ((ViewPager)container).AddView(viewLayout);
            return viewLayout;
        }
        public override void DestroyItem(AndroidViews.ViewGroup container, int position, Java.Lang.Object @object)
        {
            ((ViewPager)container).RemoveView((LinearLayout)@object);
        }

        /// <summary>
        /// Doubles the sample size while one more halving still leaves both sides at or above the
        /// requested size. The result is the largest power of two that keeps the decoded image at
        /// least screen-sized, and 1 for images smaller than the screen. A zero or negative
        /// requested size also returns 1.
        /// </summary>
        private static int CalculateInSampleSize(int width, int height, int reqWidth, int reqHeight)
        {
            int inSampleSize = 1;
            if (reqWidth <= 0 || reqHeight <= 0)
                return inSampleSize;
            while (width / (inSampleSize * 2) >= reqWidth && height / (inSampleSize * 2) >= reqHeight)
                inSampleSize *= 2;
            return inSampleSize;
        }

    }
}
