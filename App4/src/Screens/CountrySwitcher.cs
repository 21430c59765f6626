/*
 * Lets the user pick one of their subscription countries and switch the account to it. OnCreate
 * wires the views and then fills the list. The list comes from the shared
 * SharedUtilityFunctions.gsubCountryList, or, when that is null, from
 * AVLViewAPI.getSubscriptionCountries reduced to one plan per country code. The selection lives on
 * the selected flag of each item in distinctCountryList: the item click handler rewrites it and
 * the Done handler reads it. A successful switch updates the shared current user and restarts
 * Launcher with the stored credentials, while cancelling returns to the screen named by
 * SharedUtilityFunctions.menu_origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Content.PM;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using Android.Support.V7.Widget;
using App4.ModelAdapter;
using App4.Utils;
using Newtonsoft.Json;
using App4.AVLViewShared.Services;

namespace App4.Screens
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class CountrySwitcher : AppCompatActivity
    {
        string origin;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Raw plan list from the server, which may hold several plans for the same country code.
        /// </summary>
        List<App4.AVLViewShared.Model.MyPlans> mySubCntry;
        private ListView lvSubCntry;
        SubscriptionCountryAdapter adapter;
        Button btnDone;
        TextView btnCancel;
        LinearLayout llCancel;
        /// <summary>
        /// One entry per country code, shown by the adapter. An item's index here must match its
        /// list position, because the click and Done handlers index into this list directly.
        /// </summary>
        List<App4.AVLViewShared.Model.MyPlans> distinctCountryList;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.subscription_country_list);
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.vehicle_device_info_toolbar);
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
            }
            // InitControls must run first so that lvSubCntry exists before fillSubscriptionCountry
            // assigns its adapter.
            InitControls();
            fillSubscriptionCountry();
            var activity = this.Intent;
        }
        /// <summary>
        /// This is async void, so OnCreate does not wait for it and the rows appear once the server
        /// call completes. Any exception is only written to the console, which leaves the list
        /// empty.
        /// </summary>
        async void fillSubscriptionCountry()
        {
            try
            {
                // A non-null shared list is reused as is, with no progress dialog and no server
                // call. The selection loop below then writes the selected flags onto those shared
                // objects.
                if (SharedUtilityFunctions.gsubCountryList != null)
                {
                    distinctCountryList = SharedUtilityFunctions.gsubCountryList;
                }
                else
                {
                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.progress_loading));
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    // The dialog is non-cancelable, so the user cannot leave the spinner while the
                    // request is running.
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();

                    mySubCntry = await AVLViewAPI.getSubscriptionCountries();
                    mProgressDialog.Dismiss();
                    if (mySubCntry != null)
                    {
                        // Keeps the first plan of each country code, in server order. Plans with
                        // codes A, A and B give two entries: the first A plan and the B plan.
                        distinctCountryList = mySubCntry.GroupBy(x => x.countryCode).Select(y => y.First()).ToList();
                    }
                }
                // A null result from the server or an empty list leaves the ListView without an
                // adapter.
                if (distinctCountryList != null && distinctCountryList.Count != 0)
                {
                    for (int i = 0; i < distinctCountryList.Count; i++)
                    {
                        // Preselects the user's current country. If no code matches, nothing is
                        // selected, and Done does nothing until the user taps a row.
                        distinctCountryList[i].selected = distinctCountryList[i].countryCode == SharedUtilityFunctions.currentUser.countryCode;
                    }
                    adapter = new SubscriptionCountryAdapter(this, distinctCountryList);

                    lvSubCntry.Adapter = adapter;
                }
            }
            catch (Exception e)
            {
                mProgressDialog.Dismiss();
                System.Console.WriteLine(e.Message);
            }
        }

        void InitControls()
        {
            try
            {
                lvSubCntry = FindViewById<ListView>(Resource.Id.lvSubCntry);
                lvSubCntry.ItemClick += LvSubCntry_ItemClick;

                lvSubCntry.Divider = null;
                btnDone = FindViewById<Button>(Resource.Id.btndone);
                btnCancel = FindViewById<TextView>(Resource.Id.btncancel);
                llCancel = FindViewById<LinearLayout>(Resource.Id.llCancel);
                btnDone.Click += BtnDone_Click;
                btnCancel.Click += BtnCancel_Click;
                llCancel.Click += BtnCancel_Click;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns to the screen recorded in SharedUtilityFunctions.menu_origin. "ALERTS" opens
        /// vehiclelist_alerts, "INFOVIEW" opens Vehicle_Info_Init, and any other value, including
        /// null, opens Dashboard. This activity finishes before the new one starts.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedUtilityFunctions.menu_origin == "ALERTS")
                {
                    Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                    this.Finish();
                    StartActivity(intent);
                }
                else if (SharedUtilityFunctions.menu_origin == "INFOVIEW")
                {
                    Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                    this.Finish();
                    StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(Dashboard));
                    this.Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Switches the account to the first selected country. Only a response equal to "S" goes
        /// on; any other string just dismisses the dialog and stays on this screen. Exceptions are
        /// swallowed.
        /// </summary>
        private async void BtnDone_Click(object sender, EventArgs e)
        {
            try
            {
                if (distinctCountryList != null && distinctCountryList.Count != 0)
                {
                    // -1 marks that nothing is selected, in which case Done returns without
                    // calling the server.
                    int index = -1;
                    for (int i = 0; i < distinctCountryList.Count; i++)
                    {
                        if (distinctCountryList[i].selected)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index == -1)
                    {
                        return;
                    }
                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.progress_Set_country));
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();

                    string resp = await AVLViewAPI.switchCountry(distinctCountryList[index].countryCode);
                    mProgressDialog.Dismiss();

                    if (resp.Equals("S"))
                    {
                        SharedUtilityFunctions.currentUser.countryCode = distinctCountryList[index].countryCode;
                        // Clears the shared dashboard view reference along with the country
                        // change.
                        SharedUtilityFunctions.dashBoardView = null;
                        // Plan name comes from servicePlanId: 2 gives Lite, 3 gives Pro, 8 gives
                        // Pro-B, and any other id, such as 1, falls back to Free.
                        String s_pname = "Free";
                        if (distinctCountryList[index].servicePlanId == 2)
                        {
                            s_pname = "Lite";
                        }
                        else if (distinctCountryList[index].servicePlanId == 3)
                        {
                            s_pname = "Pro";
                        }
                        else if (distinctCountryList[index].servicePlanId == 8)
                        {
                            s_pname = "Pro-B";
                        }
                        SharedUtilityFunctions.pname = s_pname;
                        ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                        string userinfo = prefs.GetString("userinfo", "");
                        string s_user = "";
                        string s_pwd = "";
                        string s_dbURL = prefs.GetString("dbUrl", "");

                        if (!string.IsNullOrEmpty(userinfo))
                        {
                            // userinfo holds fields separated by '~', with the user name first and
                            // the password second. "u~p" gives u and p, while a value with no '~'
                            // yields one column, so both stay empty.
                            String[] columns = userinfo.Trim().Split(new char[] { '~' });
                            if (columns != null && columns.Count() >= 2)
                            {
                                s_user = columns[0];
                                s_pwd = columns[1];
                            }
                        }

                        // Launcher receives the stored user name, password and dbUrl as extras.
                        Intent Launcher = new Intent(this, typeof(Launcher));

                        Launcher.PutExtra("EXTRA_USER_NAME", s_user);
                        Launcher.PutExtra("EXTRA_PASSWORD", s_pwd);
                        Launcher.PutExtra("EXTRA_DBURL", s_dbURL);

                        this.Finish();
                        StartActivity(Launcher);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Makes the tapped row the only selected one, then rebuilds and reassigns the adapter so
        /// the list redraws with the new flags. e.Position indexes distinctCountryList, which lines
        /// up because the adapter was built from that same list.
        /// </summary>
        private void LvSubCntry_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The cast result is only checked for null before the list itself is updated.
                var obj = lvSubCntry.GetItemAtPosition(e.Position).Cast<App4.AVLViewShared.Model.MyPlans>();
                if (obj != null && distinctCountryList != null && distinctCountryList.Count != 0)
                {
                    for (int i = 0; i < distinctCountryList.Count; i++)
                    {
                        distinctCountryList[i].selected = false;
                    }
                    distinctCountryList[e.Position].selected = true;
                    adapter = new SubscriptionCountryAdapter(this, distinctCountryList);
                    lvSubCntry.Adapter = adapter;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uses the same routing by menu_origin as BtnCancel_Click.
        /// </summary>
        void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            try
            {
                if (SharedUtilityFunctions.menu_origin == "ALERTS")
                {
                    Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                    this.Finish();
                    StartActivity(intent);
                }
                else if (SharedUtilityFunctions.menu_origin == "INFOVIEW")
                {
                    Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                    this.Finish();
                    StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(Dashboard));
                    this.Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
