/*
 * Shows a date dialog preset to today and passes the picked day to a caller-supplied callback as a
 * DateTime.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace App4.Screens
{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public static readonly string TAG = "DatePicker";
        /// <summary>
        /// Starts as a no-op delegate so OnDateSet can still run when the parameterless constructor
        /// is used.
        /// </summary>
        private Action<DateTime> dateSelectedHandler = delegate { };

        public DatePickerFragment()
        {
        }

        public DatePickerFragment(Action<DateTime> onDateSelected)
        {
            dateSelectedHandler = onDateSelected;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            // Android's picker counts months from zero, so in March Month 3 is passed as 2.
            return new DatePickerDialog(Activity, this,
                                        currently.Year, currently.Month - 1, currently.Day);
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            // Turns the zero-based month back into a DateTime month, so 2 becomes March.
            DateTime selectedDate = new DateTime(year, month + 1, dayOfMonth);
            dateSelectedHandler(selectedDate);
        }
    }
}
