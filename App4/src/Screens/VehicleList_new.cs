// Missing from the first commit (7 screens start it): the list of vehicles (VehicleListAdapter_new) to pick the
// current vehicle from; the pick goes on to the screen its caller named in EXTRA_ORIGIN.
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Services;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
    /// <summary>
    /// The tapped vehicle becomes the current vehicle for the next screen, and that screen is
    /// chosen by the caller's EXTRA_ORIGIN value.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VehicleList_new : AppCompatActivity
    {
        ListView lstVehicle;
        string origin;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.vehicle_list_new);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            // If the extra is absent, origin is null and the tap falls through to the default
            // case.
            origin = Intent.GetStringExtra("EXTRA_ORIGIN");
            lstVehicle = FindViewById<ListView>(Resource.Id.lstVehicle);
            lstVehicle.ItemClick += LstVehicle_ItemClick;
            // The list stays empty until the dashboard request returns.
            FillVehicles();
        }

        private async void FillVehicles()
        {
            try
            {
                var dashboard = await AVLViewAPI.GetDashBoard();
                // If the dashboard or its report is null, the list stays empty and the shared
                // dashBoardView is left unchanged.
                if (dashboard?.o_report != null)
                {
                    // The dashboard is cached in shared state before it is bound, so other screens
                    // can reuse it.
                    SharedUtilityFunctions.dashBoardView = dashboard;
                    lstVehicle.Adapter = new VehicleListAdapter_new(dashboard.o_report, this);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void LstVehicle_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The current vehicle is set before the switch, so the next screen reads the vehicle
            // that was tapped.
            SharedUtilityFunctions.gCurrentVehicle = ObjectTypeHelper.Cast<VehicleListView>(lstVehicle.GetItemAtPosition(e.Position));
            Type next;
            switch (origin)
            {
                // MAPVIEW and INFOVIEW both open MapInfoLive. Any other unknown value opens
                // Vehicle_Info_Init.
                case "MAPVIEW":
                case "INFOVIEW": next = typeof(MapInfoLive); break;
                case "HISTORY": next = typeof(TripHistoryOptions); break;
                case "ALERTS":
                    // Only ALERTS also copies the vehicle's id and name into the alert-specific
                    // shared fields.
                    SharedUtilityFunctions.alertCurrentVehicleId = SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString();
                    SharedUtilityFunctions.alertCurrentVehicleName = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                    next = typeof(Alerts_new);
                    break;
                case "FUEL_ADD": next = typeof(FuelLogAdd); break;
                case "SERVICE_ADD": next = typeof(ServiceLogAdd); break;
                case "SERVICE_REMINDER": next = typeof(ServiceReminderList); break;
                case "RENEWAL_REMINDER": next = typeof(RenewalReminderList); break;
                default: next = typeof(Vehicle_Info_Init); break;
            }
            // Finishing first keeps this picker off the back stack.
            Finish();
            StartActivity(new Intent(this, next));
        }
    }
}
