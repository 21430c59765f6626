/*
 * Shows a vehicle's remote camera gallery and sends camera commands for it. OnCreate reads the
 * IMEI and dash-cam extras, and InitControls builds an S3 client, the grid, the handlers and the
 * first chooser, then loads the picture tab. Tab clicks, the refresh item, swipe and OnResume
 * reach InitializeImageGalleryThumbNails or InitializeVideoGalleryThumbNail. Those list thumbnail
 * keys under the IMEI prefix, install a new adapter and fill thumbnails one at a time from a local
 * cache or S3. Item taps download full files one at a time and queue later taps. The camera button
 * chains up to three single-choice dialogs through OnClick, keyed by dialogselected, and ends in
 * DoCameraActivity.
 */
using System;
using System.Diagnostics;
using System.IO;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;

using Java.IO;

using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using  App4.AVLViewShared.Service;

using App4.ModelAdapter;

using Newtonsoft.Json;

using Android.Graphics;
using System.Collections.Generic;
using File = Java.IO.File;
using Android.Support.V4.Widget;
using App4.Utils;
using Android.Net;

using System.IO.Compression;
using  App4.AVLViewShared;
using App4.Screens;
using Android.Graphics.Drawables;
using System.Collections;
using Newtonsoft.Json.Linq;
using Amazon.CognitoIdentity;
using App4.Utils;

namespace App4.Screens
{
    /// <summary>
    /// The activity is locked to portrait with a no-action-bar theme. It implements
    /// IDialogInterfaceOnClickListener so the camera chooser dialogs report their item taps to
    /// OnClick on this instance.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RemotePicVideo : AppCompatActivity, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// Holds the IMEI from the launching intent and is the first segment of every S3 prefix
        /// listed here. A null or empty value concatenates as empty, so the prefix becomes
        /// "/images/thumbnail/" or "/video/thumbnail/".
        /// </summary>
        string imei = "";
        /// <summary>
        /// InitControls replaces this with Constants.S3BUCKET before any listing or download runs.
        /// </summary>
        string BUCKET_NAME = "streamavlview";
        /// <summary>
        /// Video length in seconds sent with the VIDEO command. The duration chooser sets 10, 20 or
        /// 30, and the value carries over between requests.
        /// </summary>
        int vduration = 10;
        /// <summary>
        /// Camera selector appended to every camera command: "OUT" for the first camera option and
        /// "IN" for the second. It stays empty until the camera chooser is answered.
        /// </summary>
        string com = "";
        RecyclerView recyclerGallery;

        const string AWS_KEY = "YOUR_AWS_ACCESS_KEY";
        const string AWS_SECRET = "YOUR_AWS_SECRET_KEY";
        /// <summary>
        /// A single client serves all listings and downloads. It is built in InitControls, and
        /// every TransferUtility created here wraps it.
        /// </summary>
        AmazonS3Client s3client;

        File _file;
        ImageView imgView;
        File _dir;

        /// <summary>
        /// Local cache folders under the app's FilesDir, assigned by the CreateDirectoryFor
        /// methods. They stay null until those methods run, and InitializeImageGalleryThumbNails is
        /// the only caller that sets all four.
        /// </summary>
        string streamImgDir;
        string streamImgThumbDir;
        string streamVidThumbDir;
        string streamVidDir;

        /// <summary>
        /// Each gallery load replaces the list and adapter with new instances. The thumbnail
        /// loaders and tap handlers reach items through recyclerGallery.GetAdapter() rather than
        /// through these fields.
        /// </summary>
        ImageGalleryAdapter imgGalleryAdpt;
        VideoGalleryAdapter vidGalleryAdpt;
        List<GalleryImageItem> lstImages;
        List<GalleryVideoItem> lstVideos;

        /// <summary>
        /// Holds "I" or "V" and decides which gallery RefreshGallery and RefreshGallerySwipe
        /// reload. Tab clicks set it.
        /// </summary>
        string tabSelected = "I";

        string dash_cam_url;
        /// <summary>
        /// Temporary download targets. Each download writes here first and copies into a cache
        /// folder afterwards, and each download reassigns the field.
        /// </summary>
        File tempStreamImgFile;
        File tempStreamImgThumbFile;
        File tempStreamImgVidThumbFile;
        File tempStreamVidFile;
        /// <summary>
        /// Shared request slot that every download in this class overwrites, including thumbnail
        /// loads and full-file downloads that overlap.
        /// </summary>
        TransferUtilityDownloadRequest requestd;

        LinearLayout linlay_tab_pictures;
        LinearLayout linlay_tab_videos;

        LinearLayout tabsection1;
        LinearLayout tabsection2;

        FloatingActionButton fabCamera;

        /// <summary>
        /// Holds "L", "V" or "I" from the first chooser. DoCameraActivity picks the command from
        /// it, and WorkForDialogSelected uses it to decide whether to ask for a duration.
        /// </summary>
        string cameraMenuOption;
        /// <summary>
        /// Shared by ShowProgress, EndProgress and DoCameraActivity. Whichever call created the
        /// latest dialog owns this slot.
        /// </summary>
        ProgressDialog mProgressDialog;

        /// <summary>
        /// cbuilder1 is created once in InitControls and reused. cambuilder and durationbuilder are
        /// recreated each time their dialog opens.
        /// </summary>
        Android.Support.V7.App.AlertDialog.Builder cbuilder1;
        Android.Support.V7.App.AlertDialog.Builder cambuilder;
        Android.Support.V7.App.AlertDialog.Builder durationbuilder;

        int cbuild;

        /// <summary>
        /// Items tapped while a full download is running wait in these queues, and each finished
        /// download dequeues the next one. Downloading and DownloadingImg mark a running video or
        /// image download.
        /// </summary>
        Queue<GalleryVideoItem> qv;
        Queue<GalleryImageItem> qi;
        bool Downloading;
        bool DownloadingImg;

        /// <summary>
        /// Holds "Im" or "Vi". The download methods return at once when it doesn't match their
        /// kind, so switching tabs stops a queued chain at its next step.
        /// </summary>
        string currentJob;

        RelativeLayout imagegalleryBlank;
        RelativeLayout videogalleryBlank;

        /// <summary>
        /// True while a listing is awaited and while thumbnails load. The refresh entry points
        /// return early while it is set.
        /// </summary>
        bool isRefreshing = false;

        /// <summary>
        /// Holds 1, 2 or 3 for the open chooser and is set just before each Show, because all three
        /// dialogs report taps to the same OnClick.
        /// </summary>
        int dialogselected;
        SwipeRefreshLayout swiperefresh;

        /// <summary>
        /// When true, ShowProgress and EndProgress use the swipe spinner instead of a modal dialog.
        /// RefreshGallerySwipe sets it and tab clicks reset it.
        /// </summary>
        bool isFromSwipe;
        /// <summary>
        /// Sets up the toolbar, reads the vehicle extras, then runs InitControls. Any exception is
        /// only written to the console, leaving the activity open with whatever was already set up.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.RemotePicVideo);

                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
                toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                SetSupportActionBar(toolbar);
                toolbar.NavigationClick += toolbar_NavigationClick;

                // Read before InitControls because the first listing started there uses imei as
                // its prefix.
                imei = Intent.GetStringExtra("EXTRA_IMEI");
                dash_cam_url = Intent.GetStringExtra("EXTRA_DASH_CAM_URL");

                InitControls();
            }

            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Back navigation finishes this activity and starts Vehicle_Info_Init fresh instead of
        /// returning through the back stack.
        /// </summary>
        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Builds the S3 client, wires the views and handlers, prepares the first chooser and the
        /// queues, then loads the picture tab if online. The client must exist before
        /// InitializeImageGalleryThumbNails runs.
        /// </summary>
        void InitControls()
        {
            BUCKET_NAME = Constants.S3BUCKET;

            // Constants.AWS_KEY is passed as the Cognito identity pool argument. The credentials
            // and the client both use the US East 1 region.
            CognitoAWSCredentials credentials = new CognitoAWSCredentials(Constants.AWS_KEY, RegionEndpoint.USEast1);
            s3client = new AmazonS3Client(credentials, RegionEndpoint.USEast1);

            recyclerGallery = FindViewById<RecyclerView>(Resource.Id.recyclerGallery);
            linlay_tab_pictures = FindViewById<LinearLayout>(Resource.Id.linlay_tab_pictures);
            linlay_tab_videos = FindViewById<LinearLayout>(Resource.Id.linlay_tab_videos);
            tabsection1 = FindViewById<LinearLayout>(Resource.Id.tabsection1);
            tabsection2 = FindViewById<LinearLayout>(Resource.Id.tabsection2);
            imagegalleryBlank = FindViewById<RelativeLayout>(Resource.Id.imagegalleryBlank);
            videogalleryBlank = FindViewById<RelativeLayout>(Resource.Id.videogalleryBlank);

            swiperefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
            swiperefresh.SetColorSchemeColors(Android.Graphics.Color.ParseColor("#5bdca4"), Android.Graphics.Color.ParseColor("#5bdca4"), Android.Graphics.Color.ParseColor("#5bdca4"));
            swiperefresh.Refresh += Swiperefresh_Refresh;

            linlay_tab_pictures.Click += Linlay_tab_pictures_Click;
            linlay_tab_videos.Click += Linlay_tab_videos_Click;

            fabCamera = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fabCamera);
            fabCamera.Click += FabCamera_Click;

            tabSelected = "I";

            // Option order matters because the dialog's zero-based index selects the action in
            // WorkForDialogSelected: 0 live stream, 1 video, 2 photo, 3 restart this screen.
            var strArray = new string[] {
                    Resources.GetString(Resource.String.LiveStreamTilte) +"  ",
                    Resources.GetString (Resource.String.CaptureVideo) +"  ",
                    Resources.GetString (Resource.String.CapturePhoto) + "  ",
                    Resources.GetString (Resource.String.StartLiveStreaming)+ "  " };

            List<Choice> sourceList = new List<Choice>(strArray.Length);

            for (int i = 0; i < strArray.Length; i++)
            {
                Choice choice = new Choice();
                // Ids start at 1, while the which value OnClick receives still starts at 0.
                choice.Id = i + 1;
                choice.ChoiceString = strArray[i];
                sourceList.Add(choice);
            }

            LiveStreamingOptionsAdatper2 mAdapter = new LiveStreamingOptionsAdatper2(this, sourceList);

            cbuilder1 = new Android.Support.V7.App.AlertDialog.Builder(this);
            // No item is preselected (-1), and this activity is the click listener.
            cbuilder1.SetSingleChoiceItems(mAdapter, -1, this);

            qv = new Queue<GalleryVideoItem>();
            Downloading = false;
            qi = new Queue<GalleryImageItem>();
            DownloadingImg = false;

            currentJob = "Im";

            // DownloadImage and DownLoadVideo check this marker and OnDestroy clears it, so a
            // download chain stops at its next step once the activity is destroyed.
            Constants.CurrentActivity = "Remote";

            recyclerGallery.HasFixedSize = true;
            // Three-column grid; the spacing decoration added next takes a pixel size read from
            // resources.
            GridLayoutManager mLayoutManager = new GridLayoutManager(this,3);
            recyclerGallery.SetLayoutManager(mLayoutManager);

            int itemSpacingInDp = Resources.GetDimensionPixelSize(Resource.Dimension.item_spacing);
            recyclerGallery.AddItemDecoration(new ItemOffsetDecoration(itemSpacingInDp));

            GalleryImageItem gimg = new GalleryImageItem();

            tabsection1.Visibility = Android.Views.ViewStates.Visible;
            tabsection2.Visibility = Android.Views.ViewStates.Invisible;

            isFromSwipe = false;

            // When offline, the alert is shown and the picture listing is skipped. The handlers
            // are already wired, so a tab tap or a refresh can load the gallery later.
            if (!GeneralUtil.IsNetWorkConnected(this))
            {
                GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                return;
            }

            InitializeImageGalleryThumbNails();
        }

        /// <summary>
        /// Creates all four cache folders, lists thumbnail keys under
        /// "&lt;imei&gt;/images/thumbnail/" and builds one item per .jpg key. It then installs a
        /// new adapter and starts LoadThumbNailImagesAsync without awaiting it. Being async void,
        /// it returns to its caller as soon as the listing await starts.
        /// </summary>
        async void InitializeImageGalleryThumbNails()
        {
            CreateDirectoryForVideos();
            CreateDirectoryForVideoThumbNails();

            CreateDirectoryForPicturesThumbNails();
            CreateDirectoryForPictures();

            lstImages = new List<GalleryImageItem>();
            try
            {
                // Set before the await so refresh requests that arrive during the listing are
                // ignored.
                isRefreshing = true;

                var request = new ListObjectsV2Request();
                request.BucketName = BUCKET_NAME;
                request.Prefix = imei + "/images/thumbnail/";

                // Shows a modal dialog or the swipe spinner, depending on isFromSwipe.
                ShowProgress(Resources.GetString(Resource.String.LoadingGallery));

                var response = await s3client.ListObjectsV2Async(request);

                EndProgress();
                isRefreshing = false;
                // A listing without a .jpg thumbnail (empty, or only a folder marker) shows the blank
                // view and returns. No new adapter is set in that case.
                if (response == null || !response.S3Objects.Exists(item => item.Key.Contains(".jpg")))
                {
                    imagegalleryBlank.Visibility = Android.Views.ViewStates.Visible;
                    recyclerGallery.Visibility = Android.Views.ViewStates.Invisible;
                    return;
                }
                else
                {
                    recyclerGallery.Visibility = Android.Views.ViewStates.Visible;
                    imagegalleryBlank.Visibility = Android.Views.ViewStates.Gone;
                }

                foreach (var obj in response.S3Objects)
                {
                    if (obj.Key.Contains(".jpg"))
                    {
                        GalleryImageItem gimg = new GalleryImageItem();
                        gimg.FileThumbKey = obj.Key;
                        // Derives the full-image key and file name. Example:
                        // "111/images/thumbnail/a.jpg" gives FileKey "111/images/a.jpg", which
                        // splits into "111", "images", "a.jpg", so ThumbFileName and FileName are
                        // "a.jpg". Keys with fewer than three segments leave the names null, and
                        // deeper keys keep only the third segment.
                        gimg.FileKey = gimg.FileThumbKey.Replace("/thumbnail", "");
                        string[] chopped = gimg.FileKey.Split('/');

                        if (chopped != null && chopped.Length > 2)
                        {
                            gimg.ThumbFileName = chopped[2];
                            gimg.FileName = gimg.ThumbFileName;
                            gimg.FilePath = streamImgDir;
                        }

                        // Every new item starts not ready with no bitmap. The loader fills Image,
                        // and only a completed DownloadImage sets PLAY_READY for pictures.
                        gimg.PlayMode = "PLAY_NOT_READY";
                        gimg.Image = null;
                        lstImages.Add(gimg);
                    }
                }


                imgGalleryAdpt = new ImageGalleryAdapter(this, lstImages, recyclerGallery);
                // Removing the handler first keeps exactly one subscription of it on the adapter.
                imgGalleryAdpt.ItemClickedImage -= imgGalleryAdpt_ItemClickedImage;
                imgGalleryAdpt.ItemClickedImage += imgGalleryAdpt_ItemClickedImage;
                recyclerGallery.SetAdapter(imgGalleryAdpt);

                LoadThumbNailImagesAsync();

            }
            catch (Exception e)
            {
                // On failure the progress indicator is ended and the flag cleared so another
                // refresh can run. The grid may still hold the previous adapter.
                Console.WriteLine(e.Message);
                EndProgress();
                isRefreshing = false;
            }
        }

        /// <summary>
        /// Walks the current adapter's items in order, awaiting one thumbnail at a time. A cached
        /// file in streamImgThumbDir is decoded directly; otherwise the thumbnail is downloaded to
        /// a temp file and copied in. The adapter is notified after each item so thumbnails appear
        /// one by one. Any exception ends the loop for the remaining items, including a failed cast
        /// once the grid holds a video adapter.
        /// </summary>
        async void LoadThumbNailImagesAsync()
        {

            try
            {

                isRefreshing = true;
                string thumbFilepath = "";
                Bitmap imgBitmap = null;

                // The count is read once, but each item is still fetched through GetAdapter() on
                // every pass.
                int _itemcount = this.recyclerGallery.GetAdapter().ItemCount;

                for (int i = 0; i < _itemcount; i++)
                {
                    GalleryImageItem gitem = ((ImageGalleryAdapter)recyclerGallery.GetAdapter()).GetImageAt(i);

                    thumbFilepath = streamImgThumbDir + "/" + gitem.ThumbFileName;

                    if (System.IO.File.Exists(thumbFilepath))
                    {
                        imgBitmap = BitmapFactory.DecodeFile(thumbFilepath);
                        gitem.Image = imgBitmap;
                        gitem.ThumbPath = thumbFilepath;
                        // Points FilePath at where DownloadImage would save the full image.
                        // PlayMode is left unchanged.
                        gitem.FilePath = streamImgDir + "/" + gitem.ThumbFileName;
                    }

                    else
                    {
                        // Downloading to a temp file and copying afterwards means a failed
                        // download throws before anything is written into the thumbnail cache.
                        tempStreamImgThumbFile = Java.IO.File.CreateTempFile("streamimgthumb", ".jpg");
                        requestd = new TransferUtilityDownloadRequest();
                        TransferUtility fileTransferUtilityd = new TransferUtility(s3client);
                        requestd.BucketName = BUCKET_NAME;
                        requestd.Key = gitem.FileThumbKey;
                        requestd.FilePath = tempStreamImgThumbFile.Path;

                        await fileTransferUtilityd.DownloadAsync(requestd);

                        thumbFilepath = streamImgThumbDir + "/" + gitem.ThumbFileName;
                        // Overwrite is allowed so a re-listed thumbnail replaces the cached copy.
                        System.IO.File.Copy(tempStreamImgThumbFile.Path, thumbFilepath, true);
                        imgBitmap = BitmapFactory.DecodeFile(thumbFilepath);
                        gitem.Image = imgBitmap;
                        gitem.PlayMode = "PLAY_NOT_READY";

                        gitem.ThumbPath = thumbFilepath;

                        if (System.IO.File.Exists(tempStreamImgThumbFile.AbsolutePath))
                        {
                            tempStreamImgThumbFile.Delete();
                        }
                    }

                    // Cleared after each item, so refresh requests are accepted again once the
                    // first item is handled, even while later thumbnails still load.
                    isRefreshing = false;
                    imgBitmap = null;
                    ((ImageGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();
                    // Forces a collection after each decoded bitmap to release memory between
                    // thumbnails.
                    System.GC.Collect();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Downloads one full image to streamImgDir/FileName, marks it ready, then continues with
        /// the next queued tap. It only runs while the picture job is current and this activity is
        /// marked current. Those early returns leave any queued items in qi.
        /// </summary>
        async void DownloadImage(GalleryImageItem gimg)
        {
            try
            {
                string filepath = "";
                if (currentJob != "Im") { return; }
                if (Constants.CurrentActivity != "Remote") { return; }
                // Set before the first await so taps made during the download are queued instead
                // of starting a parallel download.
                DownloadingImg = true;
                tempStreamImgFile = Java.IO.File.CreateTempFile("streamimg", ".jpg");

                requestd = new TransferUtilityDownloadRequest();

                TransferUtility fileTransferUtilityd = new TransferUtility(s3client);

                requestd.BucketName = BUCKET_NAME;
                requestd.Key = gimg.FileKey;
                requestd.FilePath = tempStreamImgFile.Path;
                requestd.WriteObjectProgressEvent += new System.EventHandler<WriteObjectProgressArgs>(DownloadProgress);

                await fileTransferUtilityd.DownloadAsync(requestd);
                DownloadingImg = false;

                filepath = streamImgDir + "/" + gimg.FileName;
                // Copies with overwrite, so a repeated download replaces an existing file of the
                // same name.
                System.IO.File.Copy(tempStreamImgFile.Path, filepath, true);
                gimg.FilePath = filepath;


                // Clearing StartDownload and setting PLAY_READY below lets the next tap open the
                // viewer instead of downloading again.
                gimg.StartDownload = false;
                if (System.IO.File.Exists(tempStreamImgFile.AbsolutePath))
                {
                    tempStreamImgFile.Delete();
                }

                gimg.PlayMode = "PLAY_READY";
                tempStreamImgFile.Dispose();
                ((ImageGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();
                System.GC.Collect();

                // On an empty queue Dequeue throws InvalidOperationException, which the catch
                // absorbs. DownloadingImg is already false by then, so the chain simply ends.
                GalleryImageItem itm = qi.Dequeue();

                if (itm != null)
                {
                    DownloadImage(itm);
                }
            }

            catch (Exception h)
            {
                // Any failure clears the flag so the next tap can start a new download.
                DownloadingImg = false;
            }
        }

        /// <summary>
        /// Tap handler for the picture adapter. It ignores items already pending, downloads or
        /// queues items that are not ready, and opens RemoteImageViewer with the local path and S3
        /// key for ready items.
        /// </summary>
        private void imgGalleryAdpt_ItemClickedImage(object sender, object e)
        {
            try
            {
                GalleryImageItem gitem = (GalleryImageItem)e;

                if (gitem != null)
                {
                    if (gitem.StartDownload)
                    {
                        return;
                    }

                    if (gitem.PlayMode == "PLAY_NOT_READY")
                    {
                        // The item is marked pending and redrawn before the download starts, so
                        // repeated taps on it return at the StartDownload check.
                        gitem.StartDownload = true;
                        ((ImageGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();

                        // Only one download runs at a time. While one runs, the item waits in qi
                        // until the running download dequeues it.
                        if (DownloadingImg)
                        {
                            qi.Enqueue(gitem);
                            return;
                        }
                        DownloadImage(gitem);
                    }

                    else if (gitem.PlayMode == "PLAY_READY")
                    {
                        Intent i = new Intent(this, typeof(RemoteImageViewer));
                        i.PutExtra("EXTRA_IMAGE_PATH", gitem.FilePath);
                        i.PutExtra("EXTRA_IMAGE_KEY", gitem.FileKey);
                        StartActivity(i);
                    }
                }
            }

            catch (Exception h)
            {
                Console.WriteLine(h.Message);
            }
        }

        /// <summary>
        /// Video counterpart of InitializeImageGalleryThumbNails. It lists
        /// "&lt;imei&gt;/video/thumbnail/", derives an .mp4 file name per .jpg thumbnail, sets a
        /// new VideoGalleryAdapter and starts LoadThumbNailVideoAsync. Only the two video folders
        /// are created here, so streamImgDir keeps whatever value it had before.
        /// </summary>
        async void InitializeVideoGalleryThumbNail()
        {
            CreateDirectoryForVideos();
            CreateDirectoryForVideoThumbNails();

            isRefreshing = true;

            lstVideos = new List<GalleryVideoItem>();
            try
            {

                var request = new ListObjectsV2Request();
                request.BucketName = BUCKET_NAME;
                request.Prefix = imei + "/video/thumbnail/";
                ShowProgress(Resources.GetString(Resource.String.LoadingVideoGallery));

                var response = await s3client.ListObjectsV2Async(request);

                EndProgress();
                isRefreshing = false;
                // A listing without a .jpg thumbnail shows the blank video view and leaves the
                // current adapter in place.
                if (response == null || !response.S3Objects.Exists(item => item.Key.Contains(".jpg")))
                {
                    recyclerGallery.Visibility = Android.Views.ViewStates.Invisible;
                    videogalleryBlank.Visibility = Android.Views.ViewStates.Visible;
                    return;
                }
                else
                {
                    recyclerGallery.Visibility = Android.Views.ViewStates.Visible;
                    videogalleryBlank.Visibility = Android.Views.ViewStates.Gone;
                }
                foreach (var obj in response.S3Objects)
                {
                    if (obj.Key.Contains(".jpg"))
                    {
                        GalleryVideoItem gimg = new GalleryVideoItem();
                        gimg.FileThumbKey = obj.Key;
                        gimg.FileKey = gimg.FileThumbKey.Replace("/thumbnail", "");
                        // Example: "111/video/thumbnail/b.jpg" gives FileKey "111/video/b.jpg",
                        // ThumbFileName "b.jpg" and FileName "b.mp4". Replace swaps every ".jpg"
                        // occurrence in the name.
                        string[] chopped = gimg.FileKey.Split('/');

                        if (chopped != null && chopped.Length > 2)
                        {
                            gimg.ThumbFileName = chopped[2];
                            gimg.FileName = gimg.ThumbFileName.Replace(".jpg", ".mp4");
                            gimg.FilePath = streamImgDir;
                        }

                        gimg.PlayMode = "PLAY_NOT_READY";
                        gimg.Image = null;
                        lstVideos.Add(gimg);
                    }
                }

                vidGalleryAdpt = new VideoGalleryAdapter(this, lstVideos, recyclerGallery);
                vidGalleryAdpt.ItemClickedVideo -= vidGalleryAdpt_ItemClickedVideo;
                vidGalleryAdpt.ItemClickedVideo += vidGalleryAdpt_ItemClickedVideo;
                recyclerGallery.SetAdapter(vidGalleryAdpt);

                LoadThumbNailVideoAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                EndProgress();
                isRefreshing = false;
            }
        }

        /// <summary>
        /// Same queue chain as DownloadImage, but for videos: it uses qv and Downloading and saves
        /// to streamVidDir. It only runs while the video job is current.
        /// </summary>
        async void DownLoadVideo(GalleryVideoItem gimg)
        {
            try
            {
                string filepath = "";
                if (currentJob != "Vi") { return; }
                if (Constants.CurrentActivity != "Remote") { return; }
                Downloading = true;

                tempStreamVidFile = Java.IO.File.CreateTempFile("streamvideo", ".mp4");

                requestd = new TransferUtilityDownloadRequest();
                TransferUtility fileTransferUtilityd = new TransferUtility(s3client);
                requestd.BucketName = BUCKET_NAME;
                // The list stores the thumbnail-derived key, so the extension is swapped here:
                // "111/video/b.jpg" becomes "111/video/b.mp4".
                requestd.Key = gimg.FileKey.Replace(".jpg", ".mp4");
                requestd.FilePath = tempStreamVidFile.Path;
                requestd.WriteObjectProgressEvent += new System.EventHandler<WriteObjectProgressArgs>(DownloadProgress);

                await fileTransferUtilityd.DownloadAsync(requestd);
                Downloading = false;

                filepath = streamVidDir + "/" + gimg.FileName;
                System.IO.File.Copy(tempStreamVidFile.Path, filepath, true);
                gimg.FilePath = filepath;

                gimg.StartDownload = false;
                if (System.IO.File.Exists(tempStreamVidFile.AbsolutePath))
                {
                    tempStreamVidFile.Delete();
                }

                gimg.PlayMode = "PLAY_READY";

                tempStreamVidFile.Dispose();
                ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();

                // An empty queue makes Dequeue throw, and the catch ends the chain with
                // Downloading already false.
                GalleryVideoItem itm = qv.Dequeue();

                if (itm != null)
                {
                    DownLoadVideo(itm);
                }
            }

            catch (Exception h)
            {
                Downloading = false;
            }
        }

        /// <summary>
        /// Same tap rules as the picture handler, using qv and Downloading, and opening
        /// RemoteVideoViewer for ready items.
        /// </summary>
        private void vidGalleryAdpt_ItemClickedVideo(object sender, object e)
        {
            try
            {
                GalleryVideoItem gitem = (GalleryVideoItem)e;

                if (gitem != null)
                {
                    if (gitem.StartDownload)
                    {
                        return;
                    }

                    if (gitem.PlayMode == "PLAY_NOT_READY")
                    {
                        gitem.StartDownload = true;
                        ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();

                        if (Downloading)
                        {
                            qv.Enqueue(gitem);
                            return;
                        }
                        DownLoadVideo(gitem);
                    }

                    else if (gitem.PlayMode == "PLAY_READY")
                    {
                        Intent i = new Intent(this, typeof(RemoteVideoViewer));
                        i.PutExtra("EXTRA_VIDEO_PATH", gitem.FilePath);
                        i.PutExtra("EXTRA_VIDEO_KEY", gitem.FileKey);
                        StartActivity(i);
                    }
                }
            }

            catch (Exception h)
            {
                Console.WriteLine(h.Message);
            }
        }

        /// <summary>
        /// Video counterpart of LoadThumbNailImagesAsync, using streamVidThumbDir. For cached
        /// thumbnails it also resets FileName and FilePath to the expected .mp4 in streamVidDir. It
        /// downloads one thumbnail at a time, notifies the adapter per item, and any exception ends
        /// the loop.
        /// </summary>
        async void LoadThumbNailVideoAsync()
        {

            try
            {

                isRefreshing = true;
                string thumbFilepath = "";
                Bitmap imgBitmap = null;

                int _itemcount = this.recyclerGallery.GetAdapter().ItemCount;

                for (int i = 0; i < _itemcount; i++)
                {
                    GalleryVideoItem gitem = ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).GetVideoAt(i);

                    thumbFilepath = streamVidThumbDir + "/" + gitem.ThumbFileName;

                    if (System.IO.File.Exists(thumbFilepath))
                    {
                        imgBitmap = BitmapFactory.DecodeFile(thumbFilepath);
                        gitem.Image = imgBitmap;
                        gitem.ThumbPath = thumbFilepath;
                        gitem.FileName = gitem.ThumbFileName.Replace(".jpg", ".mp4");
                        gitem.FilePath = streamVidDir + "/" + gitem.FileName;
                    }

                    else
                    {
                        isRefreshing = true;

                        tempStreamImgVidThumbFile = Java.IO.File.CreateTempFile("streamvidthumb", ".jpg");
                        requestd = new TransferUtilityDownloadRequest();
                        TransferUtility fileTransferUtilityd = new TransferUtility(s3client);
                        requestd.BucketName = BUCKET_NAME;
                        requestd.Key = gitem.FileThumbKey;
                        requestd.FilePath = tempStreamImgVidThumbFile.Path;

                        await fileTransferUtilityd.DownloadAsync(requestd);

                        thumbFilepath = streamVidThumbDir + "/" + gitem.ThumbFileName;
                        System.IO.File.Copy(tempStreamImgVidThumbFile.Path, thumbFilepath, true);
                        imgBitmap = BitmapFactory.DecodeFile(thumbFilepath);
                        gitem.Image = imgBitmap;
                        gitem.PlayMode = "PLAY_NOT_READY";

                        gitem.ThumbPath = thumbFilepath;

                        if (System.IO.File.Exists(tempStreamImgVidThumbFile.AbsolutePath))
                        {
                            tempStreamImgVidThumbFile.Delete();
                        }

                        // The Java temp file object is released once the file itself is gone.
                        tempStreamImgVidThumbFile.Dispose();
                    }

                    isRefreshing = false;
                    imgBitmap = null;
                    ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();
                    System.GC.Collect();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Variant video tap handler that downloads immediately, with no queue, job or activity
        /// check, and reuses tempStreamImgFile. For a ready item it finishes this activity before
        /// opening the viewer with only the path.
        /// </summary>
        async void VidGalleryAdpt_ItemClickedVideo(object sender, object e)
        {
            string filepath = "";
            GalleryVideoItem gitem = (GalleryVideoItem)e;


            if (gitem != null)
            {
                if (gitem.PlayMode == "PLAY_NOT_READY")
                {
                    gitem.StartDownload = true;
                    ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();

                    tempStreamImgFile = Java.IO.File.CreateTempFile("streamvid", ".mp4");

                    requestd = new TransferUtilityDownloadRequest();

                    TransferUtility fileTransferUtilityd = new TransferUtility(s3client);

                    requestd.BucketName = BUCKET_NAME;
                    requestd.Key = gitem.FileKey;
                    requestd.FilePath = tempStreamImgFile.Path;
                    requestd.WriteObjectProgressEvent += new System.EventHandler<WriteObjectProgressArgs>(DownloadProgress);

                    await fileTransferUtilityd.DownloadAsync(requestd);

                    filepath = streamVidDir + "/" + gitem.FileName;
                    System.IO.File.Copy(tempStreamImgFile.Path, filepath, true);
                    gitem.FilePath = filepath;


                    gitem.StartDownload = false;
                    if (System.IO.File.Exists(tempStreamImgFile.AbsolutePath))
                    {
                        tempStreamImgFile.Delete();
                    }

                    gitem.PlayMode = "PLAY_READY";
                    tempStreamImgFile.Dispose();
                    ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();
                    System.GC.Collect();
                }

                else if (gitem.PlayMode == "PLAY_READY")
                {
                    Intent i = new Intent(this, typeof(RemoteVideoViewer));

                    i.PutExtra("EXTRA_VIDEO_PATH", gitem.FilePath);

                    Finish();
                    StartActivity(i);
                }
            }
        }

        /// <summary>
        /// Runs synchronously. It marks each video item ready when its .mp4 already exists in
        /// streamVidDir and not ready otherwise, notifying the adapter per item. If the grid holds
        /// no VideoGalleryAdapter, the failure is caught and logged.
        /// </summary>
        void LoadVideoTempAsync()
        {
            try
            {

                int _itemcount = this.recyclerGallery.GetAdapter().ItemCount;

                for (int i = 0; i < _itemcount; i++)
                {
                    GalleryVideoItem gitem = ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).GetVideoAt(i);

                    if (System.IO.File.Exists(streamVidDir + "/" + gitem.FileName))
                    {
                        gitem.PlayMode = "PLAY_READY";
                        gitem.FilePath = streamVidDir + "/" + gitem.FileName;
                    }

                    else
                    {
                        gitem.PlayMode = "PLAY_NOT_READY";
                    }

                    ((VideoGalleryAdapter)recyclerGallery.GetAdapter()).NotifyDataSetChanged();
                    System.GC.Collect();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }



        /// <summary>
        /// Progress callback attached to full-file downloads; it only logs the percentage.
        /// </summary>
        void DownloadProgress(object sender, WriteObjectProgressArgs args)
        {
            System.Console.WriteLine("S3 Download Progress : " + args.PercentDone.ToString());
        }

        /// <summary>
        /// Lists a fixed bucket and prefix, collects .jpg and .mp4 keys in listing order and
        /// downloads the third one (index 2). Fewer than three keys throws, and the exception is
        /// logged. A .jpg is decoded into imgView; anything else is copied into streamImgDir and
        /// opened in TestVideoAWS.
        /// </summary>
        async void ListObject()
        {
            try
            {

                // Repoints the shared streamImgDir at the MyFolder folder, the same field the
                // picture gallery uses as its full-image target.
                CreateDirectoryForPicturesGetImages();


                var request = new ListObjectsV2Request();
                request.BucketName = "streamavlview";
                request.Prefix = "123456789/";

                var response = await s3client.ListObjectsV2Async(request);
                List<string> imgkeys = new List<string>();
                foreach (var obj in response.S3Objects)
                {

                    if (obj.Key.Contains(".jpg") || obj.Key.Contains(".mp4"))
                    {
                        imgkeys.Add(obj.Key);
                    }
                }

                File f = Java.IO.File.CreateTempFile("streamimg", ".mp4");

                TransferUtilityDownloadRequest requestd = new TransferUtilityDownloadRequest();
                TransferUtility fileTransferUtilityd = new TransferUtility(s3client);
                requestd.BucketName = "streamavlview";
                requestd.Key = imgkeys[2];
                requestd.FilePath = f.Path;

                await fileTransferUtilityd.DownloadAsync(requestd);

                if (requestd.Key.Contains(".jpg"))
                {
                    BitmapFactory.Options options2 = new BitmapFactory.Options();

                    Bitmap bitmap2 = BitmapFactory.DecodeFile(f.AbsolutePath);

                    imgView.SetImageBitmap(bitmap2);
                }
                else
                {
                    // File.Copy is called without overwrite, so an existing file at that path
                    // throws and the catch logs it.
                    System.IO.File.Copy(f.Path, streamImgDir + "//stream4545.mp4");
                    Intent i = new Intent(this, typeof(TestVideoAWS));
                    i.PutExtra("path", streamImgDir + "//stream4545.mp4");

                    StartActivity(i);
                }

            }
            catch (Exception m)
            {
                Console.WriteLine("Message = " + m.Message);
            }
        }

        void CreateDirectoryForPicturesGetImages()
        {
            streamImgDir = ApplicationContext.FilesDir + "/MyFolder";
            var exists1 = System.IO.Directory.Exists(streamImgDir);
            string from = streamImgDir + "/test.txt";

            if (!exists1)
                System.IO.Directory.CreateDirectory(streamImgDir);
        }

        /// <summary>
        /// Each CreateDirectoryFor method assigns its folder field every time and creates the
        /// folder only when missing. Calling one again is harmless and restores the standard path.
        /// </summary>
        void CreateDirectoryForPictures()
        {
            streamImgDir = ApplicationContext.FilesDir + "/streamImg";
            if (!System.IO.Directory.Exists(streamImgDir))
            {
                System.IO.Directory.CreateDirectory(streamImgDir);
            }

        }

        void CreateDirectoryForPicturesThumbNails()
        {
            streamImgThumbDir = ApplicationContext.FilesDir + "/streamImgThumb";
            if (!System.IO.Directory.Exists(streamImgThumbDir))
            {
                System.IO.Directory.CreateDirectory(streamImgThumbDir);
            }
        }

        void CreateDirectoryForVideos()
        {
            streamVidDir = ApplicationContext.FilesDir + "/streamVid";
            if (!System.IO.Directory.Exists(streamVidDir))
            {
                System.IO.Directory.CreateDirectory(streamVidDir);
            }

        }

        void CreateDirectoryForVideoThumbNails()
        {
            streamVidThumbDir = ApplicationContext.FilesDir + "/streamVidThumb";
            if (!System.IO.Directory.Exists(streamVidThumbDir))
            {
                System.IO.Directory.CreateDirectory(streamVidThumbDir);
            }

        }

        /// <summary>
        /// Shows the picture tab. It stops any swipe spinner, switches progress back to the modal
        /// dialog and reloads unless offline. Unlike the refresh paths, it does not check
        /// isRefreshing.
        /// </summary>
        private void Linlay_tab_pictures_Click(object sender, EventArgs e)
        {
            try
            {
                if (swiperefresh.Refreshing) { swiperefresh.Refreshing = false; }
                isFromSwipe = false;
                tabSelected =   "I";

                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.InternetConnectionRS), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                }
                else
                {
                    // Setting the job first stops a running video chain at its next step.
                    currentJob = "Im";
                    InitializeImageGalleryThumbNails();
                }

                // The tab indicator moves even when offline and nothing reloads.
                tabsection1.Visibility = Android.Views.ViewStates.Visible;
                tabsection2.Visibility = Android.Views.ViewStates.Invisible;
            }
            catch (Exception h)
            {
                Console.WriteLine(h.Message);
            }
        }

        /// <summary>
        /// These two handlers only toggle the tab indicator sections; they load nothing.
        /// </summary>
        private void Linlay_tabsection1_Click(object sender, EventArgs e)
        {
            try
            {
                tabsection1.Visibility = Android.Views.ViewStates.Visible;
                tabsection2.Visibility = Android.Views.ViewStates.Invisible;
            }
            catch (Exception w)
            {
                Console.WriteLine(w.Message);

            }
        }

        private void Linlay_tabsection2_Click(object sender, EventArgs e)
        {
            try
            {
                tabsection2.Visibility = Android.Views.ViewStates.Visible;
                tabsection1.Visibility = Android.Views.ViewStates.Invisible;
            }
            catch (Exception h)
            {
                Console.WriteLine(h.Message);
            }
        }

        /// <summary>
        /// The indicator and tabSelected change before the network check. When offline, the tab
        /// shows as selected while the previous adapter stays in the grid, and a later refresh
        /// reloads videos.
        /// </summary>
        private void Linlay_tab_videos_Click(object sender, EventArgs e)
        {
            try
            {
                if (swiperefresh.Refreshing) { swiperefresh.Refreshing = false; }
                isFromSwipe = false;
                tabSelected =   "V";
                tabsection2.Visibility = Android.Views.ViewStates.Visible;
                tabsection1.Visibility = Android.Views.ViewStates.Invisible;


                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.InternetConnectionRS), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                    return;
                }

                currentJob = "Vi";
                InitializeVideoGalleryThumbNail();
            }
            catch (Exception k)
            {
                Console.WriteLine(k.Message);
            }
        }

       
        void FabCamera_Click(object sender, EventArgs e)
        {
            ShowChooserMain();
        }

        /// <summary>
        /// Clearing the marker makes the next step of any download chain return without starting.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();


            Constants.CurrentActivity = "";
        }



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.gallery_refresh_menu, menu);
            return true;
        }

        /// <summary>
        /// The refresh item takes the swipe path, so progress appears on the swipe spinner rather
        /// than a dialog. The base result is still returned.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_refresh )
            {
                RefreshGallerySwipe();
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Dialog-style reload of the selected tab. It is skipped while isRefreshing is set, shows
        /// an alert and returns when offline, and keeps the current isFromSwipe value.
        /// </summary>
        void RefreshGallery()
        {
            if(isRefreshing) { return; }

            if (tabSelected =="I")
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                    return;
                }

                currentJob = "Im";
                InitializeImageGalleryThumbNails();
            }

            else if (tabSelected == "V")
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                    return;
                }

                currentJob = "Vi";
                InitializeVideoGalleryThumbNail();
            }
        }

     
        /// <summary>
        /// dialogselected is set before showing so OnClick treats taps as first-chooser choices.
        /// Show builds a new dialog from the stored builder each time.
        /// </summary>
        void ShowChooserMain()
        {
            if (cbuilder1 != null)
            {
                dialogselected = 1;
                cbuilder1.Show();
            }
        }

        /// <summary>
        /// Receives taps from all three chooser dialogs, since each builder registers this activity
        /// as its listener.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            WorkForDialogSelected(dialog, which);
        }

        /// <summary>
        /// Advances the chooser chain according to dialogselected. Example: Capture Video (which 1)
        /// sets "V" and opens the camera chooser. The second option there (which 1) sets com to
        /// "IN", and because the option is video the duration chooser opens. Choosing 20 seconds
        /// (which 1) sets vduration to 20, and DoCameraActivity sends "VIDEO,IN,20".
        /// </summary>
        void WorkForDialogSelected(IDialogInterface dialog, int which)
        {
            if (dialogselected == 1)
            {
                if (which == 0)
                {
                    cameraMenuOption = "L";
                    ShowChooseCam();
                }
                else if (which == 1)
                {
                    cameraMenuOption = "V";
                    ShowChooseCam();
                }

                else if (which == 2)
                {
                    cameraMenuOption = "I";
                    ShowChooseCam();
                }
                else if (which == 3)
                {
                    // Restarting uses the globally selected vehicle in
                    // SharedUtilityFunctions.gVehicleDetails rather than this activity's extras.
                    Intent i = new Intent(this, typeof(RemotePicVideo));
                    i.PutExtra("EXTRA_DASH_CAM_URL", SharedUtilityFunctions.gVehicleDetails.dash_cam_url);
                    i.PutExtra("EXTRA_IMEI", SharedUtilityFunctions.gVehicleDetails.imei);
                    Finish();
                    StartActivity(i);
                }
                // Dismisses only the dialog that was tapped. Any chooser just opened is a separate
                // dialog and stays up.
                dialog.Dismiss();
            }

            else if (dialogselected == 2)
            {
                if (which == 0)
                {
                    com = "OUT";
                }
                else if (which == 1)
                {
                    com = "IN";
                }
                // Only a video request asks for a duration; photo and live requests go straight to
                // the command.
                if (cameraMenuOption == "V")
                {
                    ShowChooseDuration();
                }

                else
                {
                    DoCameraActivity();
                }

                dialog.Dismiss();
            }
            else if (dialogselected == 3)
            {
                // Any other index keeps the previous duration.
                if (which == 0)
                {
                    vduration = 10;
                }
                else if (which == 1)
                {
                    vduration = 20;
                }
                else if (which == 2)
                {
                    vduration = 30;
                }
                DoCameraActivity();
                dialog.Dismiss();
            }
        }

        /// <summary>
        /// Builds a new two-option camera chooser on each call. The OK button only disposes the
        /// builder, so the choice takes effect on the item tap itself.
        /// </summary>
        void ShowChooseCam()
        {
            var strArray = new string[] { Resources.GetString(Resource.String.Front) +"  ", Resources.GetString(Resource.String.Rear) };

            List<Choice> sourceList = new List<Choice>(strArray.Length);
            if (sourceList != null)
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    Choice choice = new Choice();
                    choice.Id = i + 1;
                    choice.ChoiceString = strArray[i];
                    sourceList.Add(choice);
                }

                var mAdapter = new LiveStreamingOptionsAdatper(this, sourceList);

                cambuilder = new Android.Support.V7.App.AlertDialog.Builder(this);
                cambuilder.SetSingleChoiceItems(mAdapter, -1, this);
                cambuilder.SetPositiveButton(Resources.GetString(Resource.String.Ok), (c, ev) =>
                {
                    cambuilder.Dispose();

                });
            }
            if (cambuilder != null)
            {
                dialogselected = 2;
                cambuilder.Show();
            }
        }

        /// <summary>
        /// Three-option duration chooser, rebuilt on each call and shown without buttons. Tapping
        /// an option both sets the duration and sends the command.
        /// </summary>
        void ShowChooseDuration()
        {

            var strArray = new string[] { Resources.GetString(Resource.String.TenSeconds)+ " ", Resources.GetString(Resource.String.TwentySeconds)+ " ",Resources.GetString(Resource.String.THirtySeconds) + " "};

            List<Choice> sourceList = new List<Choice>(strArray.Length);
            if (sourceList != null)
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    Choice choice = new Choice();
                    choice.Id = i + 1;
                    choice.ChoiceString = strArray[i];
                    sourceList.Add(choice);
                }
            }

            var mAdapter = new LiveStreamingOptionsAdatper(this, sourceList);

            durationbuilder = new Android.Support.V7.App.AlertDialog.Builder(this);
            durationbuilder.SetSingleChoiceItems(mAdapter, -1, this);
            if (durationbuilder != null)
            {
                dialogselected = 3;
                durationbuilder.Show();
            }
        }

        /// <summary>
        /// Sends one camera command for the chosen option and reports the result. Photo sends
        /// "PICTURE,&lt;com&gt;", video "VIDEO,&lt;com&gt;,&lt;seconds&gt;" and live
        /// "RTMP,ON,&lt;com&gt;", using the vehicle in SharedUtilityFunctions.gVehicleDetails. Only
        /// the string "true" counts as success, and any other cameraMenuOption sends nothing.
        /// </summary>
        async void DoCameraActivity()
        {
            if (cameraMenuOption =="I")
            {
                string cameracontrol = "PICTURE," + com;
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.PleaseWait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                var rslt = await AVLStreamAPI.ControlCamera(cameracontrol, SharedUtilityFunctions.gVehicleDetails.imei, SharedUtilityFunctions.gVehicleDetails.dash_cam_url);
                mProgressDialog.Dismiss();
                // Success is reported through the same alert helper as failure, carrying the
                // success message text.
                if (rslt == "true")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.ProcSuccess), Resources.GetString(Resource.String.cancel), this);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.OperationCouldNotBeProcessed), Resources.GetString(Resource.String.cancel), this);
                }
            }

            else if (cameraMenuOption == "V")
            {
                string cameracontrol = "VIDEO," + com + "," + vduration.ToString();
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.PleaseWait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                var rslt = await AVLStreamAPI.ControlCamera(cameracontrol, SharedUtilityFunctions.gVehicleDetails.imei, SharedUtilityFunctions.gVehicleDetails.dash_cam_url);
                mProgressDialog.Dismiss();
                if (rslt == "true")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.VideoProcSuccess), Resources.GetString(Resource.String.cancel), this);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.OperationCouldNotBeProcessed), Resources.GetString(Resource.String.cancel), this);
                }
            }

            else if (cameraMenuOption == "L")
            {
                string cameracontrol = "RTMP,ON," + com;
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.PleaseWait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                var rslt = await AVLStreamAPI.ControlCamera(cameracontrol, SharedUtilityFunctions.gVehicleDetails.imei, SharedUtilityFunctions.gVehicleDetails.dash_cam_url);
                mProgressDialog.Dismiss();
                if (rslt == "true")
                {
                    // On success the live option shows a dialog whose button opens the stream with
                    // the chosen camera.
                    ShowAlertDialogOnSuccessForLive(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.LiveStreamStarted), Resources.GetString(Resource.String.cancel), this, com);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.OperationCouldNotBeProcessed), Resources.GetString(Resource.String.cancel), this);
                }
            }

        }

        /// <summary>
        /// The stream starts only from the button's handler; closing the dialog any other way
        /// starts nothing.
        /// </summary>
        public void ShowAlertDialogOnSuccessForLive(string title, string msg, string buttonText, Context ctx, string cam)
        {
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(ctx);
            builder.SetTitle(title);
            builder.SetMessage(msg);
            builder.SetNegativeButton(buttonText, (c, ev) =>
            {
                builder.Dispose();
                StartLiveStream(cam);
            });
            Android.Support.V7.App.AlertDialog theAlertDialog = builder.Create();
            theAlertDialog.Show();

        }

        /// <summary>
        /// Passes the camera selector ("OUT" or "IN") as EXTRA_CAM_OPT. This activity stays on the
        /// back stack.
        /// </summary>
        private void StartLiveStream(string cam)
        {
              Intent i = new Intent(this, typeof(LiveStream));
                i.PutExtra("EXTRA_IMEI", SharedUtilityFunctions.gVehicleDetails.imei);
                i.PutExtra("EXTRA_DASH_CAM_URL", SharedUtilityFunctions.gVehicleDetails.dash_cam_url);
                i.PutExtra("EXTRA_CAM_OPT", cam);
                StartActivity(i);
        }


        /// <summary>
        /// Reloads the selected tab using the swipe spinner and ignores the request while a load is
        /// running.
        /// </summary>
        void RefreshGallerySwipe()
        {
            if (isRefreshing) { return; }

            // This is set after the isRefreshing check, so a load already in flight still ends the
            // progress it showed; this refresh uses the swipe spinner instead of a dialog.
            isFromSwipe = true;

            if (tabSelected == "I")
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                }

                else
                {
                    currentJob = "Im";
                    InitializeImageGalleryThumbNails();
                }
            }

            else if (tabSelected == "V")
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.NetworkConnectionDown), Resources.GetString(Resource.String.cancel), this);
                }

                else
                {
                    currentJob = "Vi";
                    InitializeVideoGalleryThumbNail();
                }
            }


            // Cleared even when offline, so the OnResume trigger fires once each time the flag is
            // set.
            SharedUtilityFunctions.forcedRefresh = false;
        }

        private void Swiperefresh_Refresh(object sender, EventArgs e)
        {
            RefreshGallerySwipe();
        }

        /// <summary>
        /// Always creates a new dialog into mProgressDialog. EndProgress dismisses whichever dialog
        /// that field holds at that moment.
        /// </summary>
        void ShowProgress(string msg)
        {
            if (!isFromSwipe)
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(msg);
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
            }

            else
            {
                swiperefresh.Refreshing = true;
            }
        }

        /// <summary>
        /// Must pair with a ShowProgress made under the same isFromSwipe value, because the dialog
        /// branch dismisses mProgressDialog.
        /// </summary>
        void EndProgress()
        {
            if (!isFromSwipe)
            {
               mProgressDialog.Dismiss();
            }

            else
            {
                swiperefresh.Refreshing = false;
            }
        }

        /// <summary>
        /// When SharedUtilityFunctions.forcedRefresh is set, returning to this screen reloads the
        /// current tab through the swipe path, which then clears the flag.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if(SharedUtilityFunctions.forcedRefresh)
            {
                RefreshGallerySwipe();
            }
        }
    }
}
