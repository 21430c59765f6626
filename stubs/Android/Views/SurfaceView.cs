// Stand-in for Android.Views.SurfaceView and its holder: a place a player draws into; nothing is drawn here.
using Android.Content;

namespace Android.Views
{
    public interface ISurfaceHolder
    {
        void SetFixedSize(int width, int height);
        void SetKeepScreenOn(bool screenOn);
    }

    public class SurfaceView : View, ISurfaceHolder
    {
        public SurfaceView(Context context) : base(context) { }

        public ISurfaceHolder Holder => this;

        public void Invalidate() { }

        void ISurfaceHolder.SetFixedSize(int width, int height) { }

        void ISurfaceHolder.SetKeepScreenOn(bool screenOn) { }
    }
}
