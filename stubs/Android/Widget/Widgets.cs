// Stand-in for the Android.Widget views the apps use: text, fields, buttons, images, progress, layouts.
using System;
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                // Setting the same text raises no events here. Android's setText notifies its text
                // watchers even when the text is unchanged.
                if (before == text) return;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Spanned(text);
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public Android.Graphics.Color TextColor { get; private set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

        public Android.Graphics.PaintFlags PaintFlags { get; set; }

        readonly Android.Graphics.Drawables.Drawable[] compoundDrawables = new Android.Graphics.Drawables.Drawable[4];

        public Android.Graphics.Drawables.Drawable[] GetCompoundDrawables() => (Android.Graphics.Drawables.Drawable[])compoundDrawables.Clone();

        public void SetCompoundDrawablesWithIntrinsicBounds(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom)
        {
            compoundDrawables[0] = left; compoundDrawables[1] = top; compoundDrawables[2] = right; compoundDrawables[3] = bottom;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public int SelectionStart { get; private set; }

        /// <summary>
        /// Any index is stored without a check. Android throws IndexOutOfBoundsException for an
        /// index past the end of the text.
        /// </summary>
        public void SetSelection(int index) => SelectionStart = index;

        public void SetCursorVisible(bool visible) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>The drawable shown, by resource id.</summary>
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId) { ImageResource = resId; Drawable = null; }

        /// <summary>The picture shown when it is a bitmap (SetImageBitmap), else null.</summary>
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) { Drawable = drawable; ImageResource = 0; }

        public void SetImageBitmap(Android.Graphics.Bitmap bm) { Drawable = bm == null ? null : new Android.Graphics.Drawables.BitmapDrawable(bm); ImageResource = 0; }

        public Android.Graphics.Matrix ImageMatrix { get; set; }

        public Android.Graphics.Color ColorFilter { get; private set; }

        public void SetColorFilter(Android.Graphics.Color color) => ColorFilter = color;

        public void SetAdjustViewBounds(bool adjustViewBounds) { }

        /// <summary>
        /// The scale type is ignored here, while Android changes how the image is fitted to the
        /// view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }

            public static readonly ScaleType Matrix = new ScaleType();
            public static readonly ScaleType CenterCrop = new ScaleType();
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
        }
    }
}
