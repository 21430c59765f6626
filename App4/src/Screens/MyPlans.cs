/*
 * An Android screen that shows the user's service plans, starts with the plan matching the current
 * user's plan and country selected, lets the user pick another, and submits the choice from a
 * toolbar action. fillPlans loads the list asynchronously behind a non-cancelable spinner and
 * builds the adapter. Item clicks move the selected flag and rebuild the adapter. Done_Click sends
 * the first selected entry to the server and, on an "S" reply, updates the shared current user and
 * restarts the Launcher, while the back arrow goes to a screen chosen by the EXTRA_ORIGIN extra.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;
using Object = Java.Lang.Object;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyPlans : AppCompatActivity
    {
        private ListView lvPlans;
        /// <summary>
        /// Backs the adapter; the selected flag on its entries is the only record of the user's
        /// choice, and Done_Click reads it.
        /// </summary>
        private List<AVLViewShared.Model.MyPlans> myPlans;
        private MyPlansAdapter adapter;
        /// <summary>
        /// Shared by fillPlans and Done_Click; each creates a fresh dialog and stores it here, so a
        /// catch dismisses whichever was assigned last.
        /// </summary>
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Holds EXTRA_ORIGIN; only "ALERTS" and "INFOVIEW" change back navigation, and any other
        /// value, null included, leads to Dashboard.
        /// </summary>
        private string origin;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.my_plans);
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
                    toolbar.NavigationClick += toolbar_NavigationClick;
                }

                // Must run before fillPlans, which assigns its adapter to lvPlans once the data
                // arrives.
                InitControls();

                // fillPlans is async void, so it returns at its first await and OnCreate carries
                // on while the request is pending; its errors are handled only inside fillPlans.
                fillPlans();

                var i = Intent;
                origin = i.GetStringExtra("EXTRA_ORIGIN");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Flags each entry whose servicePlanId and countryId both match the current user's
        /// vtplanCd and vtcntryCd; a null or empty result leaves the ListView with no adapter at
        /// all.
        /// </summary>
        private async void fillPlans()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                myPlans = await new UserController().getMyPlans();
                mProgressDialog.Dismiss();

                if (myPlans != null && myPlans.Count != 0)
                {
                    for (int i = 0; i < myPlans.Count; i++)
                    {
                        // Both codes must match; if several entries match, all are flagged and
                        // Done_Click later takes the first one.
                        if (myPlans[i].servicePlanId == SharedUtilityFunctions.currentUser.vtplanCd &&
                            myPlans[i].countryId == SharedUtilityFunctions.currentUser.vtcntryCd)
                        {
                            myPlans[i].selected = true;
                        }
                    }
                    adapter = new MyPlansAdapter(this, myPlans);
                    lvPlans.Adapter = adapter;
                }
            }
            catch (Exception ex)
            {
                mProgressDialog.Dismiss();
                Console.WriteLine(ex.Message);
            }
        }

        private void InitControls()
        {
            try
            {
                lvPlans = FindViewById<ListView>(Resource.Id.lvPlans);
                lvPlans.ItemClick += lvPlans_ItemClick;
                lvPlans.Divider = null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void lvPlans_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The cast item is only checked for null; the selection itself indexes myPlans by
                // e.Position, which lines up because the adapter is built from that same list.
                AVLViewShared.Model.MyPlans item =
                 ObjectTypeHelper.Cast<AVLViewShared.Model.MyPlans>(lvPlans.GetItemAtPosition(e.Position));
                if (item != null && myPlans != null && myPlans.Count != 0)
                {
                    // Clears every flag before setting the tapped one, so exactly one entry is
                    // selected afterwards; the adapter is then rebuilt so the rows redraw with the
                    // new flags.
                    for (int i = 0; i < myPlans.Count; i++)
                    {
                        myPlans[i].selected = false;
                    }
                    myPlans[e.Position].selected = true;
                    adapter = new MyPlansAdapter(this, myPlans);
                    lvPlans.Adapter = adapter;
                }
            }
            catch (Exception)
            {
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.btnistoolbar, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Done_Click is async void and is not awaited, so the base handler runs and this
            // method returns before the server reply.
            if (item.ItemId == Resource.Id.action_done)
            {
                Done_Click();
            }

            return base.OnOptionsItemSelected(item);
        }

        private async void Done_Click()
        {
            try
            {
                if (myPlans != null && myPlans.Count != 0)
                {
                    // Stays -1 when nothing is flagged, for example when the current plan was not
                    // in the list and no row was tapped; the method then returns without a request
                    // or a message.
                    int index = -1;
                    for (int i = 0; i < myPlans.Count; i++)
                    {
                        if (myPlans[i].selected == true)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index == -1)
                        return;

                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.SetMessage(Resources.GetString(Resource.String.planchange_processing));
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();
                    String success = await new UserController().setMyPlan(myPlans[index].countryId,
                     myPlans[index].servicePlanId);
                    mProgressDialog.Dismiss();
                    // Only "S" counts as success; any other reply shows the generic error dialog,
                    // and a null reply throws here and is only logged by the catch.
                    if (success.Equals("S"))
                    {
                        SharedUtilityFunctions.currentUser.vtplanCd = myPlans[index].servicePlanId;
                        SharedUtilityFunctions.currentUser.vtcntryCd = myPlans[index].countryId;
                        // Resets the shared dashBoardView to null together with storing the new
                        // plan and country codes.
                        SharedUtilityFunctions.dashBoardView = null;
                        var i = new Intent(this, typeof(Launcher));
                        i.PutExtra("EXTRA_PLAN_CHANGED", "Y");
                        // This screen finishes before the Launcher starts, and EXTRA_PLAN_CHANGED
                        // is set to "Y" for it.
                        Finish();
                        StartActivity(i);
                    }
                    else
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error),
                        Resources.GetString(Resource.String.error_when_failed_to_get_data),
                        Resources.GetString(Resource.String.ok), this);
                    }

                }
                else
                {
                    // Reached when the plan list never loaded or came back empty.
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error),
                    Resources.GetString(Resource.String.error_when_failed_to_get_data),
                    Resources.GetString(Resource.String.ok), this);
                }
            }
            catch (Exception e)
            {

                Console.WriteLine("MyPlans: " + e); ;
            }
        }

        private void toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {

            // Each branch finishes this screen and starts its target explicitly instead of
            // returning to the previous activity.
            if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                this.Finish();
                this.StartActivity(intent);
            }
            else if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                this.StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                this.Finish();
                this.StartActivity(intent);
            }
        }
    }
}
