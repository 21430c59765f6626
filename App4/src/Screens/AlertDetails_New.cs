/*
 * Shows the alert details recorded for one vehicle on a chosen day, or for all vehicles when the
 * vehicle id is not positive, and routes the user out to the matching screen. OnCreate reads the
 * intent extras, InitControls binds the views and seeds the request date from
 * SharedUtilityFunctions.alertSelectedDate, and FillDetails fetches key/value pairs through
 * VehicleAPI.getAlertDetails and binds them to the list. A calendar pick writes the new day back
 * into that shared static, updates the date field and fetches again. The navigation methods finish
 * this activity before starting the next one, choosing the target by whether origin is "PUSH".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Service;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using App4.ModelAdapter;
using System.Globalization;
using Newtonsoft.Json;
using System.Net.Http;


namespace App4.Screens
{
    /// <summary>
    /// Portrait-only activity without a default action bar; the layout's toolbar is installed as
    /// the action bar in OnCreate.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlertDetails_New : AppCompatActivity
    {
        private DrawerLayout mDrawerLayout;
        private NavigationView navigationView;
        private View navHeader;
        private ListView lvAlertDetails;
        private TextView toolbar_subtitle, toolbar_title;
        /// <summary>
        /// Parsed from the EXTRA_VEH_ID string extra; zero or below selects the all-vehicles
        /// subtitle in InitControls.
        /// </summary>
        private long vehId;
        private string alertName;
        /// <summary>
        /// "PUSH" selects the Dashboard or vehicle-list exits; any other value, null included,
        /// returns to Alerts_new.
        /// </summary>
        private string origin;
        ProgressDialog mProgressDialog;
        /// <summary>
        /// Request date in yyyy-MM-dd form, seeded by InitControls and replaced on each calendar
        /// pick; FillDetails sends it to the API.
        /// </summary>
        private string date;
        private string keyId;
        private AlertDetailsAdapter adapter;
        private DateTime selectedDate;
        string selectedDateStr;
        TextView edtDate;
        LinearLayout llDate;
        LinearLayout btn_close;
        /// <summary>
        /// Index from the stored "lang" preference: en 0, ar 1, fr 2, es 3, zh 4; any other code
        /// leaves the previous value, the field default being 0.
        /// </summary>
        private int lang_selected;
        /// <summary>
        /// Handed back as EXTRA_ORIGIN when the back key or close button returns to Alerts_new.
        /// </summary>
        string gparent;
        ImageView datePicker;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Called outside the try so base setup always runs; failures after it are only logged
            // and leave the screen partly set up.
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.alertdetailsnew);
                Android.Support.V7.Widget.Toolbar mActionBarToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                mActionBarToolbar.SetTitleTextColor(Color.Black);
                mActionBarToolbar.SetNavigationIcon(Resource.Drawable.backarrow_new);
                // SupportActionBar is only available after this call, so the two lines below
                // depend on this order.
                SetSupportActionBar(mActionBarToolbar);              
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The navigation icon's click is handled here directly rather than through
                // OnOptionsItemSelected.
                mActionBarToolbar.NavigationClick += Toolbar_NavigationClick;
                var extras = Intent;
                // Convert.ToInt64 turns a missing (null) extra into 0, giving the all-vehicles
                // view; a non-numeric string throws FormatException and the catch skips the
                // remaining setup, so nothing loads.
                vehId = Convert.ToInt64(extras.GetStringExtra("EXTRA_VEH_ID"));
                alertName = extras.GetStringExtra("EXTRA_ALERT_NAME");
                keyId = extras.GetStringExtra("EXTRA_KEY_ID");
                origin = extras.GetStringExtra("EXTRA_ORIGIN");
                gparent = extras.GetStringExtra("EXTRA_GPARENT");
                // Must run before FillDetails, because it binds lvAlertDetails and sets date, both
                // of which FillDetails reads.
                InitControls();
                var perfs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                if (vehId > 0 && SharedUtilityFunctions.alertCurrentVehicleName != null)
                {
                    toolbar_subtitle.Text = SharedUtilityFunctions.alertCurrentVehicleName;
                }
                FillDetails();
                // Not awaited; the preference lookup runs synchronously before the first await, so
                // lang_selected is set when this call returns.
                set_lang_selected();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
        /// <summary>
        /// Maps the two-letter language code to an index, for example "fr" gives 2; the trailing
        /// delay only postpones completion of the task.
        /// </summary>
        public async void set_lang_selected()
        {
            string installedlang = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).GetString("lang", "");
            if (installedlang == "en")
            {
                lang_selected = 0;
            }
            if (installedlang == "ar")
            {
                lang_selected = 1;
            }
            if (installedlang == "fr")
            {
                lang_selected = 2;
            }
            if (installedlang == "es")
            {
                lang_selected = 3;
            }
            if (installedlang == "zh")
            {
                lang_selected = 4;
            }


            await Task.Delay(3000);
        }
        /// <summary>
        /// Runs as async void, so exceptions are handled by its own catch; called from OnCreate and
        /// after each calendar pick.
        /// </summary>
        private async void FillDetails()
        {
            try
            {
                // A new non-cancelable spinner is created on each call and blocks the screen until
                // the request returns.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                // The await resumes on the UI thread, so the adapter and view changes below run
                // there.
                List<AVLViewShared.Model.KeyValuePair> lst = await VehicleAPI.getAlertDetails(Convert.ToInt64(vehId), date, keyId);
                mProgressDialog.Dismiss();

                // A null result leaves the list's current adapter in place; only a non-null list
                // replaces it.
                if (lst != null)
                {
                    adapter = new AlertDetailsAdapter(this, lst);
                    lvAlertDetails.Adapter = adapter;
                    // ListView shows this view itself whenever its adapter is missing or reports
                    // zero items.
                    lvAlertDetails.EmptyView = FindViewById(Resource.Id.no_item_found);
                }
                else
                {
                    lvAlertDetails.EmptyView = FindViewById(Resource.Id.no_item_found);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Shared click handler for the calendar icon and the date text; the callback runs once a
        /// day is picked.
        /// </summary>
        private void ShowCalendar(object sender, EventArgs e)
        {
            try
            {
                DatePickerFragment frag = new DatePickerFragment(delegate (DateTime sdate)
                {
                // Stored statically so that InitControls starts from this day the next time the
                // screen opens.
                SharedUtilityFunctions.alertSelectedDate = sdate;
                // InvariantCulture keeps the English month abbreviation and Western digits
                // whatever the device language is.
                edtDate.Text = sdate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                // Same instant in the API's form, so the displayed and requested days always
                // match.
                date = sdate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                FillDetails();
                });
                // Shown through the framework FragmentManager, tagged with the fragment's TAG
                // constant.
                frag.Show(FragmentManager, DatePickerFragment.TAG);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Binds the views, seeds the date and titles, and wires the click and scroll handlers;
        /// OnCreate calls it before the first fetch.
        /// </summary>
        private void InitControls()
        {
            try
            {
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbar_title);
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                lvAlertDetails = FindViewById<ListView>(Resource.Id.lstAlertDetails);
                edtDate = FindViewById<TextView>(Resource.Id.edtDate);
                llDate = FindViewById<LinearLayout>(Resource.Id.llDate);
                btn_close = FindViewById<LinearLayout>(Resource.Id.btn_close);
                // A null divider removes the separator lines between rows.
                lvAlertDetails.Divider = null;
                datePicker = FindViewById<ImageView>(Resource.Id.datePicker);
                // Both the displayed text and the request string are built from the one shared
                // DateTime.
                edtDate.Text = SharedUtilityFunctions.alertSelectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                date = SharedUtilityFunctions.alertSelectedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                toolbar_title.Text = alertName;
                // A positive id with no stored vehicle name leaves the layout's subtitle text
                // unchanged.
                if (vehId > 0)
                {
                    if (SharedUtilityFunctions.alertCurrentVehicleName != null)
                    {
                        toolbar_subtitle.Text = SharedUtilityFunctions.alertCurrentVehicleName;
                    }
                }
                else
                {
                    toolbar_subtitle.Text = Resources.GetString(Resource.String.str_all_vehicles);
                }
                btn_close.Click += Btn_Close_Click;
                datePicker.Click += ShowCalendar;
                edtDate.Click += ShowCalendar;
                lvAlertDetails.ScrollStateChanged += LstAlertDetails_ScrollStateChanged;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Decides the close button's visibility when a touch scroll starts, from the adapter's
        /// item count and the last visible row.
        /// </summary>
        void LstAlertDetails_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            lvAlertDetails.GetChildAt(0);
            if (lvAlertDetails.IsScrollContainer)
            {
                if (e.ScrollState == ScrollState.TouchScroll)
                {
                    // Up to three items: button shown; exactly four: hidden; more than four:
                    // hidden only when the last row is visible, so with 10 items
                    // LastVisiblePosition 9 hides it and 6 shows it.
                    if (lvAlertDetails.Adapter.Count <= 3)
                    {
                        btn_close.Visibility = ViewStates.Visible;
                    }
                    else if (lvAlertDetails.Adapter.Count == 4)
                    {
                        btn_close.Visibility = ViewStates.Gone;
                    }
                    else if (lvAlertDetails.Adapter.Count - 1 == lvAlertDetails.LastVisiblePosition)
                    {
                        btn_close.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        btn_close.Visibility = ViewStates.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the default back behaviour without calling base: a push-opened screen goes to
        /// Dashboard, otherwise Alerts_new receives gparent as its origin.
        /// </summary>
        public override void OnBackPressed()
        {
            if (origin != null && origin == "PUSH")
            {
                Intent i = new Intent(this, typeof(Dashboard));
                this.Finish();
                StartActivity(i);
            }
            else
            {
                Intent i = new Intent(this, typeof(Alerts_new));
                i.PutExtra("EXTRA_ORIGIN", gparent);
                this.Finish();
                StartActivity(i);
            }
        }
        /// <summary>
        /// Same split as the back key, except that the push case opens vehiclelist_alerts instead
        /// of Dashboard.
        /// </summary>
        private void Btn_Close_Click(object sender, EventArgs e)
        {
            if (origin != null && origin == "PUSH")
            {
                Intent i = new Intent(this, typeof(vehiclelist_alerts));
                this.Finish();
                StartActivity(i);
            }
            else
            {
                Intent i = new Intent(this, typeof(Alerts_new));
                i.PutExtra("EXTRA_ORIGIN", gparent);
                this.Finish();
                StartActivity(i);
            }
        }
        /// <summary>
        /// Mirrors OnBackPressed, but Alerts_new is started without an EXTRA_ORIGIN extra.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            if (origin != null && origin == "PUSH")
            {
                Intent i = new Intent(this, typeof(Dashboard));
                this.Finish();
                StartActivity(i);
            }
            else
            {
                Intent i = new Intent(this, typeof(Alerts_new));
                this.Finish();
                StartActivity(i);
            }
        }
        /// <summary>
        /// Opens the live map when a current vehicle is set, otherwise the vehicle list tagged
        /// "MAPVIEW"; any exception is swallowed.
        /// </summary>
        private void Mapview()
        {
            try
            {
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    Intent i = new Intent(this, typeof(MapInfoLive));
                    this.Finish();
                    StartActivity(i);
                }
                else
                {
                    Intent i = new Intent(this, typeof(VehicleList_new));
                    i.PutExtra("EXTRA_ORIGIN", "MAPVIEW");
                    this.Finish();
                    StartActivity(i);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Opens the plans screen tagged with "ALERTS" as its origin.
        /// </summary>
        private void Plans()
        {
            Intent i = new Intent(this, typeof(MyPlans));
            i.PutExtra("EXTRA_ORIGIN", "ALERTS");
            this.Finish();
            StartActivity(i);
        }
        /// <summary>
        /// e.Which is the chosen dialog row: 0 fuel log, 1 service log, 2 service reminder, 3
        /// renewal reminder; any other index does nothing.
        /// </summary>
        private void ServiceMenuAction(object sender, DialogClickEventArgs e)
        {
            try
            {
                switch (e.Which)
                {
                    case 0:
                        // hasPrivilege gates each row; on success the choice is stored in
                        // selectedMenu before navigating.
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sFuelLog, this, true))
                        {
                            SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sFuelLog;
                            // With a current vehicle the target screen opens directly, otherwise
                            // the vehicle list opens tagged with the action name, here "FUEL_ADD".
                            if (SharedUtilityFunctions.gCurrentVehicle != null)
                            {
                                Intent i = new Intent(this, typeof(FuelLogAdd));
                                i.PutExtra("EXTRA_ORIGIN", "ALERTS");
                                this.Finish();
                                StartActivity(i);
                            }
                            else
                            {
                                Intent i = new Intent(this, typeof(VehicleList_new));
                                i.PutExtra("EXTRA_ORIGIN", "FUEL_ADD");
                                this.Finish();
                                StartActivity(i);
                            }
                        }
                        break;
                    case 1:
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceLog, this, true))
                        {
                            SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sServiceLog;
                            if (SharedUtilityFunctions.gCurrentVehicle != null)
                            {
                                Intent i = new Intent(this, typeof(ServiceLogAdd));
                                i.PutExtra("EXTRA_ORIGIN", "ALERTS");
                                this.Finish();
                                StartActivity(i);
                            }
                            else
                            {
                                Intent i = new Intent(this, typeof(VehicleList_new));
                                i.PutExtra("EXTRA_ORIGIN", "SERVICE_ADD");
                                this.Finish();
                                StartActivity(i);
                            }
                        }
                        break;
                    case 2:
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceReminder, this, true))
                        {
                            SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sServiceReminder;
                            if (SharedUtilityFunctions.gCurrentVehicle != null)
                            {
                                Intent i = new Intent(this, typeof(ServiceReminderList));
                                i.PutExtra("EXTRA_ORIGIN", "ALERTS");
                                this.Finish();
                                StartActivity(i);
                            }
                            else
                            {
                                Intent i = new Intent(this, typeof(VehicleList_new));
                                i.PutExtra("EXTRA_ORIGIN", "SERVICE_REMINDER");
                                this.Finish();
                                StartActivity(i);
                            }
                        }
                        break;
                    case 3:
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sRenewalReminder, this, true))
                        {
                            SharedUtilityFunctions.selectedMenu = SharedUtilityFunctions.MenuTypes.sRenewalReminder;
                            if (SharedUtilityFunctions.gCurrentVehicle != null)
                            {
                                Intent i = new Intent(this, typeof(RenewalReminderList));
                                i.PutExtra("EXTRA_ORIGIN", "ALERTS");
                                this.Finish();
                                StartActivity(i);
                            }
                            else
                            {
                                Intent i = new Intent(this, typeof(VehicleList_new));
                                i.PutExtra("EXTRA_ORIGIN", "RENEWAL_REMINDER");
                                this.Finish();
                                StartActivity(i);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }
        /// <summary>
        /// Has a side effect: when it returns false it has already finished this activity and
        /// started the vehicle list, so the caller should do nothing further.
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
            }
            return false;
        }
        private void loadSelectVehicle()
        {
            Intent i = new Intent(this, typeof(VehicleList_new));
            this.Finish();
            StartActivity(i);
        }
        /// <summary>
        /// The Home item opens the start-edge drawer when closed and closes it when open; every
        /// item then falls through to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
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
            return base.OnOptionsItemSelected(item);
        }
    }
}
