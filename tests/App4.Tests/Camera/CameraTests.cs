// Tests of the vehicle camera screens: gallery, viewers, captures and live stream, against the service's storage and dash camera stand-ins.
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Screens;
using AvlServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using VlcPlayer = Org.Videolan.Libvlc.MediaPlayer;

namespace App4.Tests.Camera
{
    /// <summary>
    /// Each test opens the gallery for Imei and drives it with host commands. It then checks the
    /// service's S3 objects and the stored dash-camera commands, so each assertion covers both what
    /// the screen shows and what reached the storage or the camera.
    /// </summary>
    public class CameraTests : Tracking.TrackingTest
    {
        /// <summary>
        /// The regex patterns at the key checks and the RTMP address hard-code this same IMEI, so
        /// change them together with it.
        /// </summary>
        const string Imei = "358000000000101";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. A test that
        /// changes the vehicle or the endpoint does not leak that change into the next one.
        /// </summary>
        public CameraTests()
        {
            // The AWS SDK reads AWS_ENDPOINT_URL_S3 as its S3 endpoint, so the app's storage calls
            // reach the service's /s3 path.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", Service.Urls.First() + "/s3");
            // The app's private files (its downloads) start empty.
            var files = Path.Combine(Path.GetTempPath(), "app4-camera-tests");
            // Without this wipe, files downloaded by an earlier test would make rows start as
            // downloaded. The check that the download icon is visible would then fail.
            if (Directory.Exists(files)) Directory.Delete(files, true);
            // On Unix, .NET resolves the local application data folder from XDG_DATA_HOME, so the
            // app's downloads land in this emptied folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", files);
            // The vehicle as its info screen loaded it.
            SharedUtilityFunctions.gVehicleDetails = new VehicleLite { imei = Imei, dash_cam_url = Service.Urls.First() + "/dashcam/" };
        }

        /// <summary>
        /// Keys in the store carry the "streamavlview/" prefix ahead of the app's own key. The
        /// store is locked while it is read, as every other test here does when it touches it.
        /// </summary>
        bool Stored(string key)
        {
            var s3 = Service.Services.GetRequiredService<S3Store>();
            lock (s3) return s3.Objects.ContainsKey("streamavlview/" + key);
        }

        /// <summary>
        /// The result keeps the stored order, and the tests compare exact arrays. A reordering of
        /// commands therefore fails them.
        /// </summary>
        string[] Commands()
        {
            lock (Store) return Store.All("dashCamCommands").Select(c => (string)c["command"]).ToArray();
        }

        static RecyclerView Grid => Host.Current.FindViewById<RecyclerView>(Resource.Id.recyclerGallery);

        /// <summary>
        /// The row is a child index of the recycler, not an adapter position, so it matches only
        /// while every row is laid out.
        /// </summary>
        static View Cell(int row, int id) => ((ViewGroup)Grid.GetChildAt(row)).FindViewById(id);

        /// <summary>
        /// The dash-camera URL comes from the vehicle the constructor set, and the IMEI defaults to
        /// Imei.
        /// </summary>
        static void OpenGallery(string imei = Imei) => Start<RemotePicVideo>(("EXTRA_IMEI", imei), ("EXTRA_DASH_CAM_URL", SharedUtilityFunctions.gVehicleDetails.dash_cam_url));

        /// <summary>Lets the gallery list its items and load every thumbnail.</summary>
        static void WaitForRows(int count) => Assert.True(Host.RunUntil(() => Host.Current is RemotePicVideo && !Host.Dialogs.Any() && Grid.ChildCount == count
            && Enumerable.Range(0, count).All(i => ((ViewGroup)Grid.GetChildAt(i)).GetChildAt(0) is ImageView { Drawable: not null }), TimeSpan.FromSeconds(10)), AndroidHost.Program.Show());

        static void WaitUntilShown(int row, int id) =>
            Assert.True(Host.RunUntil(() => Cell(row, id).Visibility == ViewStates.Visible, TimeSpan.FromSeconds(10)), AndroidHost.Program.Show());

        /// <summary>From the camera menu: a 20-second video from the rear camera, which the camera reports taken.</summary>
        static void CaptureRearVideo()
        {
            Do("click fabCamera");
            Do("dialog " + S(Resource.String.CaptureVideo));
            Do("dialog " + S(Resource.String.Rear));
            Do("dialog " + S(Resource.String.TwentySeconds));
            Assert.Contains(S(Resource.String.VideoProcSuccess), WaitForDialog());
        }

        [Fact]
        public void PicturesAreListedDownloadedOpenedAndDeleted()
        {
            OpenGallery();
            WaitForRows(2);
            Assert.Equal(ViewStates.Visible, Cell(0, Resource.Id.img_image_gallery_download).Visibility);
            Do("row 0");
            Assert.True(Host.RunUntil(() => Cell(0, Resource.Id.img_image_gallery_download).Visibility == ViewStates.Invisible, TimeSpan.FromSeconds(10)));
            Do("row 0");
            var viewer = WaitFor<RemoteImageViewer>();
            string path = viewer.Intent.GetStringExtra("EXTRA_IMAGE_PATH"), key = viewer.Intent.GetStringExtra("EXTRA_IMAGE_KEY");
            // Keys take the form IMEI/images/yyyyMMdd_HHmmss_camera.jpg, for example
            // 358000000000101/images/20240101_120000_OUT.jpg.
            Assert.Matches(@"^358000000000101/images/\d{8}_\d{6}_(OUT|IN)\.jpg$", key);
            Assert.True(File.Exists(path));
            Do("click linlay_btn_image_view_delete");
            Do("dialog " + S(Resource.String.text_yes));
            Assert.Contains(S(Resource.String.success_file_delete), WaitForDialog());
            Do("dialog " + S(Resource.String.text_ok));
            WaitForRows(1);
            Assert.False(File.Exists(path));
            Assert.False(Stored(key));
            Assert.False(Stored(key.Replace("images/", "images/thumbnail/")));
        }

        [Fact]
        public void VideoIsListedPlayedAndDeleted()
        {
            OpenGallery();
            WaitForRows(2);
            Do("click linlay_tab_videos");
            WaitForRows(1);
            Do("row 0");
            WaitUntilShown(0, Resource.Id.img_video_gallery_play);
            Do("row 0");
            var viewer = WaitFor<RemoteVideoViewer>();
            string path = viewer.Intent.GetStringExtra("EXTRA_VIDEO_PATH"), key = viewer.Intent.GetStringExtra("EXTRA_VIDEO_KEY");
            var player = viewer.FindViewById<VideoView>(Resource.Id.remote_video_view);
            Assert.True(player.IsPlaying);
            Assert.Equal(path, player.VideoPath);
            Assert.EndsWith(".mp4", path);
            Assert.True(File.Exists(path));
            Do("menu " + S(Resource.String.cam_delete));
            Do("dialog " + S(Resource.String.text_yes));
            Assert.Contains(S(Resource.String.success_file_delete), WaitForDialog());
            Do("dialog " + S(Resource.String.text_ok));
            // After the delete, the viewer returns to the gallery, whose videos tab shows its
            // blank placeholder.
            Assert.True(Host.RunUntil(() => Host.Current is RemotePicVideo && Host.Current.FindViewById(Resource.Id.videogalleryBlank).Visibility == ViewStates.Visible, TimeSpan.FromSeconds(10)));
            // The listed key is the thumbnail's name: the video is the same name as .mp4, its thumbnail under video/thumbnail/.
            Assert.False(Stored(key.Replace(".jpg", ".mp4")));
            Assert.False(Stored(key.Replace("video/", "video/thumbnail/")));
        }

        [Fact]
        public void CapturesReachTheCameraAndTheNewPictureIsListedAfterARefresh()
        {
            OpenGallery();
            WaitForRows(2);
            Do("click fabCamera");
            Do("dialog " + S(Resource.String.CapturePhoto));
            Do("dialog " + S(Resource.String.Front));
            Assert.Contains(S(Resource.String.ProcSuccess), WaitForDialog());
            Do("dialog " + S(Resource.String.cancel));
            Do("refresh");
            WaitForRows(3);
            // Keys sort by their time: the new picture, named after now and its camera, is the last row.
            Assert.Matches(@"^358000000000101/images/" + DateTime.Now.ToString("yyyyMMdd") + @"_\d{6}_OUT\.jpg$", ((ImageGalleryAdapter)Grid.GetAdapter()).GetImageAt(2).FileKey);
            CaptureRearVideo();
            // Each capture stores one command, in the order taken.
            Assert.Equal(new[] { "PICTURE,OUT", "VIDEO,IN,20" }, Commands());
        }

        [Fact]
        public void LiveStreamPlaysTheVehicleStreamAndLeavingStopsIt()
        {
            OpenGallery();
            WaitForRows(2);
            Do("click fabCamera");
            Do("dialog " + S(Resource.String.LiveStreamTilte));
            Do("dialog " + S(Resource.String.Rear));
            Assert.Contains(S(Resource.String.LiveStreamStarted), WaitForDialog());
            Do("dialog " + S(Resource.String.cancel));
            WaitFor<LiveStream>();
            Assert.Equal("rtmp://127.0.0.1:1935/live/" + Imei, VlcPlayer.Playing.Single().Media.Uri.ToString());
            Do("back");
            // The stop command is stored after the back press returns, so the test waits for two
            // commands before comparing them.
            Assert.True(Host.RunUntil(() => Commands().Length == 2, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "RTMP,ON,IN", "RTMP,OFF" }, Commands());
            Assert.Empty(VlcPlayer.Playing);
        }

        [Fact]
        public void PagerPagesThroughDownloadedPicturesAndTestPlayerPlaysItsPath()
        {
            OpenGallery();
            WaitForRows(2);
            Do("row 0");
            Do("row 1");
            Assert.True(Host.RunUntil(() => Enumerable.Range(0, 2).All(i => Cell(i, Resource.Id.img_image_gallery_download).Visibility == ViewStates.Invisible), TimeSpan.FromSeconds(10)));
            // The pager viewer is started straight from the host with the position extra, not
            // through the gallery.
            Host.Start(typeof(ImageViewerWithPager), new Android.Content.Intent().PutExtra("EXTRA_IMAGE_POS", 1));
            var pager = Host.Current.FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.viewPagerImage);
            Assert.Equal((1, 2), (pager.CurrentItem, pager.Adapter.Count));
            Do("swipe viewPagerImage back");
            Assert.Equal(0, pager.CurrentItem);
            Assert.NotNull(pager.Tree().OfType<ImageView>().Single().Drawable);
            var player = Start<TestVideoAWS>(("path", "/videos/clip.mp4")).FindViewById<VideoView>(Resource.Id.vidPlayer);
            Assert.Equal(("/videos/clip.mp4", true), (player.VideoPath, player.IsPlaying));
        }

        [Fact]
        public void AFailedListingOrPictureDownloadLeavesTheGalleryWorking()
        {
            // The storage can't be reached: the listing fails and its progress goes.
            string storage = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3");
            // FreePort supplies a port with nothing listening, so every storage request fails.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + FreePort() + "/s3");
            OpenGallery();
            // The failed load closes its progress dialog; the longer wait leaves time for the
            // failed connection.
            Assert.True(Host.RunUntil(() => !Host.Dialogs.Any(), TimeSpan.FromSeconds(30)), AndroidHost.Program.Show());
            // A pull-down while the gallery loads leaves that load to end the progress it showed.
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", storage);
            OpenGallery();
            Do("refresh");
            WaitForRows(2);
            // A picture gone from the storage fails to download, and the next one still downloads.
            var s3 = Service.Services.GetRequiredService<S3Store>();
            // Only the first row's picture object is removed, so its download fails while the
            // second row's still exists.
            lock (s3) s3.Objects.Remove("streamavlview/" + ((ImageGalleryAdapter)Grid.GetAdapter()).GetImageAt(0).FileKey);
            Do("row 0");
            Do("row 1");
            // PLAY_READY on row 1 shows the second download finished after the first one failed.
            Assert.True(Host.RunUntil(() => ((ImageGalleryAdapter)Grid.GetAdapter()).GetImageAt(1).PlayMode == "PLAY_READY", TimeSpan.FromSeconds(10)), AndroidHost.Program.Show());
        }

        [Fact]
        public void AFailedVideoDownloadLeavesTheNextOneToDownload()
        {
            OpenGallery();
            WaitForRows(2);
            CaptureRearVideo();
            Do("dialog " + S(Resource.String.cancel));
            Do("click linlay_tab_videos");
            WaitForRows(2);
            var s3 = Service.Services.GetRequiredService<S3Store>();
            // The first row's clip, the earlier of the two, is gone from the storage.
            lock (s3) s3.Objects.Remove(s3.Objects.Keys.First(k => k.StartsWith("streamavlview/" + Imei + "/video/") && k.EndsWith(".mp4")));
            Do("row 0");
            Do("row 1");
            // The play icon appearing on row 1 shows its download completed after row 0's failed.
            WaitUntilShown(1, Resource.Id.img_video_gallery_play);
        }

        [Fact]
        public void VehicleWithoutACameraHasAnEmptyGalleryAndItsCommandsFail()
        {
            // The constructor gives every test a new vehicle, so changing the IMEI here does not
            // reach other tests.
            SharedUtilityFunctions.gVehicleDetails.imei = "358000000000102";
            // Its storage holds only a folder marker.
            var s3 = Service.Services.GetRequiredService<S3Store>();
            // An empty object whose key ends in "/" stands for the thumbnail folder. The listing
            // then finds the folder but no picture in it.
            lock (s3) s3.Objects["streamavlview/358000000000102/images/thumbnail/"] = new S3Object(new byte[0], DateTime.Now);
            OpenGallery("358000000000102");
            Assert.True(Host.RunUntil(() => !Host.Dialogs.Any() && Host.Current.FindViewById(Resource.Id.imagegalleryBlank).Visibility == ViewStates.Visible, TimeSpan.FromSeconds(10)));
            Do("click fabCamera");
            Do("dialog " + S(Resource.String.CapturePhoto));
            Do("dialog " + S(Resource.String.Front));
            Assert.Contains(S(Resource.String.OperationCouldNotBeProcessed), WaitForDialog());
            // The failed capture leaves no command stored.
            Assert.Empty(Commands());
        }
    }
}
