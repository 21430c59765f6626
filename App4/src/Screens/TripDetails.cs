/*
 * Shows a vehicle's trip statistics and switches a column chart between distance per day and fuel
 * per day. OnCreate builds the toolbar and looks up the views through InitControls. It then shows
 * the distance and trip figures passed in the intent, draws a placeholder chart, and starts
 * getTrips. When the data arrives, getTrips stores it in objTrips, draws the distance chart and
 * only then wires the two toggle panels. Those panels rebuild the chart from the same objTrips,
 * using list 0 for distance and list 1 for fuel.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using App4.AVLViewShared.Service;
using App4.Utils;
using Android.Views;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TripDetails : AppCompatActivity
    {
        /// <summary>
        /// Set from the EXTRA_ORIGIN intent extra; when it is empty the intent's distance, trips
        /// and fuel extras are not read.
        /// </summary>
        string origin = "";
        TextView toolbar_subtitle;
        /// <summary>
        /// Raw strings from intent extras; trips falls back to "0" when its extra is absent.
        /// </summary>
        string distance, trips, fuel;
        /// <summary>
        /// Replaced by a new dialog on each load or chart switch, so it always refers to the most
        /// recent one shown.
        /// </summary>
        ProgressDialog mProgressDialog;

        /// <summary>
        /// Filled by getTrips; CreateDistanceChart reads entry 0 and CreateFuelChart reads entry 1,
        /// each a list of day label/value pairs.
        /// </summary>
        public List<List<App4.AVLViewShared.Model.KeyValuePair>> objTrips;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.Layout_TripDetails);
                
                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetTitleTextColor((int)Android.Graphics.Color.Black);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_black_24dp);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                // Must run before any view field is used; the next lines dereference
                // toolbar_subtitle and the chart view.
                InitControls();
                toolbar.NavigationClick += Toolbar_NavigationClick;
                toolbar_subtitle.Text = App4.AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle.vehicleName;

                Intent intent = this.Intent;
                // A missing extra gives null, which string.IsNullOrEmpty treats the same as an
                // empty string.
                origin = intent.GetStringExtra("EXTRA_ORIGIN");

                if (!string.IsNullOrEmpty(origin))
                {
                    distance = intent.GetStringExtra("EXTRA_DISTANCE");
                    trips = intent.GetStringExtra("EXTRA_TRIPS");
                    fuel = intent.GetStringExtra("EXTRA_FUEL_CONSUMED");

                    // Only trips gets a default; a missing distance leaves the text built from a
                    // null argument, which string.Format writes as an empty string.
                    if (trips == null)
                    {
                        trips = "0";
                    }

                    txt_distance_covered.Text = string.Format("{0:N1}", distance);
                    txt_trips.Text = trips;
                    toolbar_subtitle.Text = App4.AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                    // Placeholder shown while getTrips waits, so the chart area is not blank
                    // during the request.
                    p_trip.Model = CreateDefautChart();

                    // Both branches load the trip data; the origin extra only decides whether the
                    // summary figures are filled first.
                    getTrips();
                }
                else
                {
                    getTrips();
                }

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Builds a placeholder chart of seven zero-height grey columns with blank category labels,
        /// giving the same layout as a week of data.
        /// </summary>
        PlotModel CreateDefautChart()
        {
            Color.ParseColor(Resources.GetString(Resource.Color.colorAccent));

            var model = new PlotModel
            {
                
                Subtitle = Resources.GetString(Resource.String.Distance_travelled_Day),
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            //  Add axis
            var categoryAxis = new CategoryAxis { Position = AxisPosition.Bottom };
            // MinimumPadding 0 keeps the value axis from extending below the lowest value.
            var valueAxis = new LinearAxis { Position = AxisPosition.Left, MinimumPadding = 0 };
            model.Axes.Add(categoryAxis);
            model.Axes.Add(valueAxis);

            var series1 = new ColumnSeries();
            series1.FillColor = OxyColors.LightGray;
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });
            series1.Items.Add(new ColumnItem { Value = 0 });

            // One blank label per column keeps the category axis aligned with the seven items
            // above.
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
            categoryAxis.Labels.Add(" ");
           
            model.Series.Add(series1);

            return model;
        }
        /// <summary>
        /// async void, so callers cannot await it; errors are handled inside by dismissing the
        /// dialog and logging the message.
        /// </summary>
        async void getTrips()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.AlertDialog_Pleasewaitassecond));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                // Not cancelable, so the user cannot dismiss the spinner while the request is
                // outstanding.
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                objTrips = await VehicleAPI.getVehicleTrips();

                // A null result is the failure case: the dialog is closed, and the server error
                // alert appears only when the device reports a network connection.
                if(objTrips == null)
                {
                    mProgressDialog.Dismiss();
                    if (GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.AlertDialog_Error), Resources.GetString(Resource.String.AlertDialog_Unabletoconnecttoserver), Resources.GetString(Resource.String.AlertDialog_OK), this);
                        return;
                    }
                   
                   
                }
                else
                {
                    p_trip.Model = CreateDistanceChart();
                    mProgressDialog.Dismiss();
                    // Handlers are attached only after data arrives, so a toggle tap cannot reach
                    // the chart builders while objTrips is still null.
                    llDistance_txt.Click += llDistance_txt_Click;
                    llFuel_txt.Click += llFuel_txt_Click;
                }
                
            }
            catch (Exception ex)
            {
                mProgressDialog.Dismiss();
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Marks fuel as the selected tab by turning its label white and dimming the distance
        /// label, then redraws the chart from objTrips[1].
        /// </summary>
        void llFuel_txt_Click(object sender, EventArgs e)
        {
            txtFuel_txt.SetTextColor(Android.Graphics.Color.White);
            txtDistance_txt.SetTextColor(Color.ParseColor("#ffdd9c"));

            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.AlertDialog_Pleasewaitassecond));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            // The chart is built synchronously on the UI thread, so the dialog is shown and
            // dismissed within this one handler.
            mProgressDialog.Show();
            p_trip.Model = CreateFuelChart();
            mProgressDialog.Dismiss();
        }
        /// <summary>
        /// Builds the fuel column chart from objTrips[1] and colours the highest bar or bars with
        /// the accent colour.
        /// </summary>
        PlotModel CreateFuelChart()
        {
            // The placeholder is chosen when objTrips[0] is empty; the bars themselves come from
            // objTrips[1].
            if (objTrips[0].Count == 0)
            {
                return CreateDefautChart();
            }
            Color.ParseColor(Resources.GetString(Resource.Color.colorAccent));

            var model = new PlotModel
            {
                Subtitle = Resources.GetString(Resource.String.Fuel_Consumed_Dayes),
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            //  Add axis
            var categoryAxis = new CategoryAxis { Position = AxisPosition.Bottom };
            var valueAxis = new LinearAxis { Position = AxisPosition.Left, MinimumPadding = 0 };
            model.Axes.Add(categoryAxis);
            model.Axes.Add(valueAxis);

            var series1 = new ColumnSeries();
            series1.FillColor = OxyColors.LightGray;
            // Starting at -1 means the first non-negative value replaces it.
            double maxValue = -1;


            // First pass finds the largest value. For values 3, 7, 7 and 2 it ends at 7.
            for (int i = 0; i < objTrips[1].Count; i++)
            {
                if (maxValue < objTrips[1][i].keyValue)
                {
                    maxValue = objTrips[1][i].keyValue;
                }
            }

            // Second pass adds one column per entry in list order. Every entry equal to the
            // maximum gets the accent fill, so in the 3, 7, 7, 2 example both 7s are highlighted.
            for (int i = 0; i < objTrips[1].Count; i++)
            {
                if (maxValue == objTrips[1][i].keyValue)
                {
                    series1.Items.Add(new ColumnItem { Value = objTrips[1][i].keyValue , Color=OxyColor.Parse(Resources.GetString(Resource.Color.colorAccent)) });
                }
                else
                {
                    series1.Items.Add(new ColumnItem { Value = objTrips[1][i].keyValue });
                }
               
                // Labels are added in the same loop, so label i always names column i.
                categoryAxis.Labels.Add(objTrips[1][i].keyName);
            }

            model.Series.Add(series1);

            return model;
        }
        /// <summary>
        /// Marks distance as the selected tab and redraws the chart from objTrips[0]; any exception
        /// is discarded.
        /// </summary>
        void llDistance_txt_Click(object sender, EventArgs e)
        {
            try
            {
                txtDistance_txt.SetTextColor(Android.Graphics.Color.White);
                txtFuel_txt.SetTextColor(Color.ParseColor("#ffdd9c"));

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.AlertDialog_Pleasewaitassecond));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                p_trip.Model = CreateDistanceChart();
                mProgressDialog.Dismiss();
            }
            catch (Exception ex)
            {

            }
        }
       
        /// <summary>
        /// Same construction as CreateFuelChart but over objTrips[0], falling back to the
        /// placeholder when that list is empty.
        /// </summary>
        PlotModel CreateDistanceChart()
        {
            if (objTrips[0].Count == 0)
            {
                return CreateDefautChart();
            }
            Color.ParseColor(Resources.GetString(Resource.Color.colorAccent));

            var model = new PlotModel
            {
                Subtitle = Resources.GetString(Resource.String.Distance_travelled_Day),
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            //  Add axis
            var categoryAxis = new CategoryAxis { Position = AxisPosition.Bottom };
            var valueAxis = new LinearAxis { Position = AxisPosition.Left, MinimumPadding = 0 };
            model.Axes.Add(categoryAxis);
            model.Axes.Add(valueAxis);

            var series1 = new ColumnSeries();
            series1.FillColor = OxyColors.LightGray;
            double maxValue = -1;


            // Finds the largest distance; ties are all highlighted in the next loop.
            for (int i = 0; i < objTrips[0].Count; i++)
            {
                if (maxValue < objTrips[0][i].keyValue)
                {
                    maxValue = objTrips[0][i].keyValue;
                }
            }

            for (int i = 0; i < objTrips[0].Count; i++)
            {
                if (maxValue == objTrips[0][i].keyValue)
                {
                    series1.Items.Add(new ColumnItem { Value = objTrips[0][i].keyValue, Color = OxyColor.Parse(Resources.GetString(Resource.Color.colorAccent)) });
                }
                else
                {
                    series1.Items.Add(new ColumnItem { Value = objTrips[0][i].keyValue });
                }
                
                categoryAxis.Labels.Add(objTrips[0][i].keyName);
            }

            model.Series.Add(series1);

            return model;
        }
        /// <summary>
        /// Closes this screen and opens Vehicle_Info_Init instead of returning to whatever started
        /// it.
        /// </summary>
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent nextScreen = new Intent(this, typeof(Vehicle_Info_Init));
            this.Finish();
            StartActivity(nextScreen);
        }

        /// <summary>
        /// The base call runs the default back handling first; Finish is then called again and
        /// Vehicle_Info_Init is started.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
            this.Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Caches every view the screen uses; it must run after SetContentView, and lookup
        /// exceptions are discarded.
        /// </summary>
        void InitControls()
        {
            try
            {
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                txt_distance_covered = FindViewById<TextView>(Resource.Id.txt_distance_covered);
                txt_trips = FindViewById<TextView>(Resource.Id.txt_trips);
                llDistance_txt = FindViewById<LinearLayout>(Resource.Id.llDistance_txt);
                txtDistance_txt = FindViewById<TextView>(Resource.Id.txtDistance_txt);
                llFuel_txt = FindViewById<LinearLayout>(Resource.Id.llFuel_txt);
                txtFuel_txt = FindViewById<TextView>(Resource.Id.txtFuel_txt);
                p_trip = FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.v_trip);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// View references assigned by InitControls.
        /// </summary>
        TextView txt_distance_covered;
        TextView txt_trips;
        LinearLayout llDistance_txt;
        TextView txtDistance_txt;
        LinearLayout llFuel_txt;
        TextView txtFuel_txt;
        OxyPlot.Xamarin.Android.PlotView p_trip;//v_trip
    }

}
