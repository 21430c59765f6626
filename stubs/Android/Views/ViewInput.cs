// Part of the stand-in for Android.Views.View: focus changes, long presses, click listeners and layout sizes.
using System;

namespace Android.Views
{
    public partial class View
    {
        IOnClickListener clickListener;

        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LongClickEventArgs> LongClick;

        public bool HasLongClickHandler => LongClick != null;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>The laid-out size in pixels: the layout's fixed size, 0 for match/wrap.</summary>
        public int Width => Math.Max(LayoutParameters?.Width ?? 0, 0);
        public int Height => Math.Max(LayoutParameters?.Height ?? 0, 0);

        public void RequestLayout() { }

        /// <summary>Sets the click listener; null also drops the Click handlers, as on a device.</summary>
        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListener = listener;
            if (listener == null) Click = null;
        }

        /// <summary>Only clearing is used: null drops the LongClick handlers.</summary>
        public void SetOnLongClickListener(IOnLongClickListener listener)
        {
            if (listener == null) LongClick = null;
        }

        /// <summary>The user presses and holds the view.</summary>
        public bool PerformLongClick()
        {
            if (!Enabled || LongClick == null) return false;
            LongClick(this, new LongClickEventArgs(true));
            return true;
        }

        /// <summary>Focus leaves the focused view (its FocusChange says so) and goes to <paramref name="to"/>.</summary>
        static void MoveFocus(Android.App.Activity activity, View to)
        {
            var from = activity.CurrentFocus;
            activity.CurrentFocus = to;
            if (from == to) return;
            from?.FocusChange?.Invoke(from, new FocusChangeEventArgs(false));
            to?.FocusChange?.Invoke(to, new FocusChangeEventArgs(true));
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }
    }

    public partial class ViewGroup
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}
