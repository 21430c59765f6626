/*
 * Feeds a RecyclerView of gallery images. Each row shows the item's thumbnail bitmap or a
 * placeholder, and a download icon and progress bar toggled by whether the item's file exists and
 * whether a download has started. OnBindViewHolder writes PlayMode back into the shared
 * GalleryImageItem on every bind, so the item list is both read and updated here. Row taps are
 * mapped to list items through the RecyclerView given to the constructor and raised on
 * ItemClickedImage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.IO;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class ImageGalleryAdapter : RecyclerView.Adapter
    {

        Context context;
        List<GalleryImageItem> galleryItems;
        LayoutInflater inflater;
        /// <summary>
        /// RecyclerView that owns this adapter, used to turn a tapped row view back into its
        /// adapter position.
        /// </summary>
        RecyclerView mRecycle;

        /// <summary>
        /// Raised with the tapped GalleryImageItem as its argument. It is invoked directly, so a
        /// handler must be attached before rows can be tapped.
        /// </summary>
        public event EventHandler<Object> ItemClickedImage;

        public ImageGalleryAdapter(Context context, List<GalleryImageItem> imgItems, RecyclerView rec)
        {
            this.context = context;
            this.galleryItems = imgItems;
            this.mRecycle = rec;
        }

        public override int ItemCount { get { return galleryItems.Count; } }
        /// <summary>
        /// Plain list index with no bounds check beyond List's own.
        /// </summary>
        public GalleryImageItem GetImageAt(int pos)
        {
            return galleryItems[pos];
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates gallery_item without attaching it; the holder caches the row's child views.
            return new ViewHolderGalleryPics(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.gallery_item, parent, false));
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ViewHolderGalleryPics viewHolder = holder as ViewHolderGalleryPics;

                if (galleryItems != null)
                {
                    //Get Bitmap from the Image Thumbanil
                    if (galleryItems[position].Image == null)
                    {
                        // The scale type is not set in this branch, so a recycled row keeps
                        // whatever scale type it had before.
                        viewHolder.imgPhotoGallery.SetImageResource(Resource.Drawable.img_photo_thumbnail_placeholder);

                        GC.Collect();
                    }
                    else
                    {
                        viewHolder.imgPhotoGallery.SetScaleType(ImageView.ScaleType.CenterCrop);
                        // The item's own bitmap is shown cropped to fill the view.
                        viewHolder.imgPhotoGallery.SetImageBitmap(galleryItems[position].Image);
                    }

                    //Set play modes
                    //Set the Ready Mode if File is there and if its not disable the play button and the show download button 
                    if (File.Exists(galleryItems[position].FilePath))
                    {
                        // PlayMode is recomputed from disk on each bind, so a file that appears
                        // after a download shows as ready the next time the row is bound.
                        galleryItems[position].PlayMode = "PLAY_READY";
                    }
                    else
                    {
                        galleryItems[position].PlayMode = "PLAY_NOT_READY";
                    }

                    if (galleryItems[position].PlayMode == "PLAY_READY")
                    {

                        // Ready rows hide both the download icon and the progress bar; not-ready
                        // rows below show only the icon.
                        viewHolder.img_image_gallery_download.Visibility = ViewStates.Invisible;
                        viewHolder.pgbar_image_gallery_download.Visibility = ViewStates.Invisible;
                    }
                    else if (galleryItems[position].PlayMode == "PLAY_NOT_READY")
                    {
                        viewHolder.img_image_gallery_download.Visibility = ViewStates.Visible;
                        viewHolder.pgbar_image_gallery_download.Visibility = ViewStates.Invisible;
                    }

                    //if user clicked the download button 
                    if (galleryItems[position].StartDownload == true)
                    {
                        // StartDownload overrides the file check. Even a ready item shows the
                        // progress bar while this flag is true.
                        viewHolder.pgbar_image_gallery_download.Visibility = ViewStates.Visible;
                        viewHolder.img_image_gallery_download.Visibility = ViewStates.Invisible;
                    }



                }
                // Removing before adding keeps exactly one handler per recycled view, since
                // OnBindViewHolder runs many times for the same holder.
                viewHolder.MainView.Click -= MainView_Click;
                viewHolder.MainView.Click += MainView_Click;
            }
            catch (Exception ex3)
            {
                System.Console.WriteLine(ex3.Message);
            }


        }

        void MainView_Click(object sender, EventArgs e)
        {
            // The position is looked up at tap time rather than captured at bind, so it matches
            // the current list. A view that is no longer bound returns -1 and the tap is dropped.
            int pos = this.mRecycle.GetChildAdapterPosition((View)sender);
            if (pos < 0)
                return;
            var item = GetImageAt(pos);
            ItemClickedImage(this, item);


        }
    }
    //View Holder
    class ViewHolderGalleryPics : RecyclerView.ViewHolder
    {
        /// <summary>
        /// The whole row view, whose Click event MainView_Click listens to.
        /// </summary>
        public View MainView { get; set; }
        public ImageView imgPhotoGallery { get; set; }
        public ImageView img_image_gallery_download { get; set; }
        public ProgressBar pgbar_image_gallery_download { get; set; }


        /// <summary>
        /// Finds the three child views once per holder so binding does not repeat FindViewById.
        /// </summary>
        public ViewHolderGalleryPics(View itemView) : base(itemView)
        {
            imgPhotoGallery = itemView.FindViewById<ImageView>(Resource.Id.imgPhotoGallery);
            img_image_gallery_download = itemView.FindViewById<ImageView>(Resource.Id.img_image_gallery_download);
            pgbar_image_gallery_download = itemView.FindViewById<ProgressBar>(Resource.Id.pgbar_image_gallery_download);
            MainView = itemView;
        }
    }
}
