/*
 * Shows the alerts set for one vehicle on a chosen date, and opens the detail screen for a tapped
 * alert or for an incoming push message. OnCreate binds the views and the saved date
 * (InitControls), copies any push extras from the launch intent into
 * SharedUtilityFunctions.pushMessage, and then calls fillAlerts. If a push message is pending,
 * fillAlerts jumps straight to AlertDetails_New; otherwise it loads the alerts from VehicleAPI and
 * sorts them. oAlertsD holds that full sorted list, and the search box filters it into a fresh
 * adapter on each keystroke. Most state is shared through static SharedUtilityFunctions fields,
 * and every navigation finishes this activity before starting the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Preferences;

using App4.AVLViewShared.Data;
using App4.ModelAdapter;
using App4.AVLViewShared.Service;
using App4.AVLViewShared.Model;
using App4.Utils;
using Exception = System.Exception;
using Android.Runtime;
using Application = Android.App.Application;

namespace App4.Screens
{
    /// <summary>
    /// Portrait-only activity with no built-in action bar; its toolbar is installed as the support
    /// action bar in OnCreate.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Alerts_new : AppCompatActivity
    {
        Android.Support.V7.Widget.SearchView searchView;
        /// <summary>
        /// Empty KeyValuePair list; the AlertSearch predicate below works on this element type.
        /// </summary>
        List<App4.AVLViewShared.Model.KeyValuePair> oAlerts = new List<App4.AVLViewShared.Model.KeyValuePair>();
        /// <summary>
        /// Alerts for vehId on the current date, sorted by alertCount from high to low. It stays
        /// null until a load succeeds, and the search filter and item taps read from it.
        /// </summary>
        List<Alert> oAlertsD;


        DrawerLayout mDrawerLayout;
        NavigationView navigationView;
        View navHeader;
        TextView toolbar_title;
        ListView lvAlertList;
        LinearLayout btn_close;
        TextView txtvehiclename;
        ProgressDialog mProgressDialog;
        AlertListAdapter_New adapter;
        BroadcastReceiver_new mRegistrationBroadcastReceiver;
        /// <summary>
        /// Vehicle id sent to the API and to the detail screen. It comes from
        /// SharedUtilityFunctions.alertCurrentVehicleId, or from the first part of a dashed push
        /// vid.
        /// </summary>
        string vehId;
        /// <summary>
        /// EXTRA_ORIGIN of the launching intent. The value "INFOVIEW" makes the close button and
        /// back press return a result instead of starting another screen.
        /// </summary>
        string origin;
        private int lang_selected;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The layout must be set before InitControls, because every FindViewById call
                // depends on it.
                SetContentView(Resource.Layout.layout_alerts_new);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

                toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
                // Set the icon in the code
                toolbar.SetNavigationIcon(Resource.Drawable.global_back);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The toolbar back arrow always goes to vehiclelist_alerts, even when origin is
                // "INFOVIEW".
                toolbar.NavigationClick += Toolbar_NavigationClick;


                // Marks alerts as the current menu section in shared state for other screens.
                SharedUtilityFunctions.menu_origin = "ALERTS";

                // Initialize our controls from the FindViewById result
                InitControls();

                // This must run before fillAlerts so that a push message in the launch intent is
                // already in pushMessage when fillAlerts checks for it.
                HandleNotification();

                mRegistrationBroadcastReceiver = new BroadcastReceiver_new();
                // Each broadcast this receiver delivers is passed on to HandlePushNotification.
                mRegistrationBroadcastReceiver.Receive += (sender, e) => {
                    HandlePushNotification(e.Intent);
                };
                // fillAlerts is async void, so it runs up to its first await and returns. The
                // origin and vehicle-name lines below therefore run while the request is still in
                // flight.
                fillAlerts();


                var gParent = Intent.GetStringExtra("EXTRA_ORIGIN");
                origin = gParent;

                // The vehicle name is read from shared state, not from the intent.
                txtvehiclename.Text = SharedUtilityFunctions.alertCurrentVehicleName;
                set_lang_selected();

            }
            catch (Exception e)
            {
                // Any failure during setup is only logged, which can leave the screen partly
                // initialised.
                System.Console.WriteLine(e.Message);
            }


        }

        /// <summary>
        /// Finishes this screen and opens the alerts vehicle list.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent i = new Intent(this, typeof(vehiclelist_alerts));

            Finish();
            StartActivity(i);
        }
        /// <summary>
        /// Maps the stored "lang" preference (en, ar, fr, es, zh) to an index from 0 to 4. Any
        /// other value leaves lang_selected at its current value, which is 0 on first use.
        /// </summary>
        public async void set_lang_selected()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            string lang = prefs.GetString("lang", "");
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
        /// Copies the push payload from the launch intent into shared state, but only when
        /// "message" is non-empty. A plain launch therefore leaves any earlier pushMessage
        /// untouched.
        /// </summary>
        private void HandleNotification()
        {
            try
            {
                Intent intent = this.Intent;
                string message = intent.GetStringExtra("message");
                string vehicleId = intent.GetStringExtra("vid");

                if (!string.IsNullOrEmpty(message))
                {
                    SharedUtilityFunctions.pushMessage = new PushMessage();
                    SharedUtilityFunctions.pushMessage.message = message;
                    SharedUtilityFunctions.pushMessage.vid = vehicleId;
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Runs for each broadcast: vibrates for 200 ms and overwrites pushMessage with the new
        /// message and vid. It does not reload the list, so the message waits until the next
        /// fillAlerts call.
        /// </summary>
        private void HandlePushNotification(Intent intent)
        {
            if (intent != null)
            {
                var message = intent.GetStringExtra("message");
                var vehicleId = intent.GetStringExtra("vid");

                var v = (Vibrator)GetSystemService(Context.VibratorService);
                v.Vibrate(200);

                SharedUtilityFunctions.pushMessage = new PushMessage();
                SharedUtilityFunctions.pushMessage.message = message;
                SharedUtilityFunctions.pushMessage.vid = vehicleId;
            }
        }


       
        /// <summary>
        /// Opens the live map when a current vehicle is set. Otherwise it opens the vehicle list
        /// tagged "MAPVIEW".
        /// </summary>
        private void Mapview()
        {
            try
            {
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    Intent newIntent = new Intent(this, typeof(MapInfoLive));
                    Finish();
                    StartActivity(newIntent);
                }
                else
                {
                    Intent newIntent = new Intent(this, typeof(VehicleList_new));
                    newIntent.PutExtra("EXTRA_ORIGIN", "MAPVIEW");
                    Finish();
                    StartActivity(newIntent);
                }
            }
            catch (Exception e)
            {

            }
        }

       

        /// <summary>
        /// Opens the plans screen tagged with "ALERTS" as its origin.
        /// </summary>
        private void Plans()
        {
            Intent newIntent = new Intent(this, typeof(MyPlans));
            newIntent.PutExtra("EXTRA_ORIGIN", "ALERTS");
            Finish();
            StartActivity(newIntent);
        }

        /// <summary>
        /// Handles a dialog choice by index: 0 fuel log, 1 service log, 2 service reminder, 3
        /// renewal reminder. Each branch checks the privilege, records selectedMenu, and opens the
        /// target screen when a current vehicle is set. Otherwise it opens the vehicle list with an
        /// origin naming the requested action. Any other index does nothing.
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
                            Intent newIntent = new Intent(this, typeof(FuelLogAdd));
                            newIntent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(newIntent);
                        }
                        else
                        {
                            Intent newIntent = new Intent(this, typeof(VehicleList_new));
                            newIntent.PutExtra("EXTRA_ORIGIN", "FUEL_ADD");
                            Finish();
                            StartActivity(newIntent);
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
                            Intent newIntent = new Intent(this, typeof(ServiceLogAdd));
                            newIntent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(newIntent);
                        }
                        else
                        {
                            Intent newIntent = new Intent(this, typeof(VehicleList_new));
                            newIntent.PutExtra("EXTRA_ORIGIN", "SERVICE_ADD");
                            Finish();
                            StartActivity(newIntent);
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
                            Intent newIntent = new Intent(this, typeof(ServiceReminderList));
                            newIntent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(newIntent);
                        }
                        else
                        {
                            Intent newIntent = new Intent(this, typeof(VehicleList_new));
                            newIntent.PutExtra("EXTRA_ORIGIN", "SERVICE_REMINDER");
                            Finish();
                            StartActivity(newIntent);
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
                            Intent newIntent = new Intent(this, typeof(RenewalReminderList));
                            newIntent.PutExtra("EXTRA_ORIGIN", "ALERTS");
                            Finish();
                            StartActivity(newIntent);
                        }
                        else
                        {
                            Intent newIntent = new Intent(this, typeof(VehicleList_new));
                            newIntent.PutExtra("EXTRA_ORIGIN", "RENEWAL_REMINDER");
                            Finish();
                            StartActivity(newIntent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred:" + ex);
            }
        }

        /// <summary>
        /// Returns true when a current vehicle is set. Otherwise it leaves for the vehicle list,
        /// finishing this screen, and returns false, so callers should stop after a false result.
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
            Intent newIntent = new Intent(this, typeof(VehicleList_new));
            Finish();
            StartActivity(newIntent);
        }

        /// <summary>
        /// Shows or hides navigation entries. The three feature entries follow their privileges.
        /// The group entry appears only with more than one organisation, and the country entry only
        /// with more than one sub-country.
        /// </summary>
        private void InitializeMenuItems()
        {
            try
            {
                IMenu menu = navigationView.Menu;
                // A null tint list keeps the menu icons in their own colours instead of a uniform
                // tint.
                navigationView.ItemIconTintList = null;
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mVehicleInfo, this, false))
                {
                    menu.FindItem(Resource.Id.nav_vehicleinfo).SetVisible(false);
                }
                else
                {
                    menu.FindItem(Resource.Id.nav_vehicleinfo).SetVisible(true);
                }

                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, false))
                {
                    menu.FindItem(Resource.Id.nav_alerts).SetVisible(false);
                }
                else
                {
                    menu.FindItem(Resource.Id.nav_alerts).SetVisible(true);
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mServiceMaintanance, this, false))
                {
                    menu.FindItem(Resource.Id.nav_service).SetVisible(false);
                }
                else
                {
                    menu.FindItem(Resource.Id.nav_service).SetVisible(true);
                }
                if (SharedUtilityFunctions.gOrgList != null && SharedUtilityFunctions.gOrgList.Count > 1)
                {
                    menu.FindItem(Resource.Id.nav_groupname).SetVisible(true);
                }
                else
                {
                    menu.FindItem(Resource.Id.nav_groupname).SetVisible(false);
                }
                if (SharedUtilityFunctions.gsubCountryList != null && SharedUtilityFunctions.gsubCountryList.Count > 1)
                {
                    menu.FindItem(Resource.Id.nav_countryname).SetVisible(true);
                    if (SharedUtilityFunctions.currentUser != null && SharedUtilityFunctions.currentUser.countryCode != null)
                    {
                        // Resolves the flag drawable by name through reflection. For example,
                        // countryCode "US" looks up the Resource.Drawable field ic_flag_us.
                        string uri = "ic_flag_" + SharedUtilityFunctions.currentUser.countryCode.ToLower();
                        // With no matching field, GetField returns null and the exception is
                        // swallowed by the empty catch below, so the entry keeps its default icon.
                        int imageResource = (int)typeof(Resource.Drawable).GetField(uri).GetValue(null);
                        menu.FindItem(Resource.Id.nav_countryname).SetIcon(imageResource);
                    }
                }
                else
                {
                    menu.FindItem(Resource.Id.nav_countryname).SetVisible(false);
                }
                
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Either consumes a pending push message or loads the alert list for vehId and date. The
        /// push path always returns early, so the list is not loaded on that path.
        /// </summary>
        private async void fillAlerts()
        {
            try
            {
                if (SharedUtilityFunctions.pushMessage != null)
                {
                    try
                    {
                        if (SharedUtilityFunctions.pushMessage.vid != null)
                        {
                            var vehicleId = "0";

                            // A dashed vid is read as "vehicle-key": "12-7" gives vehId "12" and
                            // key "7". A vid with more than one dash leaves the key at "0", so
                            // nothing opens.
                            if (SharedUtilityFunctions.pushMessage.vid.Contains("-"))
                            {
                                var keyarrays = SharedUtilityFunctions.pushMessage.vid.Trim().Split('-');
                                if (keyarrays.Length == 2)
                                {
                                    vehicleId = keyarrays[1].Trim();
                                    vehId = keyarrays[0].Trim();
                                }
                            }
                            else
                            {
                                // Without a dash, the whole vid is the key and vehId keeps its
                                // current value.
                                vehicleId = SharedUtilityFunctions.pushMessage.vid.Trim();
                            }
                            if (!vehicleId.Equals("0"))
                            {

                                // A push carries no alert type name, so the detail screen receives
                                // the generic "unknown" string and the origin "PUSH".
                                string alertName = this.Resources.GetString(Resource.String.alert_unknown);
                                Intent newIntent = new Intent(this, typeof(AlertDetails_New));
                                newIntent.PutExtra("EXTRA_VEH_ID", vehId);
                                newIntent.PutExtra("EXTRA_ALERT_NAME", alertName);
                                newIntent.PutExtra("EXTRA_KEY_ID", vehicleId);
                                newIntent.PutExtra("EXTRA_ORIGIN", "PUSH");
                                Finish();
                                StartActivity(newIntent);
                            }
                        }
                    }
                    catch (Exception e) { }

                    // The message is cleared whether or not navigation happened, so it is acted on
                    // only once.
                    SharedUtilityFunctions.pushMessage = null;

                   return;
                }

                    // Every normal load uses the vehicle chosen in shared state, which replaces
                    // any vehId taken from an earlier push.
                    vehId = SharedUtilityFunctions.alertCurrentVehicleId;

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.progress_loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                // The spinner cannot be cancelled by the user and blocks the screen until the
                // request returns.
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                
                oAlertsD = await VehicleAPI.getAllSetAlerts(vehId, date);
                // A null response stays null because of ?. and is not sorted.
                oAlertsD = oAlertsD?.OrderByDescending(o =>o.alertCount).ToList();


                mProgressDialog.Dismiss();

                if (oAlertsD != null)
                {
                    
                    adapter = new AlertListAdapter_New(this, oAlertsD);
                    lvAlertList.Adapter = adapter;
                    // txt_empty is shown in place of the list whenever the adapter has no rows.
                    lvAlertList.EmptyView = FindViewById(Resource.Id.txt_empty);
                }
                else
                {
                    lvAlertList.EmptyView = FindViewById(Resource.Id.txt_empty);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
           }
        
        /// <summary>
        /// Inflates the search menu and subscribes to text changes so the list filters as the user
        /// types.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_alert_search, menu);
            var item = menu.FindItem(Resource.Id.action_search);

            searchView = (Android.Support.V7.Widget.SearchView)MenuItemCompat.GetActionView(item);
            SearchManager searchManager = (SearchManager)GetSystemService(SearchService);
            searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;

            searchView.QueryTextChange += SearchView_QueryTextChange;

            return true;
        }

        /// <summary>
        /// Filters the full oAlertsD list by alertTypeName, ignoring case, and keeps the
        /// descending-count order. Alerts with a null name are always excluded. An empty query
        /// matches every named alert, because Contains("") is true.
        /// </summary>
        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                if (oAlertsD != null)
                {
                    List<Alert> searchalerts = oAlertsD.Where(c => c.alertTypeName != null && c.alertTypeName.ToLower().Contains(e.NewText.ToLower())).ToList();
                    // This local adapter shadows the field, so the field still holds the
                    // unfiltered adapter.
                    AlertListAdapter_New adapter = new AlertListAdapter_New(this, searchalerts);
                    lvAlertList.Adapter = adapter;
                    lvAlertList.EmptyView = FindViewById(Resource.Id.txt_empty);
                }
                else
                {
                    lvAlertList.EmptyView = FindViewById(Resource.Id.txt_empty);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Predicate holder that matches a KeyValuePair whose keyId equals the id given to the
        /// constructor.
        /// </summary>
        public class AlertSearch
        {
            private long _id;
            public AlertSearch(long id)
            {
                this._id = id;
            }
            public bool ContainsId(App4.AVLViewShared.Model.KeyValuePair e)
            {
                return e.keyId == this._id;
            }
        }

        /// <summary>
        /// Binds the views, restores the shared selected date into the label and the request
        /// string, and wires the event handlers. It must run before fillAlerts, which reads date
        /// and lvAlertList.
        /// </summary>
        void InitControls()
        {
            try
            {
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbar_title);
                lvAlertList = FindViewById<ListView>(Resource.Id.lvAlertList);
                btn_close = FindViewById<LinearLayout>(Resource.Id.btn_close);
                txtvehiclename = FindViewById<TextView>(Resource.Id.txtvehiclename);
                edtDate = FindViewById<TextView>(Resource.Id.edtDate);
                datePicker = FindViewById<ImageView>(Resource.Id.ivDate);


                if (SharedUtilityFunctions.alertSelectedDate != null)
                {
                    edtDate.Text = SharedUtilityFunctions.alertSelectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    // The request string is day/month/year with a fixed midnight time, giving the
                    // form "dd/MM/yyyy 00:00:00".
                    date = SharedUtilityFunctions.alertSelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 00:00:00";
                    

                }

                lvAlertList.Divider = null;
                lvAlertList.ScrollStateChanged += LstVehicle_ScrollStateChanged;
                lvAlertList.ItemClick += LvAlertList_ItemClick;
                btn_close.Click += Btn_Close_Click;
                datePicker.Click += ShowCalendar;
                edtDate.Click += ShowCalendar;

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Opens a date picker. A picked date is saved to shared state so other screens keep it,
        /// shown in the label, formatted with its own time part for the request, and triggers a
        /// full reload.
        /// </summary>
        void ShowCalendar(object sender, EventArgs e)
        {
            try
            {
                var fragment = new DatePickerFragment((System.DateTime sdate) =>
                {
                    SharedUtilityFunctions.alertSelectedDate = sdate;
                    edtDate.Text = sdate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    date = sdate.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                    // This reload also consumes any push message stored since the screen opened.
                    fillAlerts();
                });
                fragment.Show(FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Date sent to getAllSetAlerts, in dd/MM/yyyy HH:mm:ss form.
        /// </summary>
        string date;
        TextView edtDate;
        ImageView datePicker;
        /// <summary>
        /// During a touch scroll, the close button is hidden once the last row is visible and shown
        /// again otherwise. This depends on an adapter already being attached.
        /// </summary>
        private void LstVehicle_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            View firstVisibleItem = lvAlertList.GetChildAt(0);
            if (lvAlertList.IsScrollContainer && e.ScrollState == ScrollState.TouchScroll)
            {
                if (lvAlertList.Adapter.Count - 1 == lvAlertList.LastVisiblePosition)
                    btn_close.Visibility = ViewStates.Gone;
                else
                    btn_close.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// With origin "INFOVIEW", returns OK to the caller with this screen's own intent.
        /// Otherwise it opens the alerts vehicle list.
        /// </summary>
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            if (origin == "INFOVIEW")
            {
                var intent = this.Intent;
                SetResult(Android.App.Result.Ok, intent);
                Finish();
            }
            else
            {
                Intent i = new Intent(this, typeof(vehiclelist_alerts));

                Finish();
                StartActivity(i);
            }
            
        }
        
        /// <summary>
        /// Opens the details for the tapped row. The alert type code is sent as the key id, a null
        /// type name becomes "", and origin is forwarded as EXTRA_GPARENT.
        /// </summary>
        private void LvAlertList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // GetItemAtPosition reads from the current adapter, so a tap on a filtered list
                // still resolves to the alert shown.
                Alert item = ObjectTypeHelper.Cast<Alert>(lvAlertList.GetItemAtPosition(e.Position));

                Intent newIntent = new Intent(this, typeof(AlertDetails_New));
                newIntent.PutExtra("EXTRA_VEH_ID", vehId);
                string alertName = (item.alertTypeName == null) ? "" : item.alertTypeName.ToString();
                newIntent.PutExtra("EXTRA_ALERT_NAME", alertName);
                newIntent.PutExtra("EXTRA_KEY_ID", item.alertTypeCode.ToString());
                newIntent.PutExtra("EXTRA_GPARENT", origin);
                Finish();
                StartActivity(newIntent);


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// With origin "INFOVIEW", returns an OK result like the close button. Otherwise the
        /// default back handling finishes the screen and the dashboard is started.
        /// </summary>
        public override void OnBackPressed()
        {
            if (origin == "INFOVIEW")
            {
                var intent = this.Intent;
                SetResult(Android.App.Result.Ok, intent);
                Finish();
            }
            else
            {
                base.OnBackPressed();
                Intent i = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(i);
            }

        }
    }

    /// <summary>
    /// Turns OnReceive into a C# event, so the activity can subscribe with a lambda. The event is
    /// raised with the context as sender, and only when it has a subscriber.
    /// </summary>
    class BroadcastReceiver_new : BroadcastReceiver
    {
        public EventHandler<BroadcastEventArgs_new> Receive { get; set; }

        public override void OnReceive(Context context, Intent intent)
        {
            if (Receive != null)
                Receive(context, new BroadcastEventArgs_new(intent));
        }
    }

    /// <summary>
    /// Event data that carries the received intent unchanged; only the constructor sets it.
    /// </summary>
    class BroadcastEventArgs_new : EventArgs
    {
        public Intent Intent { get; private set; }

        public BroadcastEventArgs_new(Intent intent)
        {
            this.Intent = intent;
        }

    }
}
