/*
 * Lists the organizations held in SharedUtilityFunctions.gOrgList and relaunches the app against
 * the one the user picks. The selected flag on each Organization in that shared list is the
 * selection state, and the item click handler sets exactly one. BtnDone_Click finds the first
 * selected entry and saves the whole list as JSON under orgDetails in USER_ORG_PREFS. It then
 * starts Launcher with that organization's account_org_code as the database URL. Cancelling goes
 * back to the screen named by menu_origin, or, when no known origin is set, clears stored login
 * data and opens LoginUserName.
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
    public class OrganizationPage : AppCompatActivity
    {
        private ListView lvOrganization;
        OrgListAdapter adapter;
        Button btnDone;
        TextView btnCancel;
        LinearLayout llCancel;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.organization_page);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.vehicle_info_toolbar);
            if (toolbar != null)
            {
                SetSupportActionBar(toolbar);
            }
            // InitControls must run first so that lvOrganization is set before PopulateListView
            // assigns its adapter.
            InitControls();
            PopulateListView();
        }

        void PopulateListView()
        {
            try
            {
                // A null shared list leaves the ListView without an adapter; nothing is fetched
                // here.
                if (SharedUtilityFunctions.gOrgList != null)
                {

                    adapter = new OrgListAdapter(this, SharedUtilityFunctions.gOrgList);
                    lvOrganization.Adapter = adapter;
                }
            }
            catch (Exception)
            {
            }
        }

        void InitControls()
        {
            try
            {
                lvOrganization = FindViewById<ListView>(Resource.Id.lvOrganization);
                btnDone = FindViewById<Button>(Resource.Id.btndone);
                btnCancel = FindViewById<TextView>(Resource.Id.btncancel);
                llCancel = FindViewById<LinearLayout>(Resource.Id.llCancel);
                lvOrganization.Divider = null;
                lvOrganization.ItemClick += LvOrganization_ItemClick;
                btnDone.Click += BtnDone_Click;
                btnCancel.Click += BtnCancel_Click;
                llCancel.Click += BtnCancel_Click;
            }
            catch (System.Exception e)
            {

            }
        }

        /// <summary>
        /// Routes by menu_origin: "ALERTS", "INFOVIEW" and "DASHBOARD" each open their own screen.
        /// Any other value, including null, has no screen to return to, so the session is cleared
        /// and the login screen is opened.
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
                else if (SharedUtilityFunctions.menu_origin == "DASHBOARD")
                {
                    Intent intent = new Intent(this, typeof(Dashboard));
                    this.Finish();
                    StartActivity(intent);
                }
                else
                {
                    // Clearing runs before LoginUserName is started, removing the stored
                    // credentials and cached lists first.
                    ClearPreferances();
                   
                    Intent intent = new Intent(this, typeof(LoginUserName));
                    StartActivity(intent);

                    this.Finish();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Resets the shared static state through SharedUtilityFunctions.Clear. It then removes the
        /// login keys from the default preferences, orgDetails from USER_ORG_PREFS and
        /// SubscriptionList from USER_SUB_PREFS. Apply writes each store asynchronously, and an
        /// exception silently skips the removals that follow it.
        /// </summary>
        void ClearPreferances()
        {
            try
            {
                SharedUtilityFunctions.Clear();

                ISharedPreferences sharedPreferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                ISharedPreferencesEditor editor = sharedPreferences.Edit();
                editor.Remove("userinfo");
                editor.Remove("dbUrl");
                editor.Remove("sub_check_success");
                editor.Apply();

                ISharedPreferencesEditor editor2 = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();
                editor2.Remove("orgDetails");
                editor2.Apply();

                ISharedPreferencesEditor editor1 = Android.App.Application.Context.GetSharedPreferences("USER_SUB_PREFS", FileCreationMode.Private).Edit();
                editor1.Remove("SubscriptionList");
                editor1.Apply();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Relaunches the app for the first selected organization. With no organizations or no
        /// selection, it returns without doing anything.
        /// </summary>
        private void BtnDone_Click(object sender, EventArgs e)
        {
            try
            {
                string s_user = "";
                string s_pwd = "";
                string s_dbURL = "";

                // gOrgList is shared static state, so the selected flags set on this screen stay
                // on those objects after it finishes.
                if (SharedUtilityFunctions.gOrgList != null && SharedUtilityFunctions.gOrgList.Count != 0)
                {
                    int index = -1;
                    for (int i = 0; i < SharedUtilityFunctions.gOrgList.Count; i++)
                    {
                        if (SharedUtilityFunctions.gOrgList[i].selected)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index == -1)
                    {
                        return;
                    }
                    if (SharedUtilityFunctions.gOrgList != null)
                    {
                        // The whole list is written with its selected flags, replacing any earlier
                        // orgDetails value.
                        ISharedPreferencesEditor editor2 = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", FileCreationMode.Private).Edit();
                        editor2.Remove("orgDetails");
                        string orgs = JsonConvert.SerializeObject(SharedUtilityFunctions.gOrgList);
                        editor2.PutString("orgDetails", orgs);
                        editor2.Apply();
                    }
                    // Credentials default to the '~'-separated userinfo in the default
                    // preferences, with the user name first and the password second.
                    ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                    string userinfo = prefs.GetString("userinfo", "");
                    s_user = "";
                    s_pwd = "";
                    s_dbURL = prefs.GetString("dbUrl", "");
                    if (!string.IsNullOrEmpty(userinfo))
                    {
                        String[] columns = userinfo.Trim().Split(new char[] { '~' });
                        if (columns != null && columns.Count() >= 2)
                        {
                            s_user = columns[0];
                            s_pwd = columns[1];
                        }
                    }

                    // The EXTRA_UNAME and EXTRA_PWD extras replace the stored credentials only
                    // when both are present.
                    var vehicle = this.Intent;
                    if (vehicle.GetStringExtra("EXTRA_UNAME") != null && vehicle.GetStringExtra("EXTRA_PWD") != null)
                    {
                        s_user = vehicle.GetStringExtra("EXTRA_UNAME");
                        s_pwd = vehicle.GetStringExtra("EXTRA_PWD");
                    }
                    // The dbUrl read from preferences is always overwritten here by the chosen
                    // organization's account_org_code.
                    s_dbURL = SharedUtilityFunctions.gOrgList[index].account_org_code;
                    if(s_user == null)
                    {
                        s_user = "";
                    }
                    if(s_pwd == null)
                    {
                        s_pwd = "";
                    }
                    Intent Launcher = new Intent(this, typeof(Launcher));
                    Launcher.PutExtra("EXTRA_DBURL", s_dbURL);
                    Launcher.PutExtra("EXTRA_USER_NAME", s_user);
                    Launcher.PutExtra("EXTRA_PASSWORD", s_pwd);

                    // Launcher is started before this activity finishes, the reverse of the order
                    // used in the menu_origin routes.
                    StartActivity(Launcher);
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Marks only the tapped organization as selected in the shared list, then rebuilds the
        /// adapter so the rows redraw. e.Position indexes gOrgList directly, matching the order the
        /// adapter was built from.
        /// </summary>
        private void LvOrganization_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                Organization org = lvOrganization.GetItemAtPosition(e.Position).Cast<Organization>();
                if (org != null && SharedUtilityFunctions.gOrgList != null && SharedUtilityFunctions.gOrgList.Count != 0)
                {
                    for (int i = 0; i < SharedUtilityFunctions.gOrgList.Count; i++)
                    {
                        SharedUtilityFunctions.gOrgList[i].selected = false;
                    }
                    SharedUtilityFunctions.gOrgList[e.Position].selected = true;
                    adapter = new OrgListAdapter(this, SharedUtilityFunctions.gOrgList);
                    lvOrganization.Adapter = adapter;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same routing as BtnCancel_Click, except that the fallback opens LoginUserName without
        /// clearing stored preferences.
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
                else if (SharedUtilityFunctions.menu_origin == "DASHBOARD")
                {
                    Intent intent = new Intent(this, typeof(Dashboard));
                    this.Finish();
                    StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(LoginUserName));
                    StartActivity(intent);
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Back leaves this screen without the menu_origin routing used by the cancel controls.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.Finish();
        }

    }
}
