// Stand-in for Android.Widget.VideoView and MediaController: the view records the file it is asked to play; nothing is decoded.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class VideoView : View
    {
        public VideoView(Context context) : base(context) { }

        public string VideoPath { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetVideoPath(string path) => VideoPath = path;

        public void SetMediaController(MediaController controller) { }

        public void Start() => IsPlaying = VideoPath != null;

        public void StopPlayback() => IsPlaying = false;
    }

    public class MediaController : View
    {
        public MediaController(Context context) : base(context) { }
    }
}
