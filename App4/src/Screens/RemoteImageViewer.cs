/*
 * Defines five Android activities for viewing media: RemoteImageViewer and RemoteVideoViewer show
 * a local copy of a file stored in an S3 bucket, LiveStream plays a network stream through libVLC,
 * TestVideoAWS plays a path with VideoView, and ImageViewerWithPager pages through saved JPEG
 * files. The two remote viewers read a local path and an object key from Intent extras. A
 * confirmation dialog starts the delete: first the object and its thumbnail are removed from the
 * bucket, then, once the user acknowledges, the local file is removed and the activity finishes.
 * Both viewers set the shared SharedUtilityFunctions.forcedRefresh flag to false on opening and on
 * back, and to true only after a remote delete succeeds and is acknowledged. LiveStream builds its
 * player on every resume and releases it on every pause.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using App4.Utils;
using Android.Content;
using Amazon.CognitoIdentity;
using Amazon;
using Amazon.S3;
using System;
using System.Linq;
using Android.Graphics;
using App4.AVLViewShared.Data;

namespace App4.Screens
{
    [Activity(Label = "",
            Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RemoteImageViewer : AppCompatActivity
    {
        /// <summary>
        /// Local file path from the EXTRA_IMAGE_PATH extra. It is decoded for display and deleted
        /// last, and while it is empty the delete button does nothing.
        /// </summary>
        string imagePath;
        LinearLayout linlay_btn_image_view_delete;
        ImageView img_image_remote_image_viewer;
        AmazonS3Client s3client;
        /// <summary>
        /// Bucket key of the full image. The thumbnail key is derived from it in OnCreate.
        /// </summary>
        string fileKey;
        string BUCKET_NAME;
        ProgressDialog mProgressDialog;
        /// <summary>
        /// Bucket key of the thumbnail, deleted right after fileKey.
        /// </summary>
        string imageThumbKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.imageviewer_layout);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.app_bar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back_black);
            toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            toolbar.NavigationClick += toolbar_NavigationClick;

            // Both extras are required in practice: a null EXTRA_IMAGE_KEY makes the Replace call
            // below throw before InitControl runs.
            imagePath = Intent.GetStringExtra("EXTRA_IMAGE_PATH");
            fileKey = Intent.GetStringExtra("EXTRA_IMAGE_KEY");
            var path = fileKey;
            // Inserts "thumbnail/" after "images/", e.g. "images/a.jpg" becomes
            // "images/thumbnail/a.jpg". If the key lacks "images/", it is returned unchanged and
            // the same object is targeted twice.
            imageThumbKey = path.Replace("images/", "images/thumbnail/");
            InitControl();
        }

        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Finish();
            // Leaving by the back arrow keeps the refresh flag false, so the caller only refreshes
            // after an acknowledged delete.
            SharedUtilityFunctions.forcedRefresh = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Decoding happens on every resume, so the view shows whatever is at imagePath when
            // the activity returns to the foreground. Any failure is only logged, which leaves the
            // view empty.
            try
            {
                if (!string.IsNullOrEmpty(imagePath))
                {
                    Bitmap bitmap = BitmapFactory.DecodeFile(imagePath);
                    img_image_remote_image_viewer.SetImageBitmap(bitmap);
                    bitmap = null;
                    // Drops the local reference and requests a collection after the bitmap has
                    // been handed to the ImageView.
                    GC.Collect();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
           
        }

        /// <summary>
        /// Builds the S3 client from Cognito credentials in the USEast1 region and wires the delete
        /// button. It must run before OnResume, which uses img_image_remote_image_viewer.
        /// </summary>
        private void InitControl()
        {
            BUCKET_NAME = Constants.S3BUCKET;
            CognitoAWSCredentials cred = new CognitoAWSCredentials(Constants.AWS_KEY, RegionEndpoint.USEast1);
            s3client = new AmazonS3Client(cred, RegionEndpoint.USEast1);

            linlay_btn_image_view_delete = FindViewById<LinearLayout>(Resource.Id.linlay_btn_image_view_delete);
            img_image_remote_image_viewer = FindViewById<ImageView>(Resource.Id.img_image_remote_image_viewer);

            linlay_btn_image_view_delete.Click += Linlay_btn_image_view_delete_Click;
            SharedUtilityFunctions.forcedRefresh = false;
        }

        private void Linlay_btn_image_view_delete_Click(object sender, EventArgs e)
        {
            try
            {
                // The confirmation is shown only when a local path exists. The "DC" tag makes
                // BuildAlertDlgVarious attach DeleteFileAsync to the Yes button.
                if (!string.IsNullOrEmpty(imagePath))
                {
                    BuildAlertDlgVarious(Resources.GetString(Resource.String.app_name), Resources.GetString(Resource.String.delete_file), Resources.GetString(Resource.String.text_yes), Resources.GetString(Resource.String.text_no), "DC");
                }
            }
            catch (Exception m)
            {
                Console.WriteLine(m.Message);
            }
        }

        /// <summary>
        /// Deletes the full image and then the thumbnail from the bucket, showing a non-cancelable
        /// spinner while the calls run. Success hands off to the "AWS" dialog, whose OK deletes the
        /// local file. On any exception, the spinner is dismissed, an error dialog appears and the
        /// local file is kept. Because the two awaits are sequential, a failure on the first key
        /// skips the thumbnail.
        /// </summary>
        private async void DeleteFileAsync()
        {
            try
            {
                var request = new Amazon.S3.Model.DeleteObjectRequest()
                {
                    BucketName = BUCKET_NAME,
                    Key = fileKey,
                };
                // The progress dialog must exist before EndProgress, which dismisses it without a
                // null check.
                ShowProgress();
                await s3client.DeleteObjectAsync(request);

                // The same request object is reused, so only the key changes for the second
                // delete.
                request.BucketName = BUCKET_NAME;
                request.Key = imageThumbKey;

                await s3client.DeleteObjectAsync(request);

                EndProgress();

                BuildAlertDlgVarious(Resources.GetString(Resource.String.app_name), Resources.GetString(Resource.String.success_file_delete), Resources.GetString(Resource.String.text_ok), Resources.GetString(Resource.String.text_no), "AWS");
            }
            catch(Exception f)
            {
                Console.WriteLine(f.Message);
                // The check covers an exception raised before ShowProgress assigned the dialog.
                if (mProgressDialog != null)
                    mProgressDialog.Dismiss();
                Android.Support.V7.App.AlertDialog.Builder dlg = new Android.Support.V7.App.AlertDialog.Builder(this);
                
                dlg.SetTitle(Resources.GetString(Resource.String.app_name));
                dlg.SetMessage(Resources.GetString(Resource.String.cannot_delete_file));
                dlg.SetPositiveButton(Resources.GetString(Resource.String.text_ok), (b, c) =>
                {
                    dlg.Dispose();
                });
                dlg.Show();
            }
           
        }

        /// <summary>
        /// Builds and shows a dialog chosen by the type tag. With "DC", Yes starts DeleteFileAsync
        /// and No just closes. With "AWS", the positive button sets the refresh flag, deletes the
        /// local file and finishes, and no negative button is added. Any other tag shows nothing,
        /// and a null tag throws at Equals.
        /// </summary>
        private void BuildAlertDlgVarious(string title, string msg, string accept, string cancel, string type)
        {
            if (type.Equals("DC"))
            { 
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(title);
                builder.SetMessage(msg);
                builder.SetPositiveButton(accept, (object sender, DialogClickEventArgs e) => { builder.Dispose(); DeleteFileAsync(); });
                builder.SetNegativeButton(cancel, (object sender, DialogClickEventArgs e) => { builder.Dispose(); });
                var dlg = builder.Create();
                dlg.Show();
            }
            else if (type.Equals("AWS"))
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(title);
                builder.SetMessage(msg);
                builder.SetPositiveButton(accept, (object sender, DialogClickEventArgs e) =>
                {
                    // The flag is set before Finish so it is already true when the previous screen
                    // resumes.
                    SharedUtilityFunctions.forcedRefresh = true;
                    builder.Dispose();
                    DeleteFileLocal();
                });
                var dlg = builder.Create();
                dlg.Show();
            }
        }

        /// <summary>
        /// Removes the local copy if it is present, then closes the activity either way.
        /// File.Exists returns false for a null or empty path, so Finish still runs.
        /// </summary>
        private void DeleteFileLocal()
        {
            if (System.IO.File.Exists(imagePath))
            {
                System.IO.File.Delete(imagePath);
            }
            Finish();
        }

        /// <summary>
        /// Creates a new dialog on each call and overwrites mProgressDialog. The user cannot
        /// dismiss it, so only EndProgress or the error path closes it.
        /// </summary>
        private void ShowProgress()
        {
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            mProgressDialog.Show();
        }

        private void EndProgress()
        {
            mProgressDialog.Dismiss();
        }

        /// <summary>
        /// Disposes the S3 client created in InitControl. The null check covers an activity
        /// destroyed before InitControl ran.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (s3client != null)
                s3client.Dispose();
        }
    }


    [Activity(Label = "",
            Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TestVideoAWS : AppCompatActivity
    {
        VideoView vidView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.viewaccount_activity);
            vidView = FindViewById<VideoView>(Resource.Id.vidPlayer);

            // the path should be url starivng with http
            string pt = Intent.GetStringExtra("path");

            if (!string.IsNullOrEmpty(pt))
            {
                vidView.SetVideoPath(pt);
                vidView.Start();
            }
        }
    }

    [Activity(Label = "",
            Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LiveStream : AppCompatActivity, Org.Videolan.Libvlc.IVLCVoutCallback
    {
        /// <summary>
        /// Stream address, built from Constants.StreamUrl followed by the IMEI extra.
        /// </summary>
        private String mFilePath;
        Android.Views.SurfaceView mSurface;
        Org.Videolan.Libvlc.LibVLCLibVLC libvlc;
        Org.Videolan.Libvlc.MediaPlayer mMediaPlayer;
        Android.Views.ISurfaceHolder holder;
        /// <summary>
        /// Last video size reported by libVLC. Both are reset to 0 on release, which makes SetSize
        /// a no-op until a new layout arrives.
        /// </summary>
        private int mVideoWidth;
        private int mVideoHeight;
        string imei;
        string dash_cam_url;
        string cam;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any exception during setup is only logged, so the activity stays open, possibly with
            // fields such as mFilePath unset.
            try
            {
                SetContentView(Resource.Layout.livestream_player);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.app_bar);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_back_black);
                toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // SetSupportActionBar is called twice with the same toolbar.
                SetSupportActionBar(toolbar);
                toolbar.NavigationClick += toolbar_NavigationClick;

                mSurface = FindViewById<Android.Views.SurfaceView>(Resource.Id.avl_camera_live_surfaceview);
                holder = mSurface.Holder;

                imei = Intent.GetStringExtra("EXTRA_IMEI");
                dash_cam_url = Intent.GetStringExtra("EXTRA_DASH_CAM_URL");
                cam = Intent.GetStringExtra("EXTRA_CAM_OPT");

                // For example, if StreamUrl ends in a path separator and the IMEI is 123, the
                // address is that URL followed by "123". No separator is added here.
                mFilePath = Constants.StreamUrl + imei;

            }
            catch(Exception s)
            {
                Console.WriteLine(s.Message);
            }
        }

        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Fits the surface inside the window while keeping the video aspect ratio. For example, a
        /// 1280x720 video on a 1080x1920 portrait window gives videoAspect 1.78 and screenAspect
        /// 0.56. Since the screen is narrower, h = 1080 / 1.78 = 607, and the surface becomes
        /// 1080x607.
        /// </summary>
        void SetSize(int width, int height)
        {
            mVideoWidth = width;
            mVideoHeight = height;
            // A product of 0 or 1 means there is no usable size yet, e.g. after ReleasePlayer
            // reset both values to 0.
            if (mVideoWidth * mVideoHeight <= 1)
                return;

            // holder is null between ReleasePlayer and the next CreatePlayer, so resizing is
            // skipped while no player is attached.
            if (holder == null || mSurface == null)
                return;

            // get screen size
            int w = this.Window.DecorView.Width;
            int h = this.Window.DecorView.Height;

            var isPortrait = Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait;
            // The decor view can report dimensions that do not yet match the configuration's
            // orientation. Swapping makes w the short side in portrait and the long side in
            // landscape before the aspect ratios are compared.
            if ((w > h && isPortrait) || (w < h && !isPortrait))
            {
                var i = w;
                w = h;
                h = i;
            }

            float videoAspect = (float)mVideoWidth / (float)mVideoHeight;
            float screenAspect = (float)w / (float)h;

            // A screen narrower than the video keeps the full width and shrinks the height.
            // Otherwise the full height is kept and the width shrinks.
            if (screenAspect < videoAspect)
                h = (int)(w / videoAspect);
            else
                w = (int)(h * videoAspect);

            // The buffer keeps the native video size, while the layout parameters below scale the
            // view on screen.
            holder.SetFixedSize(mVideoWidth, mVideoHeight);
            var lp = mSurface.LayoutParameters;
            lp.Width = w;
            lp.Height = h;
            mSurface.LayoutParameters = lp;
            mSurface.Invalidate();
        }


        public void OnHardwareAccelerationError(Org.Videolan.Libvlc.IVLCVout vlcVout)
        {
            Android.Widget.Toast.MakeText(this, "Error with hardware acceleration", Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// Called by libVLC when the video geometry is known or changes. Zero sizes are ignored so
        /// SetSize is not reached with empty dimensions. The visible size and sample aspect ratio
        /// are not used.
        /// </summary>
        public void OnNewLayout(Org.Videolan.Libvlc.IVLCVout vout, int width, int height, int visibleWidth, int visibleHeight, int sarNum, int sarDen)
        {
            if (width * height == 0)
                return;

            // store video size
            mVideoWidth = width;
            mVideoHeight = height;
            SetSize(mVideoWidth, mVideoHeight);
        }

        public void OnSurfacesCreated(Org.Videolan.Libvlc.IVLCVout p0)
        {
            
        }

        public void OnSurfacesDestroyed(Org.Videolan.Libvlc.IVLCVout p0)
        {
        }

        /// <summary>
        /// Recomputes the surface size for the new orientation using the stored video size.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Re-set size when changing orientation
            SetSize(mVideoWidth, mVideoHeight);
        } 

        /// <summary>
        /// Releases any existing player first, so repeated resumes do not stack instances. It then
        /// creates LibVLC with OpenSL ES audio, time stretching and verbose logging, attaches this
        /// activity as the output callback, and starts playback of the given URI. Any exception
        /// only shows a toast, leaving no player running.
        /// </summary>
        private void CreatePlayer(String media)
        {
            ReleasePlayer();
            try
            {
                System.Collections.Generic.List<String> options = new System.Collections.Generic.List<String>();
                options.Add("--aout=opensles");
                options.Add("--audio-time-stretch"); // time stretching
                options.Add("-vvv"); // verbosity
                libvlc = new Org.Videolan.Libvlc.LibVLCLibVLC(this, options);
                // ReleasePlayer sets holder to null, so it is fetched again from the surface on
                // each new player.
                if (holder == null)
                    holder = mSurface.Holder;
                holder.SetKeepScreenOn(true);

                // Creating media player
                mMediaPlayer = new Org.Videolan.Libvlc.MediaPlayer(libvlc);

                // Seting up video output
                Org.Videolan.Libvlc.IVLCVout vout = mMediaPlayer.VLCVout;
                vout.SetVideoView(mSurface);
                // Registering this activity routes OnNewLayout to SetSize. ReleasePlayer removes
                // the same callback.
                vout.AddCallback((Org.Videolan.Libvlc.IVLCVoutCallback)this);
                vout.AttachViews();

                Org.Videolan.Libvlc.MediaLibVLC m = new Org.Videolan.Libvlc.MediaLibVLC(libvlc, Android.Net.Uri.Parse(media));
                mMediaPlayer.Media = m;
                mMediaPlayer.Play();

            }
            catch (Exception)
            {
                Android.Widget.Toast.MakeText(this, "Error in creating player!", Android.Widget.ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Stops playback, detaches the callback and views, and releases LibVLC. The null check on
        /// libvlc makes repeated calls harmless, e.g. OnPause followed by OnDestroy. mMediaPlayer
        /// itself is not cleared, so this guard is what keeps the player from being stopped twice.
        /// </summary>
        private void ReleasePlayer()
        {
            if (libvlc == null)
                return;
            mMediaPlayer.Stop();
            Org.Videolan.Libvlc.IVLCVout vout = mMediaPlayer.VLCVout;
            vout.RemoveCallback((Org.Videolan.Libvlc.IVLCVoutCallback)this);
            vout.DetachViews();
            holder = null;
            libvlc.Release();
            libvlc = null;

            // Zeroing the size stops a configuration change from resizing a surface that no longer
            // has a player.
            mVideoWidth = 0;
            mVideoHeight = 0;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Without a connection, an alert is shown and no player is created. The user has to
            // leave and return to retry.
            if (!GeneralUtil.IsNetWorkConnected(this))
            {
                GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.no_internet), Resources.GetString(Resource.String.no_internet_alert_msg),
                    Resources.GetString(Resource.String.text_ok), this);
                return;
            }
            CreatePlayer(mFilePath);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pairs with the CreatePlayer call in OnResume, so a player exists only while the
            // activity is in the foreground.
            ReleasePlayer();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    
        /// <summary>
        /// Sends the "RTMP,OFF" camera command for this IMEI and dash cam URL. Because the method
        /// is async void, OnDestroy continues without waiting for the call to finish.
        /// </summary>
        private async void StopLive()
        {
            await App4.AVLViewShared.Service.AVLStreamAPI.ControlCamera("RTMP,OFF", imei, dash_cam_url);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopLive();
            ReleasePlayer();
        }
    }



    [Activity(Label = "", MainLauncher = false,
            Theme = "@style/AppTheme.NoActionBar")]
    public class RemoteVideoViewer : AppCompatActivity
    {
        VideoView remote_video_view;
        VideoView remote_video_view_full;
        string videoPath;
        AmazonS3Client s3client;
        string fileKey;
        /// <summary>
        /// This initial value is replaced by Constants.S3BUCKET in InitControl.
        /// </summary>
        string BUCKET_NAME = "streamavlview";
        Android.Support.V7.Widget.Toolbar toolbar;
        RelativeLayout remote_video_view_container;
        ProgressDialog mProgressDialog;
        /// <summary>
        /// Thumbnail key, derived from the key as received, before any extension change.
        /// </summary>
        string videoThumbKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.videopreview_layout);

            toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.app_bar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back_black);
            toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            toolbar.NavigationClick += toolbar_NavigationClick;

            videoPath = Intent.GetStringExtra("EXTRA_VIDEO_PATH");
            fileKey = Intent.GetStringExtra("EXTRA_VIDEO_KEY");
            var path = fileKey;
            // A key ending in a JPEG name is turned into the video key. For example, "video/x.jpg"
            // becomes "video/x.mp4", while the thumbnail key below is built from the untouched
            // path as "video/thumbnail/x.jpg". A null EXTRA_VIDEO_KEY throws here.
            if (fileKey.Contains(".jpg"))
            {
                fileKey = fileKey.Replace(".jpg", ".mp4");
            }

            videoThumbKey = path.Replace("video/", "video/thumbnail/");
            InitControl();
        }

        /// <summary>
        /// Creates the S3 client from Cognito credentials in USEast1 and looks up both video views
        /// and their container. It must run before OnResume, which uses all three.
        /// </summary>
        private void InitControl()
        {
            BUCKET_NAME = Constants.S3BUCKET;
            CognitoAWSCredentials cred = new CognitoAWSCredentials(Constants.AWS_KEY, RegionEndpoint.USEast1);
            s3client = new AmazonS3Client(cred, RegionEndpoint.USEast1);
            remote_video_view = FindViewById<VideoView>(Resource.Id.remote_video_view);
            remote_video_view_full = FindViewById<VideoView>(Resource.Id.remote_video_view_full);
            remote_video_view_container = FindViewById<RelativeLayout>(Resource.Id.remote_video_view_container);
            SharedUtilityFunctions.forcedRefresh = false;
        }

        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            SharedUtilityFunctions.forcedRefresh = false;
            Finish();
        }

        /// <summary>
        /// Same flow as the image viewer: delete the video key, then the thumbnail key, behind a
        /// spinner. Success leads to the "AWS" dialog that deletes the local file. Failure
        /// dismisses the spinner and shows an error dialog, keeping the local file.
        /// </summary>
        private async void DeleteFileAsync()
        {
            try
            {
                var request = new Amazon.S3.Model.DeleteObjectRequest()
                {
                    BucketName = BUCKET_NAME,
                    Key = fileKey,
                };
                ShowProgress();
                await s3client.DeleteObjectAsync(request);

                // The request object is reused, and only its key changes for the thumbnail.
                request.BucketName = BUCKET_NAME;
                request.Key = videoThumbKey;

                await s3client.DeleteObjectAsync(request);

                EndProgress();

                BuildAlertDlgVarious(Resources.GetString(Resource.String.app_name), Resources.GetString(Resource.String.success_file_delete), Resources.GetString(Resource.String.text_ok), Resources.GetString(Resource.String.text_no), "AWS");
            }
            catch (Exception f)
            {
                Console.WriteLine(f.Message);
                if (mProgressDialog != null)
                    mProgressDialog.Dismiss();
                Android.Support.V7.App.AlertDialog.Builder dlg = new Android.Support.V7.App.AlertDialog.Builder(this);

                dlg.SetTitle(Resources.GetString(Resource.String.app_name));
                dlg.SetMessage(Resources.GetString(Resource.String.cannot_delete_file));
                dlg.SetPositiveButton(Resources.GetString(Resource.String.text_ok), (b, c) =>
                {
                    dlg.Dispose();
                });
                dlg.Show();
            }

        }

        /// <summary>
        /// The "DC" tag attaches DeleteFileAsync to Yes. The "AWS" tag attaches the refresh flag,
        /// the local delete and Finish to OK. Other tags show nothing, and a null tag throws.
        /// </summary>
        private void BuildAlertDlgVarious(string title, string msg, string accept, string cancel, string type)
        {
            if (type.Equals("DC"))
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(title);
                builder.SetMessage(msg);
                builder.SetPositiveButton(accept, (object sender, DialogClickEventArgs e) => { builder.Dispose(); DeleteFileAsync(); });
                builder.SetNegativeButton(cancel, (object sender, DialogClickEventArgs e) => { builder.Dispose(); });
                var dlg = builder.Create();
                dlg.Show();
            }
            else if (type.Equals("AWS"))
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle(title);
                builder.SetMessage(msg);
                builder.SetPositiveButton(accept, (object sender, DialogClickEventArgs e) =>
                {
                    SharedUtilityFunctions.forcedRefresh = true;
                    builder.Dispose();
                    DeleteFileLocal();
                });
                var dlg = builder.Create();
                dlg.Show();
            }
        }

        /// <summary>
        /// Finish runs whether or not the file existed, so the screen always closes after the
        /// acknowledgement.
        /// </summary>
        private void DeleteFileLocal()
        {
            if (System.IO.File.Exists(videoPath))
            {
                System.IO.File.Delete(videoPath);
            }
            Finish();
        }

        /// <summary>
        /// Playback restarts from the local path on every resume. The current orientation picks
        /// which of the two VideoViews is shown and which is hidden.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!string.IsNullOrEmpty(videoPath))
            {
                if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
                {
                    remote_video_view.Visibility = ViewStates.Visible;
                    remote_video_view_full.Visibility = ViewStates.Gone;
                    remote_video_view.SetMediaController(new MediaController(this));
                    remote_video_view.SetVideoPath(videoPath);
                    remote_video_view.Start();
                }
                else
                {
                    // -1 is MATCH_PARENT for both width and height, so in landscape the container
                    // fills the coordinator layout with no top margin.
                    var coordinateLayout = new Android.Support.Design.Widget.CoordinatorLayout.LayoutParams(-1, -1) {TopMargin = 0};
                    remote_video_view_container.LayoutParameters = coordinateLayout;

                    // Hides the status bar for landscape playback. The flag is set here only.
                    Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                    remote_video_view_full.Visibility = ViewStates.Visible;
                    remote_video_view.Visibility = ViewStates.Gone;
                    remote_video_view_full.SetMediaController(new MediaController(this));
                    remote_video_view_full.SetVideoPath(videoPath);
                    remote_video_view_full.Start();
                }

            }
        }

        /// <summary>
        /// Only the portrait view is checked here. The exception handler keeps a failure during
        /// stop from escaping the lifecycle callback.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            try
            {
                if (remote_video_view.IsPlaying)
                {
                    remote_video_view.StopPlayback();
                }

            }
            catch(Exception j)
            {
                Console.WriteLine(j.Message);
            }
        }

        /// <summary>
        /// Disposes the portrait view and the S3 client. Any exception is logged so destruction
        /// continues.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                remote_video_view.Dispose();
                if (s3client != null)
                    s3client.Dispose();
            }
            catch(Exception g)
            {
                Console.WriteLine(g.Message);
            }
        }
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // On a switch to landscape, the portrait view is stopped if it is playing. A toast
            // names the new orientation.
            if(newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                Toast.MakeText(this, "Landscape", ToastLength.Short).Show();
                if (remote_video_view.IsPlaying)
                {
                    remote_video_view.StopPlayback();
                }
                
            }else if (newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                Toast.MakeText(this, "Portrait", ToastLength.Short).Show();
                if (remote_video_view_full.IsPlaying)
                {
                    remote_video_view.StopPlayback();
                }
            }
        }

        /// <summary>
        /// Inflates the menu that holds the delete_videoview item handled below.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.viewaccount, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Playback on whichever view is visible is stopped before the confirmation dialog is
            // shown. The dialog appears only when a local path exists.
            if(item.ItemId == Resource.Id.delete_videoview)
            {
                try
                {
                    if(remote_video_view.Visibility == ViewStates.Visible)
                    {
                        if (remote_video_view.IsPlaying)
                        {
                            remote_video_view.StopPlayback();
                        }
                    }else if(remote_video_view_full.Visibility == ViewStates.Visible)
                    {
                        if (remote_video_view_full.IsPlaying)
                        {
                            remote_video_view_full.StopPlayback();
                        }
                    }
                    if (!string.IsNullOrEmpty(videoPath))
                    {
                        BuildAlertDlgVarious(Resources.GetString(Resource.String.app_name), Resources.GetString(Resource.String.delete_file), 
                            Resources.GetString(Resource.String.text_yes), Resources.GetString(Resource.String.text_no), "DC");
                    }
                }catch(Exception h)
                {
                    Console.WriteLine(h.Message);
                }
            }

            // The base result is returned for every item, including the delete item.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds a fresh non-cancelable spinner each time. EndProgress depends on this having run
        /// first.
        /// </summary>
        private void ShowProgress()
        {
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            mProgressDialog.Show();
        }

        private void EndProgress()
        {
            mProgressDialog.Dismiss();
        }
    }





    [Activity(Label = "",
            Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ImageViewerWithPager : AppCompatActivity
    {
        Android.Support.V4.View.ViewPager viewPager;
        App4.ModelAdapter.ImageViewerPagerAdapter adapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.imageviewpager_layout);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.app_bar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back_black);
            toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            toolbar.NavigationClick += toolbar_NavigationClick;
            InitControls();
        }

        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Finish();
        }

        private void InitControls()
        {
            viewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.viewPagerImage);
            // The pages are the pictures the camera gallery has downloaded.
            adapter = new App4.ModelAdapter.ImageViewerPagerAdapter(this, System.IO.Directory.CreateDirectory(ApplicationContext.FilesDir + "/streamImg").GetFiles("*.jpg")
                .Select(f => new App4.AVLViewShared.Model.GalleryImageItem { FilePath = f.FullName }).ToList());
            // The position defaults to 0 when the extra is absent, and is applied after the
            // adapter is set so the pager has pages to select.
            int startPos = Intent.GetIntExtra("EXTRA_IMAGE_POS", 0);
            viewPager.Adapter = adapter;
            viewPager.CurrentItem = startPos;
        }
    }
}
