// Stand-in for Android.App.ProgressDialog: a dialog with a message and no buttons, recorded while it shows.
using Android.Content;

namespace Android.App
{
    public enum ProgressDialogStyle
    {
        Spinner = 0,
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) { Owner = context; }

        public ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;

        public override string ToString() => "Progress: " + Message;
    }
}
