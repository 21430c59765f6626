// Missing from the first commit (14 screens start it): the fleet's dashboard, the counts of DashBoardView
// from AVLViewAPI.GetDashBoard and its vehicles, shown with VehicleListAdapter_new; it also loads the
// user's subscription countries, which the drawers' "Switch country" and CountrySwitcher read.
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Services;
using App4.ModelAdapter;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Dashboard : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.dashboard);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            FillDashboard();
        }

        /// <summary>
        /// async void, so OnCreate returns before any data arrives. The countries are stored first,
        /// so they are kept even when the dashboard call fails or returns null.
        /// </summary>
        private async void FillDashboard()
        {
            try
            {
                var countries = await AVLViewAPI.getSubscriptionCountries();
                // Keeps the first entry for each countryCode, so codes IN, IN, US give two
                // entries. A null reply sets the list to null.
                SharedUtilityFunctions.gsubCountryList = countries?.GroupBy(x => x.countryCode).Select(y => y.First()).ToList();
                var dashboard = await AVLViewAPI.GetDashBoard();
                // On a null dashboard the labels keep their layout text and dashBoardView keeps
                // its earlier value.
                if (dashboard == null)
                {
                    return;
                }
                SharedUtilityFunctions.dashBoardView = dashboard;
                // Each label is a localized caption, then ": ", then the count from the reply.
                FindViewById<TextView>(Resource.Id.txtVehicles).Text = GetString(Resource.String.dash_vehicles) + ": " + dashboard.o_no_of_vehicles;
                FindViewById<TextView>(Resource.Id.txtMoving).Text = GetString(Resource.String.moving) + ": " + dashboard.o_moving_vehicles;
                FindViewById<TextView>(Resource.Id.txtStopped).Text = GetString(Resource.String.vehicle_stopped) + ": " + dashboard.o_stopped_vehicles;
                FindViewById<TextView>(Resource.Id.txtIdling).Text = GetString(Resource.String.engine_idle) + ": " + dashboard.o_idling;
                FindViewById<TextView>(Resource.Id.txtDisconnected).Text = GetString(Resource.String.device_disconnected) + ": " + dashboard.o_disconnected_devices;
                FindViewById<TextView>(Resource.Id.txtAlerts).Text = GetString(Resource.String.dash_alerts) + ": " + dashboard.o_alerts;
                // With no report rows no adapter is bound, so the list stays empty.
                if (dashboard.o_report != null)
                {
                    FindViewById<ListView>(Resource.Id.lstVehicle).Adapter = new VehicleListAdapter_new(dashboard.o_report, this);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from the calls, is only logged, and fields already
                // set stay as they are.
                Console.WriteLine(e.Message);
            }
        }
    }
}
