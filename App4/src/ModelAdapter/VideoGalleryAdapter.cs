/*
 * Feeds a RecyclerView of gallery videos. Each row shows its thumbnail or a decoded placeholder,
 * plus one overlay: a play icon when the file is on disk, a download icon when it is not, or a
 * progress bar while a download is flagged as started. Every bind recomputes PlayMode from the
 * file system and stores it on the shared GalleryVideoItem. Taps are mapped back to a position
 * through the RecyclerView given to the constructor and raised on ItemClickedVideo with the tapped
 * item.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VideoView = Android.Widget.VideoView;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    internal class VideoGalleryAdapter : RecyclerView.Adapter
    {
        Context context;
        List<GalleryVideoItem> galleryItems;
        LayoutInflater inflater;
        /// <summary>
        /// RecyclerView that owns this adapter, used at click time to find the tapped row's
        /// position.
        /// </summary>
        RecyclerView mRecycle;

        public VideoGalleryAdapter(Context context, List<GalleryVideoItem> vidItems, RecyclerView rec)
        {
            this.context = context;
            this.galleryItems = vidItems;
            this.mRecycle = rec;
        }

        /// <summary>
        /// Raised with the tapped GalleryVideoItem. It is invoked directly, so a handler must be
        /// attached before rows can be tapped.
        /// </summary>
        public event EventHandler<Object> ItemClickedVideo;


        /// <summary>
        /// Requires a non-null list, even though binding checks for null.
        /// </summary>
        public override int ItemCount { get { return galleryItems.Count; } }
        public GalleryVideoItem GetVideoAt(int pos)
        {
            return galleryItems[pos];
        }



        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ViewHolderGalleryVideo viewHolder = holder as ViewHolderGalleryVideo;

            if (galleryItems != null)
            {
                //Get Bitmap from the Image Thumbanil
                if (galleryItems[position].Image == null)
                {
                    try
                    {
                        // Rows without a thumbnail decode the placeholder into a new Bitmap on
                        // each bind. Decode failures are ignored, leaving the previous picture.
                        Bitmap bmp1 = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.img_video_thumbnail_placeholder);

                        viewHolder.img_video_gallery.SetImageBitmap(bmp1);
                        bmp1 = null;
                        GC.Collect();
                    }
                    catch (Exception)
                    { }
                }
                else
                {
                    // The item's own thumbnail is shown cropped to fill the view.
                    viewHolder.img_video_gallery.SetScaleType(ImageView.ScaleType.CenterCrop);
                    viewHolder.img_video_gallery.SetImageBitmap(galleryItems[position].Image);
                }

                //Set play modes
                //Set the Ready Mode if File is there and if its not disable the play button and the show download button 
                if (File.Exists(galleryItems[position].FilePath))
                {
                    // Checked on every bind, so a finished download shows as ready the next time
                    // the row is bound.
                    galleryItems[position].PlayMode = "PLAY_READY";
                }
                else
                {
                    galleryItems[position].PlayMode = "PLAY_NOT_READY";
                }

                if (galleryItems[position].PlayMode == "PLAY_READY")
                {
                    // Ready rows show only the play icon; not-ready rows show only the download
                    // icon.
                    viewHolder.img_video_gallery_play.Visibility = ViewStates.Visible;
                    viewHolder.img_video_gallery_download.Visibility = ViewStates.Invisible;
                    viewHolder.pgbar_video_gallery_download.Visibility = ViewStates.Invisible;
                }
                else if (galleryItems[position].PlayMode == "PLAY_NOT_READY")
                {

                    viewHolder.img_video_gallery_play.Visibility = ViewStates.Invisible;
                    viewHolder.img_video_gallery_download.Visibility = ViewStates.Visible;
                    viewHolder.pgbar_video_gallery_download.Visibility = ViewStates.Invisible;
                }

                //if user clicked the download button 
                if (galleryItems[position].StartDownload == true)
                {
                    // StartDownload overrides both modes. An item whose file exists but still has
                    // StartDownload true shows only the progress bar.
                    viewHolder.img_video_gallery_play.Visibility = ViewStates.Invisible;
                    viewHolder.img_video_gallery_download.Visibility = ViewStates.Invisible;
                    viewHolder.pgbar_video_gallery_download.Visibility = ViewStates.Visible;
                }


            }



            // Detaching before attaching leaves one handler per recycled holder, however often it
            // is bound.
            viewHolder.MainView.Click -= MainView_Click;
            viewHolder.MainView.Click += MainView_Click;

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The holder caches the four child views of gallery_video_item.
            return new ViewHolderGalleryVideo(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.gallery_video_item, parent, false));
        }

        void MainView_Click(object sender, EventArgs e)
        {
            // Returns -1 when the view is not currently bound, such as during removal, and such
            // taps are dropped.
            int pos = this.mRecycle.GetChildAdapterPosition((View)sender);
            if (pos < 0)
                return;
            var item = GetVideoAt(pos);
            ItemClickedVideo(this, item);
        }
    }

    //View Holder
    class ViewHolderGalleryVideo : RecyclerView.ViewHolder
    {
        public View MainView { get; set; }
        public ImageView img_video_gallery { get; set; }
        public ImageView img_video_gallery_play { get; set; }
        public ImageView img_video_gallery_download { get; set; }
        public ProgressBar pgbar_video_gallery_download { get; set; }

        /// <summary>
        /// Finds the child views once per holder so binding does not repeat the lookups.
        /// </summary>
        public ViewHolderGalleryVideo(View itemView) : base(itemView)
        {
            img_video_gallery = itemView.FindViewById<ImageView>(Resource.Id.img_video_gallery);
            img_video_gallery_play = itemView.FindViewById<ImageView>(Resource.Id.img_video_gallery_play);
            img_video_gallery_download = itemView.FindViewById<ImageView>(Resource.Id.img_video_gallery_download);
            pgbar_video_gallery_download = itemView.FindViewById<ProgressBar>(Resource.Id.pgbar_video_gallery_download);
            MainView = itemView;
        }
    }
}
