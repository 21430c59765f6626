/*
 * Shows how a vehicle's time splits into moving, idling and stoppage for a chosen period, drawn as
 * a three-slice donut chart. The period picker maps yesterday, this week and this month to the
 * codes 1, 2 and 3 and passes them to getUsages. getUsages fetches objUsage and redraws through
 * CreateDonutChart, which also fills the three duration labels. The origin extra "INFOVIEW" makes
 * the screen load yesterday's data at start. It also makes back and up return a result to the
 * caller instead of starting Vehicle_Info_Init.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using Result = Android.App.Result;
using App4.AVLViewShared.Service;
using App4.Screens;
using App4.Utils;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Text;

namespace App4.Screens
{   
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Usages : AppCompatActivity
    {
        TextView toolbar_subtitle;
        /// <summary>
        /// Read from EXTRA_ORIGIN and compared against "INFOVIEW" in OnCreate, the toolbar handler
        /// and OnBackPressed.
        /// </summary>
        string origin;
        OxyPlot.Xamarin.Android.PlotView p_usages;
        TextView txtMiddleText;
        TextView txtMovingVal, txtMoving, txtIdlingVal, txtIdling, txtStoppageVal, txtStoppage;
        LinearLayout llPopOut1, llYesterday, llWeek, llMonth, llPopOut2;
        TextView txtYesterday, txtthisWeek, txtthisMonth;
        ProgressDialog mProgressDialog;
        /// <summary>
        /// Set by getUsages; entries 0, 1 and 2 feed the moving, idling and stoppage slices and
        /// labels in that order.
        /// </summary>
        public List<KeyValuePair> objUsage;
        /// <summary>
        /// pnlDayList and pnlDayText are toggled as a pair, so exactly one is visible after any
        /// handler here runs.
        /// </summary>
        LinearLayout pnlDayList;
        LinearLayout pnlDayText;
        TextView txtDayText;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.Layout_Usages);
                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetTitleTextColor((int)Android.Graphics.Color.Black);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_black_24dp);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                InitControls();

                toolbar.NavigationClick += Toolbar_NavigationClick;
                toolbar_subtitle.Text = App4.AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle.vehicleName;

                Intent intent = this.Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                // Only the INFOVIEW path loads data at start; other origins hide the middle text
                // and show nothing until a period is picked.
                if(origin == "INFOVIEW")
                {
                    p_usages.Model = CreateDefautChart();
                    // Period code 1 selects yesterday; getUsages also maps 2 to this week and 3 to
                    // this month.
                    getUsages(1);
                    txtYesterday.Text = Resources.GetString(Resource.String.YESTERDAY);
                }
                else
                {
                    txtMiddleText.Visibility = ViewStates.Gone;
                }            
               
            }
            catch(Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Placeholder donut with one grey slice of value 100, so the ring is full but shows no
        /// breakdown.
        /// </summary>
        PlotModel CreateDefautChart()
        {
            var model = new PlotModel();
            // InnerDiameter 0.6 of a Diameter of 1 leaves a hollow centre, and AngleSpan 360
            // closes the ring.
            var pieSeries = new PieSeries
            {
                Diameter = 1,
                InnerDiameter = 0.6,
                StrokeThickness = 1.0,
                AngleSpan = 360,
                StartAngle = -90,
                InsideLabelFormat = null,
                OutsideLabelFormat = null,
                ExplodedDistance = 0.02,
                Stroke = OxyColors.Transparent
            };


            pieSeries.Slices.Add(new PieSlice("Disconnected", 100) { IsExploded = true, Fill = OxyColor.Parse("#a4a4a4") });
            model.Series.Add(pieSeries);
            return model;
        }
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // An INFOVIEW caller gets Result.Ok with the incoming intent sent back unchanged;
            // other callers are replaced by Vehicle_Info_Init.
            if(origin=="INFOVIEW")
            {
                Intent i = this.Intent;
                SetResult(Result.Ok, i);
                Finish();
            }
            else
            {
                Intent nextScreen = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                StartActivity(nextScreen);
            }                
        }
        /// <summary>
        /// Looks up the views and wires the click handlers. Unlike OnCreate's body it has no local
        /// catch, so a failure here is handled by OnCreate's try/catch.
        /// </summary>
        void InitControls()
        {
            toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
            p_usages = FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.v_usages);
            txtMiddleText = FindViewById<TextView>(Resource.Id.txtMiddleText);
            txtMovingVal = FindViewById<TextView>(Resource.Id.txtMovingVal);
            txtMoving = FindViewById<TextView>(Resource.Id.txtMoving);
            txtIdlingVal = FindViewById<TextView>(Resource.Id.txtIdlingVal);
            txtIdling = FindViewById<TextView>(Resource.Id.txtIdling);
            txtStoppageVal = FindViewById<TextView>(Resource.Id.txtStoppageVal);
            txtStoppage = FindViewById<TextView>(Resource.Id.txtStoppage);
            llPopOut1 = FindViewById<LinearLayout>(Resource.Id.llPopOut1);
            llYesterday = FindViewById<LinearLayout>(Resource.Id.llYesterday);
            llWeek = FindViewById<LinearLayout>(Resource.Id.llWeek);
            llMonth = FindViewById<LinearLayout>(Resource.Id.llMonth);
            llPopOut2 = FindViewById<LinearLayout>(Resource.Id.llPopOut2);
            txtYesterday = FindViewById<TextView>(Resource.Id.txtYesterday);
            txtthisWeek = FindViewById<TextView>(Resource.Id.txtthisWeek);
            txtthisMonth = FindViewById<TextView>(Resource.Id.txtthisMonth);
            pnlDayList = FindViewById<LinearLayout>(Resource.Id.pnlDayList);
            pnlDayText = FindViewById<LinearLayout>(Resource.Id.pnlDayText);
            txtDayText = FindViewById<TextView>(Resource.Id.txtDayText);

            llPopOut2.Click += llPopOut2_Click;
            llPopOut1.Click += llPopOut1_Click;
            llYesterday.Click += llYesterday_Click;
            llMonth.Click += llMonth_Click;
            llWeek.Click += llWeek_Click;
            // Starts with the period list collapsed and the current period text showing.
            pnlDayList.Visibility = ViewStates.Gone;
            pnlDayText.Visibility = ViewStates.Visible;
        }
        void llMonth_Click(object sender, EventArgs e)
        {
            try
            {
                getUsages(3);             
            }
            catch(Exception ex)
            {
            }
        }
        /// <summary>
        /// async void, so the handlers that call it cannot catch errors raised after the await; its
        /// own catch dismisses the dialog instead.
        /// </summary>
        async void getUsages(int period)
        {
            try
            {
                // Collapses the period list so a selection also closes the picker.
                pnlDayList.Visibility = ViewStates.Gone;
                pnlDayText.Visibility = ViewStates.Visible;
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.AlertDialog_Pleasewaitassecond));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                objUsage = await VehicleAPI.getVehicleUsage(period);
                // On a null result the dialog is dismissed and the error alert shows only when no
                // network is reported. The method still goes on to redraw, which leaves the
                // placeholder chart.
                if(objUsage == null)
                {
                    mProgressDialog.Dismiss();
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.AlertDialog_Error), Resources.GetString(Resource.String.AlertDialog_Unabletoconnecttoserver), Resources.GetString(Resource.String.AlertDialog_OK), this);
                    }
                }
                p_usages.Model = CreateDonutChart();
                // Second Dismiss on the null path is applied to an already dismissed dialog; on
                // success it is the only one.
                mProgressDialog.Dismiss();
                // A period other than 1, 2 or 3 leaves both period labels unchanged.
                switch (period)
                {
                    case 1:
                        txtDayText.Text = Resources.GetString(Resource.String.YESTERDAY);
                        txtMiddleText.Text= Resources.GetString(Resource.String.YESTERDAY);
                        break;
                    case 2:
                        txtDayText.Text = Resources.GetString(Resource.String.This_Week);
                        txtMiddleText.Text = Resources.GetString(Resource.String.This_Week);
                        break;
                    case 3:
                        txtDayText.Text = Resources.GetString(Resource.String.This_Month);
                        txtMiddleText.Text = Resources.GetString(Resource.String.This_Month);
                        break;
                }
               
            }
            catch(Exception ex)
            {
                mProgressDialog.Dismiss();
            }
        }
        /// <summary>
        /// Resets the three duration labels before deciding, so a fallback to the placeholder never
        /// leaves figures from an earlier period.
        /// </summary>
        PlotModel CreateDonutChart()
        {
            txtMovingVal.Text = "0h0m";
            txtIdlingVal.Text = "0h0m";
            txtStoppageVal.Text = "0h0m";
            if (objUsage == null || objUsage.Count == 0)
            {
                return CreateDefautChart();
            }
            var model = new PlotModel();
            var pieSeries = new PieSeries
            {
                Diameter = 1,
                InnerDiameter = 0.6,
                StrokeThickness = 1.0,
                AngleSpan = 360,
                StartAngle = -90,
                InsideLabelFormat = null,
                OutsideLabelFormat = null,
                ExplodedDistance = 0.02,
                Stroke = OxyColors.Transparent
            };

            // Once the list is non-empty, indices 0 to 2 are read, so it must hold at least three
            // entries.
            pieSeries.Slices.Add(new PieSlice(objUsage[0].keyName, objUsage[0].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#65c297") });
            pieSeries.Slices.Add(new PieSlice(objUsage[1].keyName, objUsage[1].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#5ccae6") });
            pieSeries.Slices.Add(new PieSlice(objUsage[2].keyName, objUsage[2].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#ee534f") });
            model.Series.Add(pieSeries);
            // Each slice value is shown as text through getParseTime, in the same order as the
            // slices.
            txtMovingVal.Text = getParseTime(objUsage[0].keyValue.ToString());
            txtIdlingVal.Text = getParseTime(objUsage[1].keyValue.ToString());
            txtStoppageVal.Text = getParseTime(objUsage[2].keyValue.ToString());

            return model;
        }
        /// <summary>
        /// Turns the text of a number into hours and minutes by splitting at the dot. "2.45" gives
        /// "2h 45m", "2.5" gives "2h 50m" by appending a zero, and "3" gives "3h 00m".
        /// </summary>
        string getParseTime(string _num)
        {

            // IndexOf must be greater than 0, so text starting with a dot goes to the whole-hours
            // branch.
            if (_num.IndexOf(".") > 0)
            {
                string[] hour = _num.Split('.');
                // A single digit after the dot gets a trailing zero, so ".5" reads as 50 minutes
                // rather than 5.
                if (hour[1].Length > 1)
                {
                    return hour[0] + "h " + hour[1] + "m";
                }
                else
                {
                    return hour[0] + "h " + hour[1] + "0m";
                }
            }
            else
            {
                return _num + "h 00m";
            }
        }
        void llWeek_Click(object sender, EventArgs e)
        {
            try
            {
                getUsages(2);
            }
            catch(Exception ex)
            {
            }
        }
        void llYesterday_Click(object sender, EventArgs e)
        {
            try
            {
                getUsages(1);
            }
            catch(Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the period list in place of the period text.
        /// </summary>
        void llPopOut1_Click(object sender, EventArgs e)
        {
            pnlDayList.Visibility = ViewStates.Visible;
            pnlDayText.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Closes the period list and shows the period text again.
        /// </summary>
        void llPopOut2_Click(object sender, EventArgs e)
        {
            pnlDayList.Visibility = ViewStates.Gone;
            pnlDayText.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Sets the result or starts Vehicle_Info_Init before calling the base handler, which then
        /// runs its default back handling.
        /// </summary>
        public override void OnBackPressed()
        {
            if (origin == "INFOVIEW")
            {
                Intent i = this.Intent;
                SetResult(Result.Ok, i);
                Finish();
            }
            else
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                StartActivity(intent);
            }
            base.OnBackPressed();
        }
    }
}
