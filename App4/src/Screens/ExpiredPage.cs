/*
 * Shows the subscription-expiry screen. It reads the shared subscription list, decides which
 * vehicle is selected, chooses between an all-expired message and an expiring message, and lists
 * the subscriptions in a ListView. The selection is held in two places that must agree: the
 * selected flag on each item of SharedUtilityFunctions.gSubscriptions, and mypayments.renewIndex.
 * Row clicks keep the two in step, and the Renew button rebuilds the index from the flags.
 * OnCreate runs InitControls before fillSubscriptions because the latter writes to the views the
 * former looks up. Every way out of the screen calls Finish and goes to the launcher, the vehicle
 * list, the coupon screen or the login screen.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Widget;
using Newtonsoft.Json;
using App4.AVLViewShared.Data;
using App4.ModelAdapter;
using App4.AVLViewShared.Model;
using App4.AVLViewShared;
using Android.Preferences;
using System.Collections.Generic;
using App4.Utils;
using Android.Text;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Result = Android.App.Result;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory = true keeps this activity off the back stack once the user navigates away, so
    /// coming back means starting it again and rerunning fillSubscriptions.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
       NoHistory = true)]
    public class ExpiredPage : AppCompatActivity
    {

        /* Layouts */
        LinearLayout ll_expiring, ll_expired, ll_vehiclelist;

        /* ListView */
        ListView lvExpired;

        /* Adapters */
        ExpiredSubListAdapter adapter;

        /* Button */
        Button btnRenew;

        /* Text View */
        TextView txtsub_yurexpiring, txtsub_expiringmsg, txtsub_yursub, txtsub_expiredmsg;

        /*  Text View Vehicles*/
        TextView txt_view_vehicles_sub;

        /// <summary>
        /// Holds the EXTRA_ORIGIN extra, which is only used to pass it back to the Launcher when
        /// the toolbar close icon is tapped.
        /// </summary>
        string origin;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            try
            {
                // Any failure from here on, such as a missing view id, is written to the console
                // and leaves the screen partly set up rather than closing it.
                SetContentView(Resource.Layout.activity_expiredpage);

                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_action_close);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.NavigationClick += Toolbar_NavigationClick;

                InitControls();

                // A missing extra leaves this null, and that null is passed on unchanged by the
                // navigation handler.
                origin = Intent.GetStringExtra("EXTRA_ORIGIN");

                fillSubscriptions();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {

            try
            {
                // Returns to the Launcher with REMIND_LATER set to Y and the stored origin. Finish
                // comes before StartActivity so this screen is not resumed later.
                var activity = new Intent(this, typeof(Launcher));
                activity.PutExtra("REMIND_LATER", "Y");
                activity.PutExtra("EXTRA_ORIGIN", origin);
                Finish();
                StartActivity(activity);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Walks gSubscriptions once to derive two flags and reset the selection, then lets the
        /// current user's fields override allExpired, and finally picks the texts to show. Example:
        /// statuses Y, N, Y with renewIndex 1 give allExpired N, allValid Y and selected false,
        /// true, false, so the expiring section shows the _all texts. With renewIndex -1 only row 0
        /// is selected. With a renewIndex at or past the count no row is selected, and the Renew
        /// button then does nothing.
        /// </summary>
        private void fillSubscriptions()
        {
            try
            {
                // With no subscriptions the method returns before the adapter is set, so the list
                // stays empty and the texts keep their layout defaults.
                if (SharedUtilityFunctions.gSubscriptions == null || SharedUtilityFunctions.gSubscriptions.Count == 0)
                {
                    return;
                }

                // allExpired starts at Y and is cleared by any N status; allValid starts at N and
                // is set by any Y status. A status other than Y or N changes neither flag.
                String allValid = "N";
                mypayments.allExpired = "Y";

                for (int i = 0; i < SharedUtilityFunctions.gSubscriptions.Count; i++)
                {

                    if (SharedUtilityFunctions.gSubscriptions[i].expStatus == "N") // if any one vehicle has valid subscription
                    {
                        mypayments.allExpired = "N";
                    }
                    if (SharedUtilityFunctions.gSubscriptions[i].expStatus == "Y")
                    {
                        allValid = "Y";
                    }

                    // select the active vehicle by default
                    if (mypayments.renewIndex >= 0)  //  if a subscription was selected prior to this page
                    {

                        // A prior selection wins: only the row at renewIndex gets the flag and
                        // every other row is cleared. Without one, the branches below select row 0
                        // alone.
                        if (i == mypayments.renewIndex)
                        {
                            SharedUtilityFunctions.gSubscriptions[i].selected = true;
                        }
                        else
                        {
                            SharedUtilityFunctions.gSubscriptions[i].selected = false;
                        }

                    }
                    else if (i == 0)
                    {
                        SharedUtilityFunctions.gSubscriptions[i].selected = true;
                    }
                    else
                    {
                        SharedUtilityFunctions.gSubscriptions[i].selected = false;
                    }

                }

                // check on server about the validity of the user since the subscription list may not be complete on the phone
                if (SharedUtilityFunctions.currentUser.validSubscription > 0)
                {
                    mypayments.allExpired = "N";
                }

                // Either user field forces allExpired to N. The all-expired texts therefore appear
                // only when no item had status N, validSubscription is 0 or less, and
                // hasvalidSubscription is not Y.
                if (SharedUtilityFunctions.currentUser.hasvalidSubscription == "Y")
                {
                    mypayments.allExpired = "N";
                }

                // The all-expired branch only changes texts and leaves both layout visibilities as
                // inflated. The other two branches show ll_expiring, hide ll_expired, and differ
                // only in which string pair they use.
                if (mypayments.allExpired == "Y")
                {
                    // display the section =  all vehicles expied
                    txtsub_yursub.Text = Resources.GetString(Resource.String.label_sub_expire_text1_all);
                    txtsub_expiredmsg.Text = Resources.GetString(Resource.String.label_sub_expire_text2_all);
                }
                else
                {
                    if (allValid == "Y")
                    {
                        // display the section that only some are expired
                        ll_expiring.Visibility = ViewStates.Visible;
                        ll_expired.Visibility = ViewStates.Gone;
                        txtsub_yurexpiring.Text = Resources.GetString(Resource.String.label_sub_expire_text1_all);
                        txtsub_expiringmsg.Text = Resources.GetString(Resource.String.label_sub_expire_text2_all);
                    }
                    else
                    {
                        // display the section that only some are expired
                        ll_expiring.Visibility = ViewStates.Visible;
                        ll_expired.Visibility = ViewStates.Gone;
                        txtsub_yurexpiring.Text = Resources.GetString(Resource.String.label_sub_expire_text1);
                        txtsub_expiringmsg.Text = Resources.GetString(Resource.String.label_sub_expire_text2);
                    }
                }
                // The adapter is built after the flags are set, so the rows are drawn with the
                // current selection.
                adapter = new ExpiredSubListAdapter(this, SharedUtilityFunctions.gSubscriptions);
                lvExpired.Adapter = adapter;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Looks up every view, builds the styled view-vehicles link and attaches all click
        /// handlers. An exception part-way leaves the later views null and their handlers
        /// unattached.
        /// </summary>
        private void InitControls()
        {
            try
            {
                ll_expiring = FindViewById<LinearLayout>(Resource.Id.layoutExpiring);
                ll_expired = FindViewById<LinearLayout>(Resource.Id.layoutExpired);
                ll_vehiclelist = FindViewById<LinearLayout>(Resource.Id.vehicles_layout);
                lvExpired = FindViewById<ListView>(Resource.Id.listViewExpired);
         
                btnRenew = FindViewById<Button>(Resource.Id.btnSubRenew);
                txtsub_yurexpiring = FindViewById<TextView>(Resource.Id.txtsub_yurexpiring);
                txtsub_expiringmsg = FindViewById<TextView>(Resource.Id.txtsub_expiringmsg);
                txtsub_yursub = FindViewById<TextView>(Resource.Id.txtsub_expired);
                txtsub_expiredmsg = FindViewById<TextView>(Resource.Id.txtsub_expiredmsg);

                txt_view_vehicles_sub = FindViewById<TextView>(Resource.Id.TextView_view_vehicles_sub);

                // Html.FromHtml with a mode flag exists only from API 24 (N); older devices use
                // the one-argument form, which behaves like ModeLegacy.
                String str_vehicles = GetFormattedText();
                
                
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N) {
                    txt_view_vehicles_sub.TextFormatted=(Html.FromHtml(str_vehicles, FromHtmlOptions.ModeLegacy));
                } else {
                    txt_view_vehicles_sub.TextFormatted = (Html.FromHtml(str_vehicles));
                }

                btnRenew.Click += btnRenew_Click;

                txt_view_vehicles_sub.Click += Txt_View_Vehicles_Sub_Click ;
                
                // A null Divider draws no separator lines between the rows.
                lvExpired.Divider = null;
                lvExpired.ItemClick += lvExpired_ItemClick;
                lvExpired.SetScrollContainer(true);

                ll_vehiclelist.Click += Ll_Vehiclelist_Click;
                FindViewById<TextView>(Resource.Id.txt_logout).Click += (s, e) => Logout();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        

        /// <summary>
        /// Both vehicle-list handlers raise renewIndex to at least 0, so a negative index is never
        /// carried to the vehicle list screen. This one keeps the screen and starts the list for a
        /// result with request code 1, while the text-link handler below finishes this screen
        /// first.
        /// </summary>
        private void Ll_Vehiclelist_Click(object sender, EventArgs e)
        {
            /* Handle click event on vehicle list */
            if (mypayments.renewIndex < 0)
            {
                mypayments.renewIndex = 0;
            }
            var intent = new Intent(this, typeof(VehicleList_Subscription));
            this.StartActivityForResult(intent, 1);
        }

        private void Txt_View_Vehicles_Sub_Click(object sender, EventArgs e)
        {
            /* Handle click event on vehicle list */
            if (mypayments.renewIndex < 0)
            {
                mypayments.renewIndex = 0;
            }
            var intent = new Intent(this, typeof(VehicleList_Subscription));
            Finish();
            StartActivity(intent);

        }

        /// <summary>
        /// Only forwards to the base class. The result for request code 1 is never read, so
        /// returning from the vehicle list changes nothing here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

        }

        /// <summary>
        /// Splits the resource string after its fourth character: the first four characters,
        /// trimmed, become bold blue and the rest plain black. For a string such as "Tap to view",
        /// "Tap" is bold blue and " to view" is black. A string shorter than four characters makes
        /// Substring throw, the catch swallows it, and the raw text is returned.
        /// </summary>
        private string GetFormattedText()
        {
            String text = Resources.GetString(Resource.String.label_sub_view_vehicles);
            try
            {
                text = "<font color=#007aff size=16><b>" + text.Substring(0, 4).Trim() + "</b></font>" + "<font color=#000000 size=14>" + text.Substring(4, (text.Length - 4)) + "</font>";
            }
            catch (Exception ex)
            {
            }

            return text;
        }

        
        /// <summary>
        /// Clears the in-memory shared data, then removes the stored user details, user info,
        /// subscription check flag and cached subscription list from three preference stores before
        /// opening the login screen. Apply updates each store in memory at once and writes it to
        /// disk in the background.
        /// </summary>
        private void Logout()
        {
            AVLViewShared.Data.SharedUtilityFunctions.Clear();
            ISharedPreferences userprefs = GetSharedPreferences("USER_MODEL_PREFS", Android.Content.FileCreationMode.Private);
            ISharedPreferencesEditor editor1 = userprefs.Edit();
            editor1.Remove("userDetails");

            editor1.Apply();
            ISharedPreferences prefs1 = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
            ISharedPreferencesEditor editor2 = prefs1.Edit();
            editor2.Remove("userinfo");
            editor2.Remove("sub_check_success");
            editor2.Apply();

            ISharedPreferences userprefsub = GetSharedPreferences("USER_SUB_PREFS", Android.Content.FileCreationMode.Private);
            ISharedPreferencesEditor editor_usersub = userprefsub.Edit();
            editor_usersub.Remove("SubscriptionList");
            editor_usersub.Apply();
            var activity = new Intent(this, typeof(LoginUserName));
            Finish();
            StartActivity(activity);
        }






        //// Handle the click event for Renew button   *************
        private void btnRenew_Click(object sender, EventArgs e)
        {
            // Resets sub_check_success to N, clears mypayments, then rebuilds renewIndex from the
            // first item whose selected flag is true and copies its countryId when that is
            // non-null. If no item is selected the screen stays open; otherwise DisCoupon replaces
            // it.
            try
            {
                /* redirect to payment screen */
                ISharedPreferences prefs1 = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                ISharedPreferencesEditor editor1 = prefs1.Edit();
                editor1.PutString("sub_check_success", "N");
                editor1.Apply();

                mypayments.clear();
                // Set to -1 explicitly after clear so the no-selection case can be detected below.
                mypayments.renewIndex = -1;
                for (int k = 0; k < SharedUtilityFunctions.gSubscriptions.Count; k++)
                {
                    if (SharedUtilityFunctions.gSubscriptions[k].selected == true)
                    {
                        mypayments.renewIndex = k;
                        if (SharedUtilityFunctions.gSubscriptions[k].countryId != null)
                        {
                            mypayments.selectedCountry = SharedUtilityFunctions.gSubscriptions[k].countryId;
                        }

                        // break keeps the first selected item if several carry the flag.
                        break;
                    }
                }

                if (mypayments.renewIndex != -1)
                {

                    var activity = new Intent(this, typeof(DisCoupon));
                    Finish();
                    StartActivity(activity);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        //// Handle the click event for ListView   *************
        private void lvExpired_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Makes the clicked row the only selected one, records its position in renewIndex, and
            // rebuilds the adapter so the list redraws with the new selection. The click position
            // is used directly as an index into gSubscriptions, the same list the adapter was
            // built from.
            try
            {
                var vehicle = ObjectTypeHelper.Cast<Subscription>(lvExpired.GetItemAtPosition(e.Position));
                if (vehicle != null)
                {
                    for (int j = 0; j < SharedUtilityFunctions.gSubscriptions.Count; j++)
                    {
                        SharedUtilityFunctions.gSubscriptions[j].selected = false;
                    }



                    int i = e.Position;

                    SharedUtilityFunctions.gSubscriptions[i].selected = true;



                    mypayments.renewIndex = e.Position;

                    if ((SharedUtilityFunctions.gSubscriptions != null) && (SharedUtilityFunctions.gSubscriptions.Count != 0))
                    {
                        adapter = new ExpiredSubListAdapter(this, SharedUtilityFunctions.gSubscriptions);
                        lvExpired.Adapter = adapter;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the default behaviour, which finishes this screen; unlike the close icon, it does
        /// not start the Launcher.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
