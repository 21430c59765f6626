/*
 * Shows the vehicles covered by one subscription: the one at mypayments.renewIndex in the shared
 * gSubscriptions list. OnCreate binds the views and then loads the list. The load fetches the
 * vehicles for that subscription id from RenewalController, converts the JSON "vehicles" array to
 * VehicleLite objects and shows them through VehicleListAdapter_subscription, or shows the empty
 * view when there are none. Closing opens ExpiredPage.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Support.V7.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;
using static App4.AVLViewShared.Data.SharedUtilityFunctions;

namespace App4.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Label = "")]
    public class VehicleList_Subscription : Android.Support.V7.App.AppCompatActivity
    {
        List<VehicleLite> vehList;
        VehicleListAdapter_subscription adpt;
        ListView lstVehicle;
        ImageView imgBlankSlate;
        TextView txtBlankSlateText;
        TextView txt_sub_code;
        LinearLayout btn_close;
        /// <summary>
        /// Stays "0" until the load reads the real id from the shared subscription list.
        /// </summary>
        string subscriptionId = "0";
        string origin;
        ProgressDialog mProgressDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.vehicle_sublist);

                InitControls();

                FillVehList_Subscription();
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        public void InitControls()
        {
            lstVehicle = FindViewById<ListView>(Resource.Id.lstVehicle_sub);
            imgBlankSlate = FindViewById<ImageView>(Resource.Id.imgBlankSlate_sub);
            txtBlankSlateText = FindViewById<TextView>(Resource.Id.txtBlankSlateText_sub);
            txt_sub_code = FindViewById<TextView>(Resource.Id.txt_sub_code);
            btn_close = FindViewById<LinearLayout>(Resource.Id.btn_close);
            btn_close.Click += Btn_Close_Click;

        }

        /// <summary>
        /// Closes this list and opens ExpiredPage in its place.
        /// </summary>
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            Intent intent1 = new Intent(this, typeof(ExpiredPage));
            Finish();
            StartActivity(intent1);
        }

        /// <summary>
        /// A progress dialog blocks the screen while the vehicle list is fetched and bound. It is
        /// dismissed on both the normal path and the error path.
        /// </summary>
        private async void FillVehList_Subscription()
        {
            try
            {
                
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait_discover));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // The subscription comes from the shared list at mypayments.renewIndex. An index
                // out of range throws; the catch below closes the progress dialog and shows the
                // error.
                subscriptionId = SharedUtilityFunctions.gSubscriptions[mypayments.renewIndex].subscriptionId;
                // The id is shown in the header before the request goes out.
                txt_sub_code.Text = subscriptionId;
                var redeemRes = await new RenewalController().getSubscriptionVehicleList(subscriptionId);
                // A null response leaves the list unbound and only dismisses the dialog.
                if (redeemRes != null)
                {
                    // If the response has no "vehicles" array, vResult is null and ToObject throws
                    // into the catch below.
                    var vResult = (JArray)redeemRes.GetValueOrDefault("vehicles");
                    vehList = vResult.ToObject<List<VehicleLite>>();
                    if (vehList != null && vehList.Count > 0)
                    {
                        adpt = new VehicleListAdapter_subscription(vehList, this);
                        lstVehicle.Adapter = adpt;
                    }
                    else
                    {
                        // When the list is empty, the txtBlankSlate view is used as the ListView's
                        // empty view and its text is cleared.
                        lstVehicle.EmptyView = this.FindViewById(Resource.Id.txtBlankSlate);
                        txtBlankSlateText.Text = "";
                    }
                }
                // The dialog is dismissed here on the normal path. Every exception above skips
                // this line and is handled in the catch.
                mProgressDialog.Dismiss();

            }
            catch (Exception ex)
            {
                mProgressDialog?.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
    }
}
