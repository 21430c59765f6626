/*
 * Page that plays full-screen video over the app, with a skip overlay shown while a video runs. A
 * tap on the skip button or the back key raises OnVideoSkipped, and the end of playback asks
 * IAppInterface to kill the video.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Millipede.Core;
using TK421;

namespace App4.Droid
{
    public partial class RootContentPage : StandardContentPage
    {
        public Millipede.Droid.TK421View TK421View 
        {
            get 
            {
                return tk421View;
            }
        }

        public delegate void TK421ContentPageDelegate();
        public event TK421ContentPageDelegate OnVideoSkipped;
		
        public RootContentPage()
        {
            InitializeComponent();

            btnSkipVideo.Source = ImageSource.FromFile("btn_skip.png");

            var skipRecognizer = new TapGestureRecognizer();
            skipRecognizer.Tapped += (s, e) => SkipVideo();
            btnSkipVideo.GestureRecognizers.Add(skipRecognizer);

            // Each reported video size is fitted to the page. For example, a fit of 1280×800 with
            // offset (160,0) gives bounds of 960×800 at position (0.5,0.5).
            videoView.OnVideoResized += (int width, int height) => 
            {
                var fit = ScreenFit.FitToScreen(
                    width, 
                    height, 
                    (int) Content.Width, 
                    (int) Content.Height 
                ); 

                var bounds = new Rectangle(new Point(0.5, 0.5), new Size(
                    fit.PhysicalSize.Width - (fit.PhysicalOffset.X * 2),
                    fit.PhysicalSize.Height - (fit.PhysicalOffset.Y * 2)
                ));

                Logger.Debug("TK421ContentPage Video Resize", "Bounds: {0}", bounds);

                AbsoluteLayout.SetLayoutBounds(videoView, bounds);
            };

            videoView.OnVideoFinished += () => 
            {
                Ioc.Resolve<IAppInterface>().KillVideo(true);
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // While the overlay is up, back always skips, even when allowSkip hid the skip button.
            // Otherwise StandardContentPage's always-true override is bypassed in favour of
            // ContentPage's default.
            if(skipVideoView.IsVisible) 
            {
                SkipVideo();
                return true;
            }

            return BaseOnBackButtonPressed();
        }

        public bool PlayVideo(string path, bool allowSkip)
        {
            // The overlay appears only when Play succeeds; on failure, visibility is left as it
            // was.
            if(videoView.Play(path))
            {
                btnSkipVideo.IsVisible = allowSkip;
                skipVideoView.IsVisible = true;
                return true;
            }
            return false;
        }

        public void StopVideo()
        {
            skipVideoView.IsVisible = false;
            videoView.Stop();
        }

        private void SkipVideo()
        {
            // Only raises the event; stopping playback and hiding the overlay are left to
            // subscribers, and with none, nothing happens.
            if(OnVideoSkipped != null)
            {
                OnVideoSkipped();
            }
        }
    }
}
