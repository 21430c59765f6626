// Stand-in for the design library's TextInputLayout: a frame around one field, with a floating hint and an error line.
using System.Linq;
using Android.Content;

namespace Android.Support.Design.Widget
{
    public class TextInputLayout : Android.Widget.LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }

        /// <summary>The field inside the frame.</summary>
        public Android.Widget.EditText EditText => Tree().OfType<Android.Widget.EditText>().FirstOrDefault();

        public string Hint { get; set; }
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
    }
}
