// Missing from the first commit (13 screens start it): the current vehicle's information from
// VehicleAPI.getVehicleInfoLiteNew.
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Service;

namespace App4.Screens
{
    /// <summary>
    /// Shows the current vehicle's details only; it has no input or navigation handlers.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Vehicle_Info_Init : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.vehicle_info_init);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            // The text views keep their layout defaults until the request returns.
            FillInfo();
        }

        private async void FillInfo()
        {
            try
            {
                var vehicle = await VehicleAPI.getVehicleInfoLiteNew();
                // A null result leaves every field unchanged and shows no message.
                if (vehicle == null)
                {
                    return;
                }
                FindViewById<TextView>(Resource.Id.txt_vehlist_vehname).Text = vehicle.vehicleName;
                FindViewById<TextView>(Resource.Id.txt_vehlist_platenumber).Text = vehicle.plateNumber;
                // Make and model are joined with one space.
                FindViewById<TextView>(Resource.Id.txtMakeModel).Text = vehicle.make + " " + vehicle.model;
                FindViewById<TextView>(Resource.Id.txtDriver).Text = vehicle.driver;
                // The units are fixed text appended to the values. For example, a speed of 40
                // shows as "40 km/h" and an odometer of 1200 shows as "1200 km".
                FindViewById<TextView>(Resource.Id.txtSpeed).Text = vehicle.speed + " km/h";
                FindViewById<TextView>(Resource.Id.txtOdometer).Text = vehicle.odometer_reading + " km";
                FindViewById<TextView>(Resource.Id.txtLocation).Text = vehicle.vLocation;
                FindViewById<TextView>(Resource.Id.txt_vehlist_lastupdate).Text = vehicle.lastUpdate;
            }
            catch (Exception e)
            {
                // Any failure, including one from the request, is only logged, and the screen
                // stays as it was.
                Console.WriteLine(e.Message);
            }
        }
    }
}
