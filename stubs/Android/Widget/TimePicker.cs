// Stand-in for Android.Widget.TimePicker and Android.App.TimePickerDialog: the host sets the time ("time HH:MM") and clicks OK.
using Android.Content;

namespace Android.Widget
{
    public class TimePicker : Android.Views.View
    {
        public TimePicker(Context context) : base(context) { }

        public int Hour { get; set; }
        public int Minute { get; set; }
    }
}

namespace Android.App
{
    public class TimePickerDialog : AlertDialog
    {
        readonly Android.Widget.TimePicker picker;

        /// <summary>
        /// is24HourView is ignored. On Android it picks a 24-hour or AM/PM picker, but here the
        /// time always reads as 24-hour HH:MM.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
        {
            Owner = context;
            picker = new Android.Widget.TimePicker(context) { Hour = hourOfDay, Minute = minute };
            SetButton(ButtonNegative, "Cancel", null);
            SetButton(ButtonPositive, "OK", (s, e) => listener?.OnTimeSet(picker, picker.Hour, picker.Minute));
        }

        public void UpdateTime(int hourOfDay, int minute)
        {
            picker.Hour = hourOfDay;
            picker.Minute = minute;
        }

        public override string ToString() => $"Time picker {picker.Hour:00}:{picker.Minute:00} [OK] [Cancel]";

        public interface IOnTimeSetListener
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }
    }
}
