/*
 * Shows a time picker dialog that opens at the current hour and minute in 12-hour mode, and passes
 * the chosen time to a callback.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace App4.Screens
{
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "TimePicker";
        /// <summary>
        /// Starts as a no-op delegate so that calling it without a handler does nothing.
        /// </summary>
        private Action<TimeSpan> timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<TimeSpan> onTimeSelected)
        {
            // The handler is set only through this factory. A fragment built another way keeps the
            // no-op delegate.
            return new TimePickerFragment { timeSelectedHandler = onTimeSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            return new TimePickerDialog(Activity, this, currently.Hour, currently.Minute, false);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // hourOfDay is 0 to 23 even in 12-hour mode, so 2:30 PM becomes the TimeSpan 14:30:00.
            timeSelectedHandler(new TimeSpan(hourOfDay, minute, 0));
        }
    }
}
