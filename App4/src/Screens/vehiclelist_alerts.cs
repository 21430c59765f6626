/*
 * Shows a list of vehicles with their alert counts for one chosen day, with the vehicles that have
 * the most alerts first. From this list the user can open one vehicle's alerts, pick another day,
 * search by name, or leave through the navigation drawer. OnCreate wires up the views and handlers
 * and turns the shared alert date into the request string kept in date. It then calls
 * FillVehicles, which fetches the counts for that date and binds them to the list adapter; the
 * date picker, pull-to-refresh and the refresh action all fetch again. Navigation finishes this
 * activity and then starts the next one, while SharedUtilityFunctions carries the chosen day, the
 * current vehicle and the menu origin across screens.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using static Android.Widget.AdapterView;
using System.Globalization;
using App4.Utils;
using App4.AVLViewShared.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using App4.ModelAdapter;
using Android.Preferences;
using Android.Views.InputMethods;
using System.Threading;
using Android.Graphics.Drawables;
using Android.Telephony;
using Android.Provider;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using Android.Graphics;
using Java.Lang;
using Java.Util;
using Android.Text;
using Java.Interop;
using System.Threading.Tasks;
using Android.Locations;
using Android.Support.V4.View;
using System.Net.Mail;
using String = System.String;
using Android.Support.Design.Widget;
using Newtonsoft.Json;

namespace App4.Screens
{
    /// <summary>
    /// Locked to portrait and themed without an action bar, so the toolbar from the layout is made
    /// the action bar in OnCreate.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class vehiclelist_alerts : AppCompatActivity
    {
        Android.Support.V7.Widget.SearchView searchView;
        /// <summary>
        /// The full sorted result of the last fetch. Search always filters from this list rather
        /// than from the adapter, so clearing the query brings every vehicle back.
        /// </summary>
        private List<VehicleAlertCount> vehicleList;

        ListView lstVehicle;
        AlertVehicleListAdapter adpt;
        string blank, blankMsg;
        string origin;
        ImageView imgBlankSlate, img_list, img_map;
        TextView txtBlankSlateText, txt_list, txt_map;
        /// <summary>
        /// Taken from the "BACK_CLICK" intent extra; OnBackPressed compares it to pick the screen
        /// to return to, and null or any other value falls through to Dashboard.
        /// </summary>
        string back_click;
        /// <summary>
        /// A bounds builder created with the activity.
        /// </summary>
        LatLngBounds.Builder builder = new LatLngBounds.Builder();

        LinearLayout ll_titleVehicles, tb_titleVehicles, ll_totVehicles, ll_movVehicles, ll_stopVehicles, ll_idleVehicles, ll_delVehicles, ll_bottom_button, ll_listview, ll_mapview, ll_playhistory, ll_playlive;
        FloatingActionButton fabNew;


        TextView titleVehicles, titleMoving, titleStopped, titleIdling, titledelayed;
        TextView VehiclesCnt, txtmovVehcount, txtstopVehcount, txtIdlVehcount, txtdelVehcount;

        TextView txt_titleVehicles, txt_titleVehiclescnt, txt_mapview;
        private string FilterType = "All";
        private string strColor = "";
        private bool isright = false;
        LinearLayout _myButton;
        float _viewX;
        int prev_position;
        private bool islistview = true;

        MapFragment _mapFragment;
        LinearLayout llOnService, llFence, llRefresh, llOnDashboard;

        //Store Global Values
        public string gMapBehaviour = "Live";
        private float CITY_LEVEL_ZOOM = 17;

        private HorizontalScrollView hsroll_Vehicles;

        private bool showingMapdetailPanel = false;
        private string isParkEnabled;

        //Db Url Gobal Values
        private string dbUrl;

        LinearLayout linlay_map_controls;
        ImageView llImgRefresh;
        GoogleMap map;
        LatLng vehicleLoc;
        private bool manualRefreshOnProgress = false;
        IMenu menu_map;
        private List<LatLng> navPos;
        private List<App4.AVLViewShared.Model.VehicleLocator> lstVehicleLocators;
        private List<Polyline> lstPolyLines;
        private int playCounter = 0;
        private bool isOnPlay = false;
        Polyline tempPoly;
        private double lat, lon;
        /// <summary>
        /// Static, so the value is shared by every instance of this screen; OnDestroy sets it back
        /// to 0.
        /// </summary>
        private static int resumeCount = 0;
        private bool isOnAutoRefresh;
        private float previousZoom;
        /// <summary>
        /// Starts as "N", but OnCreate overwrites it with the stored preference, which gives an
        /// empty string when the key is missing.
        /// </summary>
        private string trafficEnabled = "N";
        Marker myVehicle;
        CancellationTokenSource cts;
        private Handler mHandler;
        private object prev;
        private Bitmap b;
        private View view;
        private ViewGroup map_track;
        private int cnt;
        LinearLayout llSetFence, llSetReset, llClose;
        TextView txtSetReset;
        LinearLayout llTrackLive;
        ImageView btn_map_info1;
        FrameLayout ll_map_region;
        private string date;
        TextView edtDate;
        private DateTime selectedDate;
        ImageView datePicker;
        LinearLayout lldatePicker;
        /// <summary>
        /// The drawer, navigation view and list must be found before InitializeMenuItems and the
        /// handler wiring use them. Any exception during setup is written to the console and
        /// swallowed, so a failed lookup leaves the screen partly wired instead of crashing it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.VehicleList_Drawer_alerts);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);

                navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
                mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                // A transparent scrim keeps the content behind an open drawer from being dimmed.
                mDrawerLayout.SetScrimColor(Color.Transparent);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu_40);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                var prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                // The stored first name is shown in the drawer header; a missing key shows an
                // empty name.
                var firstName = prefs.GetString("fname", "");
                navHeader = navigationView.GetHeaderView(0);
                navHeader.FindViewById<TextView>(Resource.Id.txtUsername).Text = firstName;

                // Records this screen as the menu origin in shared state, for code that reads
                // SharedUtilityFunctions.menu_origin.
                SharedUtilityFunctions.menu_origin = "ALERTSVEHICLELIST";
                InitializeMenuItems();
                navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;
                lstVehicle = FindViewById<ListView>(Resource.Id.lstVehicle);
                edtDate = FindViewById<TextView>(Resource.Id.edtDate);
                datePicker = FindViewById<ImageView>(Resource.Id.datePicker);
                pullToRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.pullToRefresh);

                // Removing the divider draws the rows without separator lines.
                lstVehicle.Divider = null;
                btn_close = FindViewById<LinearLayout>(Resource.Id.btn_close);

                // InvariantCulture fixes the shown text to an English month abbreviation, a
                // two-digit day and a four-digit year, whatever the device locale.
                edtDate.Text = SharedUtilityFunctions.alertSelectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                // The API request string puts the day first and always uses midnight as the time.
                // ShowCalendar builds the same shape but keeps the time of the picked value.
                date = SharedUtilityFunctions.alertSelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 00:00:00";
                back_click = Intent.GetStringExtra("BACK_CLICK");

                lstVehicle.ItemClick += lstVehicle_ItemClick;
                datePicker.Click += ShowCalendar;
                edtDate.Click += ShowCalendar;
                btn_close.Click += Btn_Close_Click;
                // FillVehicles is async void, so OnCreate does not wait for it. The lines below
                // run while the fetch is still in flight.
                FillVehicles();

                pullToRefresh.Refresh += PullToRefresh_Refresh;
                lstVehicle.ScrollStateChanged += LstVehicle_ScrollStateChanged;

                ISharedPreferences prefs1 = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                var lang = prefs1.GetString("lang", "");
                trafficEnabled = prefs.GetString("trafficEnabled", "");

                // Sets lang_selected so the language dialog opens with the current language
                // highlighted.
                set_lang_selected();

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Hides the close button when the last row is visible at the start of a touch scroll, and
        /// shows it otherwise. With 10 rows and LastVisiblePosition 9, 10 - 1 equals 9 and the
        /// button is hidden. Only the TouchScroll state is checked, so the button is updated when a
        /// finger drag begins and not when a fling settles.
        /// </summary>
        private void LstVehicle_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            View topView = lstVehicle.GetChildAt(0);

            if (lstVehicle.IsScrollContainer && e.ScrollState == ScrollState.TouchScroll)
            {
                if (lstVehicle.Adapter.Count - 1 == lstVehicle.LastVisiblePosition)
                {
                    btn_close.Visibility = ViewStates.Gone;
                }
                else
                {
                    btn_close.Visibility = ViewStates.Visible;
                }

            }
        }

        /// <summary>
        /// When origin is "INFOVIEW", returns Ok with this screen's own intent to the caller and
        /// closes. In every other case it resets the alert date and opens Dashboard.
        /// </summary>
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            if (origin == "INFOVIEW")
            {
                Intent intent = this.Intent;
                SetResult(Android.App.Result.Ok, intent);
                Finish();
            }
            else
            {
                // Resetting the shared date means the next visit to this screen starts on today
                // rather than on the last picked day.
                SharedUtilityFunctions.alertSelectedDate = DateTime.Now; //Reset to today
                Intent openAlervVehicle = new Intent(this, typeof(Dashboard));
                // Finish only marks the activity for closing, so the StartActivity call after it
                // still runs from this instance.
                Finish();
                StartActivity(openAlervVehicle);
            }
        }

        /// <summary>
        /// Home toggles the drawer. The refresh action restarts this screen with both extras set to
        /// "ALERTSVEHICLELIST"; that value is neither "ALERTS" nor "INFOVIEW", so back from the
        /// restarted screen goes to Dashboard. The shared alert date is not reset, so the restart
        /// keeps the chosen day.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                if (mDrawerLayout.IsDrawerOpen(GravityCompat.Start))
                {
                    mDrawerLayout.CloseDrawer(GravityCompat.Start);
                }
                else
                {
                    mDrawerLayout.OpenDrawer(GravityCompat.Start);
                }
            }
            else if (id == Resource.Id.action_refresh)
            {

                    Intent refreshAlert = new Intent(this, typeof(vehiclelist_alerts));
                refreshAlert.PutExtra("BACK_CLICK", "ALERTSVEHICLELIST");
                refreshAlert.PutExtra("EXTRA_ORIGIN", "ALERTSVEHICLELIST");
                Finish();
                StartActivity(refreshAlert);
            }
            // The base handler is still called for every item, including the ones handled above,
            // and its result is returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows or hides drawer entries by privilege, and by whether there is more than one
        /// organisation or sub-country to switch to. All visibility changes come before the flag
        /// lookup, so a failure there leaves them applied. Any exception is swallowed.
        /// </summary>
        private void InitializeMenuItems()
        {
            try
            {
                IMenu nav_Menu = navigationView.Menu;
                navigationView.ItemIconTintList = null;
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mVehicleInfo, this, false))
                {
                    nav_Menu.FindItem(Resource.Id.nav_vehicleInfo).SetVisible(false);
                }
                else
                {
                    nav_Menu.FindItem(Resource.Id.nav_vehicleInfo).SetVisible(true);
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, false))
                {
                    nav_Menu.FindItem(Resource.Id.nav_alerts).SetVisible(false);
                }
                else
                {
                    nav_Menu.FindItem(Resource.Id.nav_alerts).SetVisible(true);
                }

                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mServiceMaintanance, this, false))
                {
                    nav_Menu.FindItem(Resource.Id.nav_service_mnt).SetVisible(false);
                }
                else
                {
                    nav_Menu.FindItem(Resource.Id.nav_service_mnt).SetVisible(true);
                }
                // A null list or a single organisation hides the switch entry; two or more show
                // it.
                if (SharedUtilityFunctions.gOrgList != null && SharedUtilityFunctions.gOrgList.Count > 1)
                {
                    nav_Menu.FindItem(Resource.Id.nav_switch_account).SetVisible(true);
                }
                else
                {
                    nav_Menu.FindItem(Resource.Id.nav_switch_account).SetVisible(false);
                }
                if (SharedUtilityFunctions.gsubCountryList != null && SharedUtilityFunctions.gsubCountryList.Count > 1)
                {
                    nav_Menu.FindItem(Resource.Id.nav_switch_country).SetVisible(true);
                    if (SharedUtilityFunctions.currentUser != null && SharedUtilityFunctions.currentUser.countryCode != null)
                    {
                        // Builds the flag drawable name from the lower-cased country code and
                        // looks it up by reflection on Resource.Drawable. An unknown code makes
                        // GetField return null, and the NullReferenceException that follows is
                        // caught below, leaving the default icon.
                        var resname = "ic_flag_" + SharedUtilityFunctions.currentUser.countryCode.ToLower();
                        var r = typeof(Resource.Drawable);
                        int imageid = (int)r.GetField(resname).GetValue(null);
                        nav_Menu.FindItem(Resource.Id.nav_switch_country).SetIcon(imageid);
                    }
                }
                else
                {
                    nav_Menu.FindItem(Resource.Id.nav_switch_country).SetVisible(false);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Maps the stored language code to its index in the language dialog: en 0, ar 1, fr 2, es
        /// 3, zh 4. Any other value, including an empty one, leaves lang_selected as it was, which
        /// is 0 on a new instance. The delay at the end holds back only this method's own
        /// completion, and OnCreate does not await it.
        /// </summary>
        public async void set_lang_selected()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            var lang = prefs.GetString("lang", "");
            if (lang == "en")
            {
                lang_selected = 0;
            }
            if (lang == "ar")
            {
                lang_selected = 1;
            }
            if (lang == "fr")
            {
                lang_selected = 2;
            }
            if (lang == "es")
            {
                lang_selected = 3;
            }
            if (lang == "zh")
            {
                lang_selected = 4;
            }
            await Task.Delay(3000);
        }
        /// <summary>
        /// Runs the action for the tapped drawer entry and then closes the drawer. An id not listed
        /// here only closes the drawer, and an exception from any action is logged and swallowed.
        /// </summary>
        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            try
            {
                switch (e.MenuItem.ItemId)
                {
                    case Resource.Id.nav_dashboard:
                        OpenDashboard();
                        break;

                    case Resource.Id.nav_service_mnt:
                        OpenServiceMenu();
                        break;
                    case Resource.Id.nav_vehicleInfo:
                        OpenVehicleInfo();
                        break;
                    case Resource.Id.nav_alerts:
                        ShowAlerts();
                        break;
                    case Resource.Id.nav_logout:
                        Logout();
                        break;
                    case Resource.Id.nav_switch_account:
                        SwitchAccount();
                        break;
                    case Resource.Id.nav_switch_country:
                        SwitchCountry();
                        break;
                    case Resource.Id.nav_feedback:
                        Feedback();
                        break;
                    case Resource.Id.nav_help:
                        Help();
                        break;
                    case Resource.Id.nav_aboutAVLView:
                        AboutUs();
                        break;
                    case Resource.Id.nav_lang:
                        OpenLanguageMenu();
                        break;
                }

                if (mDrawerLayout.IsDrawerOpen(GravityCompat.Start))
                {
                    mDrawerLayout.CloseDrawer(GravityCompat.Start);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }
        private void OpenDashboard()
        {
            SharedUtilityFunctions.alertSelectedDate = DateTime.Now; //Reset to today
            Intent intent = new Intent(this, typeof(Dashboard));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// The order of these four items is the contract with ServiceMenuAction, which reads the
        /// tapped position as 0 fuel log, 1 service log, 2 service reminder and 3 renewal reminder.
        /// The positive button only closes the dialog.
        /// </summary>
        private void OpenServiceMenu()
        {
            try
            {
                String[] items;
                items = new String[] {
                    this.Resources.GetString(Resource.String.fuel_log),
                    this.Resources.GetString(Resource.String.service_log),
                    this.Resources.GetString(Resource.String.service_reminder),
                    this.Resources.GetString(Resource.String.renewal_reminder)};
                Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetCancelable(true);
                builder.SetTitle(Resource.String.service_and_maintenance);
                builder.SetPositiveButton(Resource.String.cancel, (s, e) => { return; });
                builder.SetItems(items, ServiceMenuAction);
                builder.Show();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Exception occurred:" + e);
            }
        }
        /// <summary>
        /// For each position, checks the matching privilege and records it as the selected menu. If
        /// a current vehicle is set, it opens the target screen directly; if not, it opens the
        /// vehicle picker with an origin extra naming the chosen action. Without the privilege
        /// nothing is opened here.
        /// </summary>
        private void ServiceMenuAction(object sender, DialogClickEventArgs e)
        {
            try
            {
                if (e.Which == 0)
                {
                    if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sFuelLog, this, true))
                    {
                        SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sFuelLog;
                        if (SharedUtilityFunctions.gCurrentVehicle != null)
                        {
                            Intent intent = new Intent(this, typeof(FuelLogAdd));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(VehicleList_new));
                            intent.PutExtra("EXTRA_ORIGIN", "FUEL_ADD");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
                else if (e.Which == 1)
                {
                    if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceLog, this, true))
                    {
                        SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sServiceLog;
                        if (SharedUtilityFunctions.gCurrentVehicle != null)
                        {
                            Intent intent = new Intent(this, typeof(ServiceLogAdd));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(VehicleList_new));
                            intent.PutExtra("EXTRA_ORIGIN", "SERVICE_ADD");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
                else if (e.Which == 2)
                {
                    if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceReminder, this, true))
                    {
                        SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sServiceReminder;
                        if (SharedUtilityFunctions.gCurrentVehicle != null)
                        {
                            Intent intent = new Intent(this, typeof(ServiceReminderList));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(VehicleList_new));
                            intent.PutExtra("EXTRA_ORIGIN", "SERVICE_REMINDER");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
                else if (e.Which == 3)
                {
                    if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sRenewalReminder, this, true))
                    {
                        SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sRenewalReminder;
                        if (SharedUtilityFunctions.gCurrentVehicle != null)
                        {
                            Intent intent = new Intent(this, typeof(RenewalReminderList));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(VehicleList_new));
                            intent.PutExtra("EXTRA_ORIGIN", "RENEWAL_REMINDER");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred:" + ex);
            }
        }
        /// <summary>
        /// The alert date is reset only when a current vehicle exists; otherwise isCurrentVehicle
        /// has already moved the user to the vehicle picker.
        /// </summary>
        private void OpenVehicleInfo()
        {
            if (isCurrentVehicle())
            {
                SharedUtilityFunctions.alertSelectedDate = DateTime.Now; //Reset to today
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }
        }
        /// <summary>
        /// Not a pure check: when no vehicle is set, it finishes this screen and opens the vehicle
        /// picker before returning false.
        /// </summary>
        private bool isCurrentVehicle()
        {
            if (SharedUtilityFunctions.gCurrentVehicle != null)
            {
                return true;
            }
            else
            {
                loadSelectVehicle();
                return false;
            }
        }
        private void loadSelectVehicle()
        {
            Intent intent = new Intent(this, typeof(VehicleList_new));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Restarts this screen with EXTRA_ORIGIN "ALERTS" but no BACK_CLICK extra. back_click is
        /// then null on the new instance, so back goes to Dashboard.
        /// </summary>
        private void ShowAlerts()
        {
            try
            {
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, true))
                {
                    Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                    intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }
        /// <summary>
        /// Removes the push notification key, then clears shared state and stored preferences.
        /// FinishAffinity closes every activity in the task so back cannot return to signed-in
        /// screens, and then the login screen opens. An exception at any step is swallowed and
        /// leaves the user on this screen.
        /// </summary>
        private void Logout()
        {
            try
            {
                SharedLoginFunctions.removePushNotificationKey();
                SharedUtilityFunctions.Clear();
                SharedUtilityFunctions.ClearPrefs();
                Intent intent = new Intent(this, typeof(LoginUserName));
                FinishAffinity();
                StartActivity(intent);
            }
            catch (System.Exception)
            {
            }
        }

        private void SwitchAccount()
        {
            Intent switchAccount = new Intent(this, typeof(OrganizationPage));
            Finish();
            StartActivity(switchAccount);
        }
        private void SwitchCountry()
        {
            Intent switchAccount = new Intent(this, typeof(CountrySwitcher));
            Finish();
            StartActivity(switchAccount);
        }

        /// <summary>
        /// Passes "ALERTS" as the origin to the feedback screen.
        /// </summary>
        private void Feedback()
        {
            Intent switchAccount = new Intent(this, typeof(FeedBack));
            switchAccount.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(switchAccount);
        }
        /// <summary>
        /// Passes "ALERTS" as the origin to the help screen.
        /// </summary>
        private void Help()
        {
            Intent helpScreen = new Intent(this, typeof(HelpScreen));
            helpScreen.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(helpScreen);
        }

        /// <summary>
        /// Passes "ALERTS" as the origin to the about screen.
        /// </summary>
        private void AboutUs()
        {
            Intent aboutPage = new Intent(this, typeof(AboutUs));
            aboutPage.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(aboutPage);
        }

        /// <summary>
        /// Holds the shown language dialog so CloseDialog can dismiss it after a choice is made.
        /// </summary>
        Android.Support.V7.App.AlertDialog _dialog;

        /// <summary>
        /// Index of the highlighted language, 0 to 4. It has to stay in step with the item order in
        /// OpenLanguageMenu and the mappings in ChangeLanguage and set_lang_selected.
        /// </summary>
        int lang_selected;
        /// <summary>
        /// Lists the five languages in the index order used by lang_selected. Tapping one applies
        /// it at once through ChangeLanguage and then dismisses the dialog, so there is no confirm
        /// button.
        /// </summary>
        private void OpenLanguageMenu()
        {
            try
            {
                String[] items;

                items = new String[] { Resources.GetString(Resource.String.english), Resources.GetString(Resource.String.arabic),
                    Resources.GetString(Resource.String.french),Resources.GetString(Resource.String.spanish),Resources.GetString(Resource.String.chinese)};
                Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this, Resource.Style.AlertDialogCustom);
                builder.SetCancelable(true);

                builder.SetNegativeButton(Resource.String.cancel, (s, e) => { return; });

                builder.SetSingleChoiceItems(items, lang_selected, (sender, e) =>
                {
                    ChangeLanguage(sender, e);
                    CloseDialog();
                }); // index is the selectedIndex which will be highlighted by deafult. 
                _dialog = builder.Show();
                // Dialog buttons exist only after Show, so the cancel text colour can only be set
                // here.
                _dialog.GetButton((int)DialogButtonType.Negative).SetTextColor(Android.Graphics.Color.ParseColor("#5acaec"));
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred:" + ex);
            }
        }

        private void CloseDialog()
        {
            if (_dialog != null)
            {
                _dialog.Dismiss();
            }
        }

        /// <summary>
        /// Starts from the stored language code and replaces it by the tapped index; for example,
        /// index 2 gives "fr" and sets lang_selected to 2. An index outside 0 to 4 keeps the stored
        /// code. The code becomes the Java default locale, is saved to preferences and applied to
        /// the resources, and then the app restarts through Launcher with LANG_CHANGED set to "Y".
        /// Exceptions are swallowed.
        /// </summary>
        public void ChangeLanguage(object sender, Android.Content.DialogClickEventArgs e)
        {
            try
            {
                String defalutLang = "en";
                ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                defalutLang = prefs.GetString("lang", "");
                if (e.Which == 0)
                {
                    defalutLang = "en";
                    lang_selected = 0;
                }
                if (e.Which == 1)
                {
                    defalutLang = "ar";
                    lang_selected = 1;
                }
                if (e.Which == 2)
                {
                    defalutLang = "fr";
                    lang_selected = 2;
                }

                if (e.Which == 3)
                {
                    defalutLang = "es";
                    lang_selected = 3;
                }
                if (e.Which == 4)
                {
                    defalutLang = "zh";
                    lang_selected = 4;
                }
                // Setting the process-wide Java default locale affects locale-sensitive formatting
                // everywhere in the app, not only on this screen.
                Java.Util.Locale local = new Java.Util.Locale(defalutLang);
                Java.Util.Locale.Default = local;
                Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                config.Locale = local;
                SharedUtilityFunctions.lang = defalutLang;

                ISharedPreferencesEditor prefsEdit = prefs.Edit();
                prefsEdit.PutString("lang", SharedUtilityFunctions.lang);
                // Apply writes the preference in the background, and the in-memory value is
                // already updated when Launcher starts.
                prefsEdit.Apply();
                BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics); //Set the lang properties of app

                Intent switchAccount = new Intent(this, typeof(Launcher));
                switchAccount.PutExtra("LANG_CHANGED", "Y");
                Finish();
                StartActivity(switchAccount);
            }
            catch (System.Exception)
            {

            }
        }

        #region Drawer Menu Methodes
        /// <summary>
        /// Opens a date picker whose callback stores the day in the field and in shared state,
        /// updates the shown date and the request string, and fetches the list again. Keeping the
        /// day in shared state is what lets a restart from the refresh action, or a later visit,
        /// show the same day.
        /// </summary>
        private void ShowCalendar(object sender, EventArgs e)
        {

            try
            {
                DatePickerFragment frag = new DatePickerFragment(sDate =>
                {
                    selectedDate = sDate;
                    SharedUtilityFunctions.alertSelectedDate = sDate;
                    this.edtDate.Text = sDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    // This keeps the time of day of the picked value rather than forcing midnight
                    // the way OnCreate does. A value whose time part is 00:00:00 gives the same
                    // string shape as the one built in OnCreate.
                    date = selectedDate.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    FillVehicles();
                });
                frag.Show(this.FragmentManager, DatePickerFragment.TAG);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #endregion
        #region Internal Methodes
        /// <summary>
        /// A new progress dialog is created on every FillVehicles call.
        /// </summary>
        ProgressDialog mProgressDialog;
        //Widgets
        SwipeRefreshLayout pullToRefresh;
        private DrawerLayout mDrawerLayout;
        private NavigationView navigationView;
        private View navHeader;
        LinearLayout btn_close;

        /// <summary>
        /// Stores the tapped vehicle and its plateCode and vehicleName in shared state for
        /// Alerts_new. It also removes the stored "location_curr" preference before opening that
        /// screen. A row that yields null sends the user to Dashboard instead.
        /// </summary>
        private void lstVehicle_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var item = ObjectTypeHelper.Cast<VehicleAlertCount>(lstVehicle.GetItemAtPosition(e.Position));
                if (item != null)
                {
                    SharedUtilityFunctions.aCurrentVehicle = item;
                    SharedUtilityFunctions.alertCurrentVehicleId = item.plateCode;
                    SharedUtilityFunctions.alertCurrentVehicleName = item.vehicleName.ToString();

                    ISharedPreferencesEditor prefsEdit = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                    prefsEdit.Remove("location_curr");
                    prefsEdit.Apply();

                    Intent i = new Intent(this, typeof(Alerts_new));
                    Finish();
                    StartActivity(i);
                }
                else
                {
                    Intent i = new Intent(this, typeof(Dashboard));
                    Finish();
                    StartActivity(i);
                }


            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred:" + ex);
            }

        }
        /// <summary>
        /// The pull gesture only triggers PopulateVehicleList, which checks the network before
        /// fetching.
        /// </summary>
        private void PullToRefresh_Refresh(object sender, EventArgs e)
        {
            PopulateVehicleList();
        }
        /// <summary>
        /// Without a network connection it shows an error dialog and does not fetch. The pull
        /// spinner is stopped right away in both cases: FillVehicles is not awaited, and its own
        /// progress dialog covers the wait.
        /// </summary>
        public void PopulateVehicleList()
        {
            try
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", this.Resources.GetString(Resource.String.no_internet_connection), this.Resources.GetString(Resource.String.retry_net_connection), this);
                    
                }
                else
                {
                    FillVehicles();
                }
                pullToRefresh.Refreshing = false;
            }
            catch (System.Exception ex)
            {
                String st = ex.Message;
                System.Console.WriteLine("Exception occurred:" + ex);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Resets the static counter shared by all instances once this one is destroyed.
            resumeCount = 0;
        }
        /// <summary>
        /// Chooses the back target from back_click: "ALERTS" opens Alerts_new, "INFOVIEW" opens
        /// Vehicle_Info_Init, and anything else, including null, opens Dashboard. The base handling
        /// runs first, and the Finish and StartActivity calls after it still open the chosen
        /// screen.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (back_click == "ALERTS")
            {
                Intent alertsint = new Intent(this, typeof(Alerts_new));
                Finish();
                StartActivity(alertsint);
            }
            else if (back_click == "INFOVIEW")
            {
                Intent dashboard = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(dashboard);
            }
            else
            {
                Intent dashboard = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(dashboard);
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Shows a progress dialog that cannot be cancelled, then awaits the alert counts for the
        /// date string. The counts are sorted highest first before the dialog is dismissed. A
        /// non-empty result replaces the adapter and shows the list, and an empty one binds an
        /// empty adapter and shows the message view instead. A null result returns without
        /// rebinding, so the previous rows stay. Exceptions are swallowed.
        /// </summary>
        private async void FillVehicles()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.loadingVehicles));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                //ordering the vehicle list with alerts
                vehicleList = await AVLViewAPI.GetAllVehiclesWithAlertCount(date);

                // Sorting by alertCount descending turns counts 3, 0, 7 into 7, 3, 0, and equal
                // counts keep the API order because OrderByDescending is stable. The null check
                // keeps the LINQ call from throwing when the API returns nothing.
                if(vehicleList!=null)
                vehicleList = vehicleList.OrderByDescending(o => o.alertCount).ToList();


                mProgressDialog.Dismiss();

                if (this.vehicleList == null){
                    return;
                }

                if (this.vehicleList != null && this.vehicleList.Count > 0)
                {

                    adpt = new AlertVehicleListAdapter(this.vehicleList, this);
                    lstVehicle.Adapter = adpt;
                    map_track.Visibility = ViewStates.Invisible;
                    lstVehicle.Visibility = ViewStates.Visible;
                }
                else
                {
                    adpt = new AlertVehicleListAdapter(this.vehicleList, this);
                    lstVehicle.Adapter = adpt;
                    // ListView shows the empty view whenever its adapter has zero items, which is
                    // how the message appears for a day with no vehicles.
                    lstVehicle.EmptyView = this.FindViewById(Resource.Id.relMsg);

                    txtBlankSlateText.Text = blankMsg;

                }
            }
            catch (System.Exception)
            {
            }

        }
        #endregion
        #region Local Methodes
        /// <summary>
        /// Inflates the action bar menu that holds the search and refresh items. The search view is
        /// connected to this activity's searchable configuration, and every text change filters the
        /// list.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.Vehiclelist_actionBar, menu);
            searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.asearch)).JavaCast<Android.Support.V7.Widget.SearchView>();

            // Assumes current activity is the searchable activity
            var manager = (SearchManager)GetSystemService(Context.SearchService);

            searchView.SetSearchableInfo(manager.GetSearchableInfo(this.ComponentName));
            searchView.Focusable = true;
            searchView.QueryTextChange += SearchView_QueryTextChange;
            return true;
        }
        bool needZoom = true;
        private int position = -1;
        /// <summary>
        /// Builds a fresh adapter on every keystroke from the full vehicleList, so deleting
        /// characters widens the results again. Matching is a case-insensitive substring test on
        /// vehicleName. For example, "ab" matches "Cab 12", and an empty query matches every
        /// vehicle because Contains with an empty string is true.
        /// </summary>
        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            if (vehicleList != null)
            {
                AlertVehicleListAdapter adapter = new AlertVehicleListAdapter(vehicleList.Where(c => c.vehicleName.ToLower().Contains(e.NewText.ToLower())).ToList(), this);
                lstVehicle.Adapter = adapter;
                lstVehicle.EmptyView = this.FindViewById(Resource.Id.relMsg);
            }
            else
            {
                // With no fetched list there is nothing to filter, so only the empty-state view is
                // set.
                lstVehicle.EmptyView = this.FindViewById(Resource.Id.relMsg);
            }
        }
        #endregion
    }
}
