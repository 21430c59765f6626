/*
 * Shows the alert detail records for one vehicle, alert key and day, fetched through
 * VehicleAPI.getAlertDetails into a ListView, and hosts a navigation drawer that leads to other
 * screens. OnCreate reads the intent extras, wires the controls and the privilege-filtered drawer
 * items, then loads today's records. Picking a day in the calendar sets the date fields and runs
 * the same load again. The fields vehId, keyId and date are the shared query state read by
 * FillDetails, while origin and gparent decide where Back and the close button return. Most
 * navigation methods call Finish before StartActivity, so this screen is dropped rather than kept
 * beneath the next one.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using System.Threading.Tasks;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using System.Globalization;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace App4.Screens
{
    /// <summary>
    /// The label is empty, so the visible title comes from toolbar_title, which InitControls fills
    /// from the alert name. The screen is locked to portrait.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AlertDetails : AppCompatActivity
    {
        private DrawerLayout mDrawerLayout;
        private NavigationView navigationView;
        private View navHeader;
        private ListView lvAlertDetails;
        private TextView toolbar_subtitle, toolbar_title;
        /// <summary>
        /// Parsed from the EXTRA_VEH_ID string extra. A value above 0 names a single vehicle; 0 or
        /// less makes the subtitle show the all-vehicles text.
        /// </summary>
        private long vehId;
        /// <summary>
        /// When origin is "PUSH", Back and close go to Dashboard; any other value, including null,
        /// returns to Alerts_new with gparent passed on as its origin.
        /// </summary>
        private string alertName, origin;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// date is the query day in yyyy-MM-dd form sent with keyId to getAlertDetails. It starts
        /// as today and is replaced whenever the calendar returns a pick.
        /// </summary>
        private string date, keyId;
        AlertDetailsAdapter adapter;
        /// <summary>
        /// selectedDate is only written by the calendar callback and then formatted into date;
        /// nothing reads it back later.
        /// </summary>
        DateTime selectedDate;
        string selectedDateStr;
        private TextView edtDate;
        private LinearLayout llDate, btn_close;
        /// <summary>
        /// lang_selected is an index from 0 to 4 into the language list built in OpenLanguageMenu.
        /// It stays 0 when the stored code is empty or unknown, so English is pre-checked.
        /// </summary>
        int lang_selected;
        string gparent;
        /// <summary>
        /// Kept so that CloseDialog can dismiss the language dialog right after an item is picked.
        /// </summary>
        AlertDialog _dialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The whole setup is wrapped so that any failure is only logged. The screen then stays
            // in whatever partial state it reached, for example with no list loaded.
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.AlertDetails);
                Android.Support.V7.Widget.Toolbar toolbar;
                toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                navigationView = FindViewById<NavigationView>(Resource.Id.NavigationView);
                mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.DrawerLayout);
                // A transparent scrim leaves the content behind an open drawer undimmed.
                mDrawerLayout.SetScrimColor(Android.Graphics.Color.Transparent);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The up indicator is replaced with a back icon, but OnOptionsItemSelected uses
                // the home item to open and close the drawer rather than to go back.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);
                Intent intent = Intent;
                // Convert.ToInt64 turns a missing (null) extra into 0, which is then treated as
                // all vehicles. A non-numeric string throws, and the catch below then skips the
                // rest of the setup.
                vehId = System.Convert.ToInt64(intent.GetStringExtra("EXTRA_VEH_ID"));
                alertName = intent.GetStringExtra("EXTRA_ALERT_NAME");
                keyId = intent.GetStringExtra("EXTRA_KEY_ID");
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                gparent = intent.GetStringExtra("EXTRA_GPARENT");
                // InvariantCulture keeps the query date in Western digits and the fixed pattern,
                // whatever locale the app has switched to.
                date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The order matters here. InitControls reads alertName and vehId, so the extras
                // must be read first. FillDetails needs lvAlertDetails from InitControls before it
                // can attach an adapter.
                InitControls();
                InitializeMenuItems();
                ISharedPreferences mPrefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;
                if (vehId > 0 && SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    toolbar_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
                // FillDetails is async void, so OnCreate continues into set_lang_selected while
                // the request is still pending.
                FillDetails();
                set_lang_selected();

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        /// <summary>
        /// Maps the stored "lang" preference code to the index used by the language dialog. For
        /// example, "fr" gives 2. An unmatched code leaves the previous value. The index is
        /// assigned before the await, so the delay has no effect on the value callers see.
        /// </summary>
        public async void set_lang_selected()
        {
            string lang = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext).GetString("lang", "");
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
        /// Dispatches a drawer pick by menu item id. Whatever the pick, the drawer is then closed
        /// if it is open. Ids not listed only close the drawer. Most targets also finish this
        /// activity.
        /// </summary>
        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            try
            {
                int id = e.MenuItem.ItemId;
                switch (id)
                {
                    case Resource.Id.id_dashboard:
                        OpenDashboard();
                        break;
                    case Resource.Id.id_servicemenu:
                        OpenServiceMenu();
                        break;
                    case Resource.Id.id_info:
                        OpenVehicleInfo();
                        break;
                    case Resource.Id.id_alerts:
                        ShowAlerts();
                        break;
                    case Resource.Id.id_logout:
                        Logout();
                        break;
                    case Resource.Id.id_switch_account:
                        SwitchAccount();
                        break;
                    case Resource.Id.id_switch_country:
                        SwitchCountry();
                        break;
                    case Resource.Id.id_feedback:
                        Feedback();
                        break;
                    case Resource.Id.id_help:
                        Help();
                        break;
                    case Resource.Id.id_about_us:
                        AboutUs();
                        break;
                    case Resource.Id.id_language:
                        OpenLanguageMenu();
                        break;
                }
                if (mDrawerLayout.IsDrawerOpen(GravityCompat.Start))
                {
                    mDrawerLayout.CloseDrawer(GravityCompat.Start);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflates the toolbar action items. Returning true makes them show; clicks arrive in
            // OnOptionsItemSelected.
            this.MenuInflater.Inflate(Resource.Menu.Dashboard_Actions, menu);
            return true;
        }

        /// <summary>
        /// Sets each drawer item's visibility from the current privileges and global lists. Every
        /// branch sets visible or hidden explicitly, so the result does not depend on the XML
        /// defaults.
        /// </summary>
        private void InitializeMenuItems()
        {
            try
            {
                IMenu nav_menu = navigationView.Menu;
                // Clearing the tint list lets the drawer icons keep their own colours instead of a
                // uniform tint.
                navigationView.ItemIconTintList = null;
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mVehicleInfo, this, false))
                {
                    nav_menu.FindItem(Resource.Id.id_info).SetVisible(false);
                }
                else
                {
                    nav_menu.FindItem(Resource.Id.id_info).SetVisible(true);
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, false))
                {
                    nav_menu.FindItem(Resource.Id.id_alerts).SetVisible(false);
                }
                else
                {
                    nav_menu.FindItem(Resource.Id.id_alerts).SetVisible(true);
                }

                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mServiceMaintanance, this, false))
                {
                    nav_menu.FindItem(Resource.Id.id_servicemenu).SetVisible(false);
                }
                else
                {
                    nav_menu.FindItem(Resource.Id.id_servicemenu).SetVisible(true);
                }
                // Switch account is offered only when more than one organisation is loaded; a null
                // list or one of size 0 or 1 hides it.
                if (SharedUtilityFunctions.gOrgList != null && SharedUtilityFunctions.gOrgList.Count > 1)
                {
                    nav_menu.FindItem(Resource.Id.id_switch_account).SetVisible(true);
                }
                else
                {
                    nav_menu.FindItem(Resource.Id.id_switch_account).SetVisible(false);
                }
                // Switch country follows the same rule with the sub-country list. When it is
                // shown, its icon is set to the user's country flag.
                if (SharedUtilityFunctions.gsubCountryList != null && SharedUtilityFunctions.gsubCountryList.Count > 1)
                {
                    nav_menu.FindItem(Resource.Id.id_switch_country).SetVisible(true);
                    if (SharedUtilityFunctions.currentUser != null && SharedUtilityFunctions.currentUser.countryCode != null)
                    {
                        // The drawable name is built from the lower-cased country code; for
                        // example, "AE" becomes ic_flag_ae.
                        string imgName = "ic_flag_" + SharedUtilityFunctions.currentUser.countryCode.ToLower();
                        // The drawable is looked up by reflection on the generated
                        // Resource.Drawable class. If no field has that name, GetField returns
                        // null and the resulting exception is swallowed by the empty catch,
                        // leaving the icon from the menu resource.
                        int resourceID = (int)typeof(Resource.Drawable).GetField(imgName).GetValue(null);
                        nav_menu.FindItem(Resource.Id.id_switch_country).SetIcon(resourceID);
                    }
                }
                else
                {
                    nav_menu.FindItem(Resource.Id.id_switch_country).SetVisible(false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the records for the current vehId, date and keyId. A non-cancelable spinner blocks
        /// input while it waits. Each call builds a new dialog and a new adapter, so a calendar
        /// pick replaces the whole list.
        /// </summary>
        private async void FillDetails()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_text));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // The await resumes on the UI thread, so the dialog and list can be touched
                // directly afterwards.
                List<KeyValuePair> details = await VehicleAPI.getAlertDetails(System.Convert.ToInt64(vehId), date, keyId);
                mProgressDialog.Dismiss();
                // When details is null, no adapter is attached, and the empty view is still
                // registered so the placeholder shows.
                if (details != null)
                {
                    adapter = new AlertDetailsAdapter(this, details);
                    lvAlertDetails.Adapter = adapter;
                    // ListView shows this view instead of rows whenever the adapter is missing or
                    // has no items.
                    lvAlertDetails.EmptyView = FindViewById(Resource.Id.emptyList);
                }
                else
                {
                    lvAlertDetails.EmptyView = FindViewById(Resource.Id.emptyList);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Opens a date picker. Its callback stores the pick as display text for edtDate and as the
        /// yyyy-MM-dd query string, then reloads the list with that date.
        /// </summary>
        void ShowCalendar()
        {
            DatePickerFragment frag = new DatePickerFragment(delegate (DateTime sdate)
            {
                selectedDate = sdate;
                // Same "MMM dd, yyyy" display pattern that InitControls uses for today, so the
                // field looks the same before and after a pick.
                edtDate.Text = sdate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                date = selectedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                FillDetails();
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);

        }
        /// <summary>
        /// Finds the views, then fills the title, date text and subtitle from the extras already
        /// read in OnCreate. It also hooks the close button.
        /// </summary>
        private void InitControls()
        {
            try
            {
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbar_title);
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                lvAlertDetails = FindViewById<ListView>(Resource.Id.lvAlertDetails);
                edtDate = FindViewById<TextView>(Resource.Id.edtDate);
                llDate = FindViewById<LinearLayout>(Resource.Id.llDate);
                btn_close = FindViewById<LinearLayout>(Resource.Id.btn_close);
                // A null divider removes the separator lines between rows.
                lvAlertDetails.Divider = null;
                edtDate.Text = DateTime.Now.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                toolbar_title.Text = alertName;
                if (vehId > 0)
                {
                    if (SharedUtilityFunctions.gCurrentVehicle != null)
                    {
                        toolbar_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                    }
                }
                else
                {
                    toolbar_subtitle.Text = Resources.GetString(Resource.String.all_vehicles);
                }
                btn_close.Click += Btn_Close_Click;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Back first closes an open drawer. Only when the drawer is closed does it leave, to the
        /// same targets as the close button.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mDrawerLayout.IsDrawerOpen(GravityCompat.Start))
            {
                mDrawerLayout.CloseDrawer(GravityCompat.Start);
            }
            else
            {
                // A screen opened from a push notification has no alerts list behind it, so it
                // goes to Dashboard instead.
                if (origin != null && origin == "PUSH")
                {
                    var intent = new Intent(this, typeof(Dashboard));
                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    var intent = new Intent(this, typeof(Alerts_new));
                    // gparent is handed back as EXTRA_ORIGIN, so Alerts_new gets the origin it was
                    // opened with before coming here.
                    intent.PutExtra("EXTRA_ORIGIN", gparent);
                    Finish();
                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Mirrors the leaving branch of OnBackPressed; both handlers must change together to keep
        /// Back and close consistent.
        /// </summary>
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            if (origin != null && origin == "PUSH")
            {
                var intent = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(intent);
            }
            else
            {
                var intent = new Intent(this, typeof(Alerts_new));
                intent.PutExtra("EXTRA_ORIGIN", gparent);
                Finish();
                StartActivity(intent);
            }
        }

        private void SwitchCountry()
        {
            var intent = new Intent(this, typeof(CountrySwitcher));
            Finish();
            StartActivity(intent);
        }

        private void SwitchAccount()
        {
            var intent = new Intent(this, typeof(OrganizationPage));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Shows a single-choice language list with the current language pre-checked. The string
        /// order must match the indices used in ChangeLanguage and set_lang_selected: en, ar, fr,
        /// es, zh.
        /// </summary>
        private void OpenLanguageMenu()
        {
            try
            {
                string[] langlist = { Resources.GetString(Resource.String.english), Resources.GetString(Resource.String.arabic), Resources.GetString(Resource.String.french), Resources.GetString(Resource.String.spanish), Resources.GetString(Resource.String.chinese) };
                AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this, Resource.Style.AlertDialogStyleCustom);
                dialogBuilder.SetCancelable(true);
                dialogBuilder.SetNegativeButton(Resources.GetString(Resource.String.cancel), delegate { });
                // A tap applies the language at once, with no confirm step, and then dismisses the
                // dialog.
                dialogBuilder.SetSingleChoiceItems(langlist, lang_selected, (object sender, DialogClickEventArgs e) =>
                {
                    ChangeLanguage(sender, e);
                    CloseDialog();
                });
                _dialog = dialogBuilder.Show();
                // Buttons exist only once the dialog is shown, so the Cancel colour is set after
                // Show.
                _dialog.GetButton((int)(DialogButtonType.Negative)).SetTextColor(Color.ParseColor("#5acaec"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }

        void CloseDialog()
        {
            if (_dialog != null)
            {
                _dialog.Dismiss();
            }
        }

        /// <summary>
        /// Turns the tapped index into a language code and stores it in the "lang" preference and
        /// SharedUtilityFunctions.lang. It then updates the locale and restarts the app through
        /// Launcher. For example, index 3 gives "es" and lang_selected 3.
        /// </summary>
        public void ChangeLanguage(object sender, DialogClickEventArgs e)
        {
            try
            {
                string languageCode = "en";
                ISharedPreferences mPrefs = PreferenceManager.GetDefaultSharedPreferences(this.ApplicationContext);
                // The stored code overwrites the "en" start value. An index outside 0 to 4
                // therefore keeps the current preference rather than forcing English.
                languageCode = mPrefs.GetString("lang", "");
                if (e.Which == 0)
                {
                    languageCode = "en";
                    lang_selected = 0;
                }
                if (e.Which == 1)
                {
                    languageCode = "ar";
                    lang_selected = 1;
                }
                if (e.Which == 2)
                {
                    languageCode = "fr";
                    lang_selected = 2;
                }
                if (e.Which == 3)
                {
                    languageCode = "es";
                    lang_selected = 3;
                }
                if (e.Which == 4)
                {
                    languageCode = "zh";
                    lang_selected = 4;
                }
                Java.Util.Locale locale = new Java.Util.Locale(languageCode);
                Java.Util.Locale.Default = locale;
                // The new Configuration carries only the chosen locale. UpdateConfiguration
                // applies it to this context's resources before the restart.
                Configuration config = new Configuration();
                config.Locale = locale;
                SharedUtilityFunctions.lang = languageCode;
                var editor = mPrefs.Edit();
                editor.PutString("lang", SharedUtilityFunctions.lang);
                // Apply writes the preference in the background; the in-memory SharedPreferences
                // already holds the new value for Launcher to read.
                editor.Apply();
                BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);
                var intent = new Intent(this, typeof(Launcher));
                // LANG_CHANGED "Y" tells Launcher that this start comes from a language switch.
                intent.PutExtra("LANG_CHANGED", "Y");
                Finish();
                StartActivity(intent);
            }
            catch (Exception)
            {

            }
        }

        private void OpenDashboard()
        {
            var intent = new Intent(this, typeof(Dashboard));
            Finish();
            StartActivity(intent);
        }

        private void Feedback()
        {
            var intent = new Intent(this, typeof(FeedBack));
            // "ALERTS" tells the opened screen which area it was reached from. Help, AboutUs and
            // Plans pass the same tag.
            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(intent);
        }

        private void Help()
        {
            var intent = new Intent(this, typeof(HelpScreen));
            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(intent);
        }

        private void AboutUs()
        {
            var intent = new Intent(this, typeof(AboutUs));
            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(intent);
        }


        /// <summary>
        /// Opens the live map when a vehicle is selected. Otherwise it opens the vehicle list
        /// tagged MAPVIEW, so the map can follow once a vehicle is chosen.
        /// </summary>
        private void Mapview()
        {
            try
            {
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    var intent = new Intent(this, typeof(MapInfoLive));
                    Finish();
                    StartActivity(intent);
                }
                else
                {
                    var intent = new Intent(this, typeof(VehicleList_new));
                    intent.PutExtra("EXTRA_ORIGIN", "MAPVIEW");
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// isCurrentVehicle already navigates to the vehicle list when none is selected, so nothing
        /// more is done here in that case.
        /// </summary>
        private void OpenVehicleInfo()
        {
            if (isCurrentVehicle())
            {
                var intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }
        }

        private void Plans()
        {
            var intent = new Intent(this, typeof(MyPlans));
            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Removes the push key and clears the shared state and stored preferences, then opens the
        /// user-name login screen.
        /// </summary>
        private void Logout()
        {
            try
            {
                SharedLoginFunctions.removePushNotificationKey();
                SharedUtilityFunctions.Clear();
                SharedUtilityFunctions.ClearPrefs();
                var intent = new Intent(this, typeof(LoginUserName));
                // FinishAffinity closes this activity and those below it in the task, so Back from
                // the login screen cannot return into the signed-in screens.
                FinishAffinity();
                StartActivity(intent);
            }
            catch (Exception)
            {
            }
        }

        private void ShowAlerts()
        {
            try
            {
                // Unlike InitializeMenuItems, this check passes true as the third argument to
                // hasPrivilege. If it fails, nothing happens here.
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, true))
                {
                    if (SharedUtilityFunctions.gCurrentVehicle != null)
                    {
                        var intent = new Intent(this, typeof(Alerts_new));
                        // ALERTDET marks that the alerts list was reached from this detail screen.
                        intent.PutExtra("EXTRA_ORIGIN", "ALERTDET");
                        Finish();
                        StartActivity(intent);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(VehicleList_new));
                        intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                        Finish();
                        StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }
        }
        /// <summary>
        /// Lists four service actions. Their order sets the indices 0 to 3 that ServiceMenuAction
        /// checks. Cancel is placed on the positive button slot and only closes the dialog.
        /// </summary>
        private void OpenServiceMenu()
        {
            try
            {
                string[] menuList = { Resources.GetString(Resource.String.fuel_logs), Resources.GetString(Resource.String.services), Resources.GetString(Resource.String.service_reminders), Resources.GetString(Resource.String.reminders) };
                AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this);
                dialogBuilder.SetCancelable(true);
                dialogBuilder.SetTitle(Resources.GetString(Resource.String.service_menu));
                dialogBuilder.SetPositiveButton(Resources.GetString(Resource.String.cancel), delegate { });
                dialogBuilder.SetItems(menuList, ServiceMenuAction);
                dialogBuilder.Show();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }
        /// <summary>
        /// Each index checks its privilege and records the choice in
        /// SharedUtilityFunctions.selectedMenu. It then opens the target screen, or the vehicle
        /// list when no vehicle is selected. The origin tag names the pending action, for example
        /// FUEL_ADD for index 0.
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
                            var intent = new Intent(this, typeof(FuelLogAdd));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(VehicleList_new));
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
                            var intent = new Intent(this, typeof(ServiceLogAdd));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(VehicleList_new));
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
                            var intent = new Intent(this, typeof(ServiceReminderList));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(VehicleList_new));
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
                            var intent = new Intent(this, typeof(RenewalReminderList));
                            intent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(intent);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(VehicleList_new));
                            intent.PutExtra("EXTRA_ORIGIN", "RENEWAL_REMINDER");
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }

        /// <summary>
        /// This is not a pure check. On false it has already finished this activity and started the
        /// vehicle list, so callers must not start another screen.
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
            var intent = new Intent(this, typeof(VehicleList_new));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// The home item toggles the drawer, and the calendar action opens the date picker. Any
        /// other item falls through to the base handling, whose result is returned.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                if (mDrawerLayout.IsDrawerOpen(GravityCompat.Start))
                    mDrawerLayout.CloseDrawer(GravityCompat.Start);
                else
                    mDrawerLayout.OpenDrawer(GravityCompat.Start);
            }
            else if (id == Resource.Id.ic_calendar)
            {
                ShowCalendar();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
