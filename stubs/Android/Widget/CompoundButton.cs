// Stand-in for Android.Widget.CompoundButton: a button with a checked state that a click toggles.
using System;
using Android.Content;

namespace Android.Widget
{
    public class CompoundButton : Button
    {
        bool isChecked;

        /// <summary>
        /// Toggling is itself a Click handler, so SetOnClickListener(null) also stops clicks from
        /// toggling. Android toggles whatever listeners are set.
        /// </summary>
        public CompoundButton(Context context) : base(context) { Click += (s, e) => Checked = !Checked; }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }
}
