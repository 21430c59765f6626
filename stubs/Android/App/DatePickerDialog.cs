// Stand-in for Android.App.DatePickerDialog: a recorded dialog holding a date; the host sets the date and presses OK, which calls the listener.
using System;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener : Android.Runtime.IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        /// <summary>month is zero-based, as on Android.</summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
        {
            Owner = context;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            SetButton(ButtonPositive, "OK", (s, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton(ButtonNegative, "Cancel", null);
        }

        public DatePicker DatePicker { get; }

        public override string ToString() => "Date picker " + new DateTime(DatePicker.Year, DatePicker.Month + 1, DatePicker.DayOfMonth).ToString("yyyy-MM-dd") + " [OK] [Cancel]";
    }
}

namespace Android.Widget
{
    public class DatePicker : Android.Views.View
    {
        public DatePicker(Context context) : base(context) { }

        public int Year { get; private set; }
        /// <summary>Zero-based.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        /// <summary>Milliseconds since 1970 (0 = no limit).</summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }

        /// <summary>Sets the date the user picks; a day outside MinDate..MaxDate is refused, as the picker would not offer it.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            long ms = (long)(new DateTime(year, month + 1, dayOfMonth) - DateTime.UnixEpoch).TotalMilliseconds;
            long day = 86400000;
            if ((MinDate != 0 && ms + day <= MinDate) || (MaxDate != 0 && ms > MaxDate)) throw new ArgumentOutOfRangeException(nameof(dayOfMonth), "The picker does not offer that day");
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }
}
