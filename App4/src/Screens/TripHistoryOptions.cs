/*
 * Lets the user choose a time range for trip history, either from preset rows (last one, two or
 * four hours, today, yesterday) or from a custom date with start and end times. The range is
 * turned into day/month/year time strings and passed to VehicleAPI.getVehicleTripHistory. A
 * non-empty result opens TripHistoryList with those strings; an empty result shows a retry alert.
 * OnCreate runs InitControls, which writes the preset labels, before any handler is attached, and
 * the preset handler later reads its range back out of those label texts. The chosen option and
 * range are also stored in static fields on SharedUtilityFunctions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Service;
using App4.Utils;

namespace App4.Screens
{
    /// <summary>
    /// Locked to portrait, with an empty label and a theme without an action bar.
    /// </summary>
    [Activity(
        Label = "",
        Theme = "@style/AppTheme.NoActionBar",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TripHistoryOptions : Android.Support.V7.App.AppCompatActivity
    {
        private LinearLayout ll_one_hr, ll_two_hr, ll_four_hr, ll_today, ll_yesterday, ll_close, ll_date, ll_start_time, ll_end_time, ll_custom, ll_cutom_history_time_panel;
        private ImageView imgView_custom, img_one_hr, img_two_hr, img_four_hr, img_today, img_yesterday;

        /// <summary>
        /// The *_time labels are filled once in InitControls as "from-to" text, and
        /// Lnlay_btn_history_hour_Click splits them at '-' to get its range, so these labels are
        /// data as well as display.
        /// </summary>
        private TextView txt_one_hr_time, txt_two_hr_time, txt_four_hr_time, txt_today_dt, txt_today_mnth, txt_today_time, txt_ystrday_dt, txt_ystrday_mnth, txt_ystrday_time;
        private TextView txt_done, txt_clear;

        private EditText edt_history_date, edt_history_time_from, edt_history_time_to;

        /// <summary>
        /// Custom range as times of day. They are set by Init_CustomValues or the time pickers and
        /// read only by Txt_Done_Click, and they stay zero until one of those runs.
        /// </summary>
        private TimeSpan historyTimeFrom;
        private TimeSpan historyTimeTo;
        /// <summary>
        /// Date that both GetDBDateTime overloads put in front of the time. Each path overwrites it
        /// before building its strings.
        /// </summary>
        private DateTime dtHistory;
        private List<TrackListMob> tracklist;
        /// <summary>
        /// fromtme and totme hold time text cut from a preset label. origin comes from the starting
        /// intent and chooses the Close target.
        /// </summary>
        private string fromtme = "00:00:00", totme = "23:59:50", origin;
        private ProgressDialog mProgressDialog;

        /// <summary>
        /// InitControls must run before the handlers are attached, because every view field is null
        /// until it does. The five preset rows share one handler, which tells them apart by view
        /// Id. Any exception during setup is caught and ignored.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Create your application here
                SetContentView(Resource.Layout.trip_history_options);

                //Initialization of widget controls
                InitControls();

                Intent intent = Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");

                ll_close.Click += Ll_Close_Click;
                ll_one_hr.Click += Lnlay_btn_history_hour_Click;
                ll_two_hr.Click += Lnlay_btn_history_hour_Click;
                ll_four_hr.Click += Lnlay_btn_history_hour_Click;
                ll_today.Click += Lnlay_btn_history_hour_Click;
                ll_yesterday.Click += Lnlay_btn_history_hour_Click;
                // The date and time rows and their edit texts open the same pickers, so tapping
                // either one works.
                ll_date.Click += Ll_Date_Click;
                ll_start_time.Click += Ll_Start_Time_Click;
                ll_end_time.Click += Ll_End_Time_Click;
                edt_history_date.Click += Ll_Date_Click;
                edt_history_time_from.Click += Ll_Start_Time_Click;
                edt_history_time_to.Click += Ll_End_Time_Click;
                ll_custom.Click += Ll_Custom_Click;
                txt_done.Click += Txt_Done_Click;
                txt_clear.Click += Txt_Clear_Click;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clear only hides the custom panel. dtHistory and the custom TimeSpans keep their last
        /// values for the next Done.
        /// </summary>
        private void Txt_Clear_Click(object sender, EventArgs e)
        {
            ll_cutom_history_time_panel.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Custom path: builds both ends from dtHistory plus historyTimeFrom and historyTimeTo
        /// using the TimeSpan overload. Unlike the preset handler, it never moves the start to the
        /// previous day.
        /// </summary>
        private async void Txt_Done_Click(object sender, EventArgs e)
        {
            try
            {
                tracklist = new List<TrackListMob>();

                // For day 5 of month 3 and a start of 09:07:00, frm becomes "5/3/yyyy 9:7:0",
                // because that overload pads neither date nor time.
                var frm = GetDBDateTime(historyTimeFrom);
                var to = GetDBDateTime(historyTimeTo);

                // "C" marks the custom option in shared state, next to the raw range and the text
                // shown in the time fields.
                SharedUtilityFunctions.Hist_opt = "C";
                SharedUtilityFunctions.Hist_dt = dtHistory;
                SharedUtilityFunctions.Hist_frm = historyTimeFrom;
                SharedUtilityFunctions.Hist_to = historyTimeTo;
                SharedUtilityFunctions.frmtme_disp = edt_history_time_from.Text;
                SharedUtilityFunctions.totme_disp = edt_history_time_to.Text;

                // The spinner is not cancellable, so the screen cannot be used while the fetch
                // runs.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage((Resources.GetString(Resource.String.fetching_data)).ToString());
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                tracklist = await VehicleAPI.getVehicleTripHistory(frm, to);
                // After the fetch returns, the dialog stays up for a further five seconds before
                // it is dismissed.
                await Task.Delay(5000);
                mProgressDialog.Dismiss();
                // Null and empty results are treated the same: a retry alert, and the user stays
                // here. The fetched list is not passed on; only the date, as a round-trip "o"
                // string, and the two range strings go into the extras.
                if (tracklist != null && tracklist.Count > 0)
                {
                    Intent intent = new Intent(this, typeof(TripHistoryList));
                    intent.PutExtra("EXTRA_DATE", dtHistory.ToString("o", CultureInfo.InvariantCulture));
                    intent.PutExtra("EXTRA_FROM", frm);
                    intent.PutExtra("EXTRA_TO", to);
                    // Finish comes before StartActivity, so this screen is not left behind the
                    // list screen.
                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.touch_to_retry), Resources.GetString(Resource.String.retry), this);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Ll_Custom_Click(object sender, EventArgs e)
        {
            Init_CustomValues();
        }

        /// <summary>
        /// Fills the custom panel with a default range: today, from one hour ago until now. It then
        /// shows the panel.
        /// </summary>
        private void Init_CustomValues()
        {

            try
            {
                DateTime date = DateTime.Now;
                // The month name follows the current culture while day and year use invariant
                // digits. For day 5 of month 3 in an English culture this gives "March 5, yyyy".
                edt_history_date.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month).ToString() + ' ' + date.Day.ToString(CultureInfo.InvariantCulture) + ", " + date.Year.ToString(CultureInfo.InvariantCulture);
                edt_history_time_to.Text = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                // Just after midnight, for example at 00:30, this start time is 11:30 PM.
                // historyTimeFrom (23:30) is then later than historyTimeTo (00:30), and both are
                // on today's date.
                edt_history_time_from.Text = DateTime.Now.AddHours(-1).ToString("hh:mm tt", CultureInfo.InvariantCulture);
                dtHistory = DateTime.Now;
                historyTimeFrom = DateTime.Now.AddHours(-1).TimeOfDay;
                historyTimeTo = DateTime.Now.TimeOfDay;
                ll_cutom_history_time_panel.Visibility = ViewStates.Visible;
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// The end-time picker callback stores the chosen TimeSpan and shows it by adding it to
        /// today's midnight. For example, 14:05 is shown as "02:05 PM".
        /// </summary>
        private void Ll_End_Time_Click(object sender, EventArgs e)
        {
            try
            {
                TimePickerFragment.NewInstance(delegate (TimeSpan time)
                {
                    historyTimeTo = time;
                    var x = DateTime.Today.Add(time);
                    edt_history_time_to.Text = x.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                })
                             .Show(FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same as the end-time picker, but for historyTimeFrom and the from field.
        /// </summary>
        private void Ll_Start_Time_Click(object sender, EventArgs e)
        {
            try
            {
                TimePickerFragment.NewInstance(delegate (TimeSpan time)
                {
                    historyTimeFrom = time;
                    var x = DateTime.Today.Add(time);
                    edt_history_time_from.Text = x.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                })
                             .Show(FragmentManager, TimePickerFragment.TAG);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The chosen date replaces dtHistory and is shown in the same month-name format as
        /// Init_CustomValues. Only the custom path reads it later, because the preset handler
        /// resets dtHistory.
        /// </summary>
        private void Ll_Date_Click(object sender, EventArgs e)
        {
            try
            {
                DatePickerFragmentHistory frag = new DatePickerFragmentHistory(delegate (DateTime date)
                {
                    dtHistory = date;
                    edt_history_date.Text = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dtHistory.Month).ToString() + ' '
                                          + dtHistory.Day.ToString(CultureInfo.InvariantCulture) + ", " + dtHistory.Year.ToString(CultureInfo.InvariantCulture);
                });

                frag.Show(FragmentManager, DatePickerFragmentHistory.TAG);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Formats dtHistory and a TimeSpan as d/M/yyyy H:m:s with no zero padding. Any exception
        /// returns an empty string.
        /// </summary>
        private string GetDBDateTime(TimeSpan tm)
        {
            try
            {
                var date = dtHistory.Date.Day.ToString() + "/" + dtHistory.Date.Month.ToString() + "/" + dtHistory.Date.Year.ToString();
                date = date + " " + tm.Hours + ":" + tm.Minutes + ":" + tm.Seconds;

                return date;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Takes the date as a parameter and the time as text. The text is parsed with the
        /// invariant culture and written as HH:mm:ss, so only the time is padded. For example,
        /// "02:05 PM" on day 5 of month 3 gives "5/3/yyyy 14:05:00". Text that cannot be parsed
        /// returns "".
        /// </summary>
        private string GetDBDateTime(DateTime dt_History, string tm)
        {
            try
            {
                var d = dt_History.Date.Day.ToString() + "/" + dt_History.Date.Month.ToString() + "/" + dt_History.Date.Year.ToString();
                var date = DateTime.Parse(tm, CultureInfo.InvariantCulture);

                return d + " " + date.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Preset path: resets dtHistory to now, then cuts the from and to text out of the tapped
        /// row's label. The labels were written when the screen was created, so the range reflects
        /// when the screen opened, not when the row was tapped.
        /// </summary>
        private async void Lnlay_btn_history_hour_Click(object sender, EventArgs e)
        {
            try
            {
                tracklist = new List<TrackListMob>();

                dtHistory = DateTime.Now;

                var btn_t_hhist = (LinearLayout)sender;

                if (btn_t_hhist.Id == ll_one_hr.Id)
                {
                    SharedUtilityFunctions.Hist_opt = "1";
                    // For a label "01:05 PM-02:05 PM", fromtme is "01:05 PM" and totme is "02:05
                    // PM". A label with no '-' makes IndexOf return -1, Substring throws, and the
                    // catch ends the tap with nothing done.
                    fromtme = txt_one_hr_time.Text.Substring(0, txt_one_hr_time.Text.IndexOf('-'));
                    totme = txt_one_hr_time.Text.Substring(txt_one_hr_time.Text.IndexOf('-') + 1);
                }
                else if (btn_t_hhist.Id == ll_two_hr.Id)
                {
                    SharedUtilityFunctions.Hist_opt = "2";
                    fromtme = txt_two_hr_time.Text.Substring(0, txt_two_hr_time.Text.IndexOf('-'));
                    totme = txt_two_hr_time.Text.Substring(txt_two_hr_time.Text.IndexOf('-') + 1);
                }
                else if (btn_t_hhist.Id == ll_four_hr.Id)
                {
                    SharedUtilityFunctions.Hist_opt = "4";
                    fromtme = txt_four_hr_time.Text.Substring(0, txt_four_hr_time.Text.IndexOf('-'));
                    totme = txt_four_hr_time.Text.Substring(txt_four_hr_time.Text.IndexOf('-') + 1);
                }

                if (btn_t_hhist.Id == ll_today.Id)
                {
                    SharedUtilityFunctions.Hist_opt = "T";
                    fromtme = txt_today_time.Text.Substring(0, txt_today_time.Text.IndexOf('-'));
                    totme = txt_today_time.Text.Substring(txt_today_time.Text.IndexOf('-') + 1);
                }

                if (btn_t_hhist.Id == ll_yesterday.Id)
                {
                    SharedUtilityFunctions.Hist_opt = "Y";
                    fromtme = txt_ystrday_time.Text.Substring(0, txt_ystrday_time.Text.IndexOf('-'));
                    totme = txt_ystrday_time.Text.Substring(txt_ystrday_time.Text.IndexOf('-') + 1);
                    // Yesterday is the only option that shifts the date; every other preset keeps
                    // the DateTime.Now set above, so its from/to strings carry today's date (an
                    // hour preset's start that crosses midnight takes the day before, below).
                    dtHistory = DateTime.Now.AddDays(-1);
                }

                // Hist_dt is stored before any midnight shift, so it is the date of the end of the
                // range.
                SharedUtilityFunctions.Hist_dt = dtHistory;

                // An hour preset that crosses midnight starts on the day before.
                var frm = GetDBDateTime(DateTime.Parse(fromtme, CultureInfo.InvariantCulture) > DateTime.Parse(totme, CultureInfo.InvariantCulture) ? dtHistory.AddDays(-1) : dtHistory, fromtme);
                // The end always uses dtHistory. For example, with "11:30 PM-12:30 AM", both times
                // parse onto the same day, 23:30 is greater than 00:30, and so only the start uses
                // the previous day.
                var to = GetDBDateTime(dtHistory, totme);

                // Same non-cancellable spinner and extra five-second hold as the custom path.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage((Resources.GetString(Resource.String.fetching_data)).ToString());
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                tracklist = await VehicleAPI.getVehicleTripHistory(frm, to);
                await Task.Delay(5000);
                mProgressDialog.Dismiss();

                // Success passes the same extras as the custom path, under the same keys, then
                // finishes this screen before opening the list.
                if (tracklist != null && tracklist.Count > 0)
                {
                    Intent intent = new Intent(this, typeof(TripHistoryList));
                    intent.PutExtra("EXTRA_FROM", frm);
                    intent.PutExtra("EXTRA_TO", to);
                    intent.PutExtra("EXTRA_DATE", dtHistory.ToString("o", CultureInfo.InvariantCulture));

                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    // The failure text depends on Hist_opt. "2" and "4" are put into the @[hour]
                    // placeholder as they are. Today and yesterday put their month and day labels
                    // into @[date], for example "Mar 05".
                    if (SharedUtilityFunctions.Hist_opt == "1")
                    {
                        GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.one_hr_hstry), Resources.GetString(Resource.String.retry), this);
                    }
                    else if (SharedUtilityFunctions.Hist_opt == "2" || SharedUtilityFunctions.Hist_opt == "4")
                    {
                        GeneralUtil.ShowAlertDialogOnError("", (Resources.GetString(Resource.String.x_hr_hstry)).Replace("@[hour]", SharedUtilityFunctions.Hist_opt), Resources.GetString(Resource.String.retry), this);
                    }
                    else if (SharedUtilityFunctions.Hist_opt == "T")
                    {
                        GeneralUtil.ShowAlertDialogOnError("", (Resources.GetString(Resource.String.date_based_hstry)).Replace("@[date]", txt_today_mnth.Text + ' ' + txt_today_dt.Text), Resources.GetString(Resource.String.retry), this);
                    }
                    else if (SharedUtilityFunctions.Hist_opt == "Y")
                    {
                        GeneralUtil.ShowAlertDialogOnError("", (Resources.GetString(Resource.String.date_based_hstry)).Replace("@[date]", txt_ystrday_mnth.Text + ' ' + txt_ystrday_dt.Text), Resources.GetString(Resource.String.retry), this);
                    }
                    else if (SharedUtilityFunctions.Hist_opt == "C")
                    {
                        GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.custom_hstry), Resources.GetString(Resource.String.retry), this);
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Close goes back to a screen chosen by origin. "HISTORY" sets Hist_opt_close and opens
        /// TripHistoryList with no extras. "INFOVIEW" opens MapInfoLive. Any other value, null
        /// included, opens VehicleList_new.
        /// </summary>
        private void Ll_Close_Click(object sender, EventArgs e)
        {
            try
            {

                if (origin == "HISTORY")
                {
                    SharedUtilityFunctions.Hist_opt_close = true;
                    Intent intent = new Intent(this, typeof(TripHistoryList));
                    Finish();
                    StartActivity(intent);
                }
                else if (origin == "INFOVIEW")
                {
                    Intent intent = new Intent(this, typeof(MapInfoLive));
                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(VehicleList_new));
                    Finish();
                    StartActivity(intent);
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Looks up every view and writes the preset labels from the current time. These labels are
        /// later parsed by Lnlay_btn_history_hour_Click.
        /// </summary>
        private void InitControls()
        {
            try
            {
                ll_one_hr = FindViewById<LinearLayout>(Resource.Id.ll_one_hr);
                ll_two_hr = FindViewById<LinearLayout>(Resource.Id.ll_two_hr);
                ll_four_hr = FindViewById<LinearLayout>(Resource.Id.ll_four_hr);
                ll_today = FindViewById<LinearLayout>(Resource.Id.ll_today);
                ll_yesterday = FindViewById<LinearLayout>(Resource.Id.ll_yesterday);
                ll_close = FindViewById<LinearLayout>(Resource.Id.ll_close);
                ll_date = FindViewById<LinearLayout>(Resource.Id.ll_date);
                ll_start_time = FindViewById<LinearLayout>(Resource.Id.ll_start_time);
                ll_end_time = FindViewById<LinearLayout>(Resource.Id.ll_end_time);
                ll_custom = FindViewById<LinearLayout>(Resource.Id.ll_custom);
                ll_cutom_history_time_panel = FindViewById<LinearLayout>(Resource.Id.ll_cutom_history_time_panel);
                imgView_custom = FindViewById<ImageView>(Resource.Id.imgView_custom);

                img_one_hr = FindViewById<ImageView>(Resource.Id.img_one_hr);
                img_two_hr = FindViewById<ImageView>(Resource.Id.img_two_hr);
                img_four_hr = FindViewById<ImageView>(Resource.Id.img_four_hr);
                img_today = FindViewById<ImageView>(Resource.Id.img_today);
                img_yesterday = FindViewById<ImageView>(Resource.Id.img_yesterday);

                txt_one_hr_time = FindViewById<TextView>(Resource.Id.txt_one_hr_time);
                txt_two_hr_time = FindViewById<TextView>(Resource.Id.txt_two_hr_time);
                txt_four_hr_time = FindViewById<TextView>(Resource.Id.txt_four_hr_time);
                txt_today_dt = FindViewById<TextView>(Resource.Id.txt_today_dt);
                txt_today_mnth = FindViewById<TextView>(Resource.Id.txt_today_mnth);
                txt_today_time = FindViewById<TextView>(Resource.Id.txt_today_time);
                txt_ystrday_dt = FindViewById<TextView>(Resource.Id.txt_ystrday_dt);
                txt_ystrday_mnth = FindViewById<TextView>(Resource.Id.txt_ystrday_mnth);
                txt_ystrday_time = FindViewById<TextView>(Resource.Id.txt_ystrday_time);

                txt_done = FindViewById<TextView>(Resource.Id.txt_done);
                txt_clear = FindViewById<TextView>(Resource.Id.txt_clear);

                edt_history_date = FindViewById<EditText>(Resource.Id.edt_history_date);
                edt_history_time_from = FindViewById<EditText>(Resource.Id.edt_history_time_from);
                edt_history_time_to = FindViewById<EditText>(Resource.Id.edt_history_time_to);

                // At 14:05 the three hour labels read "01:05 PM-02:05 PM", "12:05 PM-02:05 PM" and
                // "10:05 AM-02:05 PM". The hh:mm tt format has to stay parseable by DateTime.Parse
                // with the invariant culture.
                txt_one_hr_time.Text = DateTime.Now.AddHours(-1).ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper() + "-" + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper();
                txt_two_hr_time.Text = DateTime.Now.AddHours(-2).ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper() + "-" + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper();
                txt_four_hr_time.Text = DateTime.Now.AddHours(-4).ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper() + "-" + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper();
                // Today starts at midnight and ends now. Yesterday is a fixed whole-day label, and
                // the handler puts it on the previous date.
                txt_today_time.Text = "12:00 AM-" + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture).ToUpper();
                txt_ystrday_time.Text = "12:00 AM-11:59 PM";

                // Day numbers are padded to two digits and months are invariant three-letter
                // abbreviations. These labels are also used in the no-data message.
                txt_today_dt.Text = DateTime.Now.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
                txt_today_mnth.Text = DateTime.Now.ToString("MMM", CultureInfo.InvariantCulture);
                txt_ystrday_dt.Text = DateTime.Now.AddDays(-1).Day.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
                txt_ystrday_mnth.Text = DateTime.Now.AddDays(-1).ToString("MMM", CultureInfo.InvariantCulture);

                dtHistory = DateTime.Now;

                // The custom panel stays hidden until Ll_Custom_Click shows it.
                ll_cutom_history_time_panel.Visibility = ViewStates.Gone;
                ll_close.Visibility = ViewStates.Visible;

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Back always opens VehicleList_new, whatever origin is, unlike the Close button.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Intent intent = new Intent(this, typeof(VehicleList_new));
            Finish();
            StartActivity(intent);
        }
    }
}
