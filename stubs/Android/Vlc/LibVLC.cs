// Stand-in for the LibVLC Android binding (Org.Videolan.Libvlc): a player that records what it is asked to play; no stream is opened.
using System.Collections.Generic;
using Android.Content;

namespace Org.Videolan.Libvlc
{
    public class LibVLCLibVLC : Java.Lang.Object
    {
        /// <summary>
        /// The options are ignored, while real LibVLC applies them at startup.
        /// </summary>
        public LibVLCLibVLC(Context context, IList<string> options) { }

        /// <summary>
        /// Frees nothing, while LibVLC releases its native instance here.
        /// </summary>
        public void Release() { }
    }

    public class MediaLibVLC : Java.Lang.Object
    {
        public MediaLibVLC(LibVLCLibVLC libVLC, Android.Net.Uri uri) { Uri = uri; }

        public Android.Net.Uri Uri { get; }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>The players playing now.</summary>
        public static readonly List<MediaPlayer> Playing = new List<MediaPlayer>();

        static MediaPlayer() { Android.StandIn.Host.Resetting += Playing.Clear; }

        public MediaPlayer(LibVLCLibVLC libVLC) { }

        public MediaLibVLC Media { get; set; }
        public IVLCVout VLCVout { get; } = new VLCVout();

        public void Play() { if (!Playing.Contains(this)) Playing.Add(this); }

        public void Stop() => Playing.Remove(this);
    }

    public interface IVLCVoutCallback
    {
        void OnNewLayout(IVLCVout vout, int width, int height, int visibleWidth, int visibleHeight, int sarNum, int sarDen);
        void OnSurfacesCreated(IVLCVout vout);
        void OnSurfacesDestroyed(IVLCVout vout);
        void OnHardwareAccelerationError(IVLCVout vout);
    }

    public interface IVLCVout
    {
        void SetVideoView(Android.Views.SurfaceView view);
        void AttachViews();
        void DetachViews();
        void AddCallback(IVLCVoutCallback callback);
        void RemoveCallback(IVLCVoutCallback callback);
    }

    /// <summary>No video is decoded, so the output never lays out or calls back.</summary>
    class VLCVout : IVLCVout
    {
        public void SetVideoView(Android.Views.SurfaceView view) { }
        public void AttachViews() { }
        public void DetachViews() { }
        public void AddCallback(IVLCVoutCallback callback) { }
        public void RemoveCallback(IVLCVoutCallback callback) { }
    }
}
