/*
 * Shows the renewal reminders fetched from the service in a list, filtered by a search box, and
 * opens RenewalReminderAdd in edit mode for a tapped entry. OnCreate reads EXTRA_ORIGIN and then
 * calls InitControls before FillList, because FillList fills the list view that InitControls looks
 * up. vehicleRenewalTypes keeps the full fetched list, and the search handler builds a new adapter
 * from it on each query change without changing it. The toolbar arrow and the back button both
 * choose their target screen from origin. The bottom links move to other log screens only when the
 * privilege check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
    [Activity(Label = "Renewal Reminders", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class RenewalReminderList : AppCompatActivity
    {
        #region Variable Widgets
        LinearLayout lladdRefuel, llservlog, llservRemndr;
        ListView lvRenewal;
        ProgressDialog mProgressDialog;
        TextView subtitleRenewal;
        /// <summary>
        /// Full result of the last fetch, kept unfiltered so search can filter from it. It is an
        /// empty list while the fetch is running and null if the service returned null.
        /// </summary>
        List<VehicleRenewalType> vehicleRenewalTypes;
        LinearLayout llAddRenRem;
        RenewalRemAdapter adapter;
        TextView titleRenewal;
        /// <summary>
        /// Value of EXTRA_ORIGIN. It is null when the extra is absent, for example when
        /// RenewalReminderAdd restarts this screen, and back navigation then goes to Dashboard.
        /// </summary>
        string origin;
        #endregion
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.renewal_reminder_list);

                Android.Support.V7.Widget.Toolbar toolbar;
                toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white);
                toolbar.NavigationClick += Toolbar_NavigationClick;
                Intent data = Intent;
                origin = data.GetStringExtra("EXTRA_ORIGIN");
                InitControls();
                // FillList is async void, so OnCreate returns before the reminders arrive. The
                // non-cancelable spinner blocks input in the meantime.
                FillList();
            }
            catch (Exception e)
            {
                Console.WriteLine("RenewalReminder::Exception occurred: " + e.Message);
            }
        }
        /// <summary>
        /// Fetches the list of existing renewal reminders
        /// </summary>
        private async void FillList()
        {
            try
            {
                vehicleRenewalTypes = new List<VehicleRenewalType>();
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                vehicleRenewalTypes = await new ServiceController().getRenewalReminder();
                mProgressDialog.Dismiss();
                // With a null result no adapter is set and only the empty view is attached, so the
                // screen shows its empty state.
                if (vehicleRenewalTypes != null)
                {
                    adapter = new RenewalRemAdapter(vehicleRenewalTypes, this);
                    lvRenewal.Adapter = adapter;
                    lvRenewal.EmptyView = this.FindViewById(Resource.Id.emptyView);
                }
                else
                {
                    lvRenewal.EmptyView = this.FindViewById(Resource.Id.emptyView);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Init the UI controls
        /// </summary>
        void InitControls()
        {
            try
            {

                subtitleRenewal = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                // The list view uses the lvServLog id from the renewal_reminder_list layout.
                lvRenewal = FindViewById<ListView>(Resource.Id.lvServLog);
                llservRemndr = FindViewById<LinearLayout>(Resource.Id.llservRemndr);
                llservlog = FindViewById<LinearLayout>(Resource.Id.llservlog);
                lladdRefuel = FindViewById<LinearLayout>(Resource.Id.lladdRefuel);
                titleRenewal = FindViewById<TextView>(Resource.Id.toolbarTitle);
                // A null divider removes the separator lines between rows.
                lvRenewal.Divider = null;
                titleRenewal.Text = Resources.GetString(Resource.String.title_renewal_reminder);

              
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    subtitleRenewal.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }

                lladdRefuel.Click += LladdRefuel_Click;
                llservlog.Click += Llservlog_Click;
                llservRemndr.Click += LlservRemndr_Click;
                // Tapping a row opens the edit screen for that reminder.
                lvRenewal.ItemClick += LvRenewal_ItemClick;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// User can view/update the renewal remainders
        /// </summary>
        private void LvRenewal_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Sends every field the edit screen reads as string extras. Null descriptions, dates,
            // email and sms flags become "", so the edit screen skips them in its empty checks and
            // leaves its switches off.
            try
            {
                // The item at the tapped position is cast with ObjectTypeHelper, and nothing
                // happens when the result is null.
                VehicleRenewalType renewalType = ObjectTypeHelper.Cast<VehicleRenewalType>(lvRenewal.GetItemAtPosition(e.Position));
                {
                    if (renewalType != null)
                    {
                        Intent intent = new Intent(this, typeof(RenewalReminderAdd));
                        intent.PutExtra("EXTRA_ACTION", "edit");
                        // This id becomes the edit screen's sid, which both save and delete use.
                        intent.PutExtra("EXTRA_SID", renewalType.periodic_service_id.ToString());
                        string descRes = renewalType.periodic_service_desc == null ? "" : renewalType.periodic_service_desc.ToString();
                        intent.PutExtra("EXTRA_RTYPE_DESC", descRes);
                        intent.PutExtra("EXTRA_COST", renewalType.renewa_cost.ToString());
                        // The edit screen parses this value as "yyyy-MM-dd".
                        string validDt = renewalType.service_due_date == null ? "" : renewalType.service_due_date.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        intent.PutExtra("EXTRA_VALID_DT", validDt);
                        string validF = renewalType.start_renewal_date == null ? "" : renewalType.start_renewal_date.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        intent.PutExtra("EXTRA_VALID_F", validF);
                        string email = renewalType.email == null ? "" : renewalType.email.ToString();
                        intent.PutExtra("EXTRA_EMAIL", email);
                        string sms = renewalType.sms == null ? "" : renewalType.sms.ToString();
                        intent.PutExtra("EXTRA_SMS", sms);
                        // The threshold and cost are always sent because they are passed through
                        // ToString without a null check.
                        string treshold = renewalType.time_threshold.ToString();
                     intent.PutExtra("EXTRA_TIME_THRESHOLD", treshold);
                        // The cost goes out twice, as EXTRA_COST and EXTRA_RENEWAL_COST, and the
                        // edit screen ends up showing the second.
                        string cost = renewalType.renewa_cost.ToString();
                        intent.PutExtra("EXTRA_RENEWAL_COST", cost);
                        // This list is finished first. The edit screen comes back by starting a
                        // new list instance.
                        Finish();
                        StartActivity(intent);

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflates the HideSearch menu and links its action_search view, cast to the support
            // SearchView, to this activity's searchable info.
            MenuInflater.Inflate(Resource.Menu.HideSearch, menu);
            var item = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.action_search));
            SearchManager manager = (SearchManager)GetSystemService(Context.SearchService);
            var searchView = item.JavaCast<Android.Support.V7.Widget.SearchView>();
            searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;
            searchView.QueryTextChange += SearchView_QueryTextChange;
            return true;
        }
        /// <summary>
        /// For Implementing Searchview input
        /// </summary>
        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            // Before the first fetch completes the list is empty, so the search finds nothing.
            // When the service returned null, search does nothing.
            if (vehicleRenewalTypes != null)
            {
                // Matching is a case-insensitive substring test of the trimmed query against
                // periodic_service_desc. For example "ins " matches a description "Vehicle
                // Insurance". Entries with no description never match, and an empty query matches
                // every entry that has one.
                List<VehicleRenewalType> filteRenSrvType = vehicleRenewalTypes.Where(x => x.periodic_service_desc != null && x.periodic_service_desc.ToLower().Contains(e.NewText.Trim().ToLower()))
                           .ToList();

                if (filteRenSrvType != null)
                {
                    // Each query change replaces the adapter instead of filtering the existing
                    // one.
                    adapter = new RenewalRemAdapter(filteRenSrvType, this);
                    lvRenewal.Adapter = adapter;
                    lvRenewal.EmptyView = this.FindViewById(Resource.Id.emptyView);
                }
            }
        }
        /// <summary>
        /// Redirect to service reminder list
        /// </summary>
        private void LlservRemndr_Click(object sender, EventArgs e)
        {
            // hasPrivilege receives this activity and true. The screen changes only when it
            // returns true, and this list is then finished.
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceReminder, this, true))
            {
                Intent intent = new Intent(this, typeof(ServiceReminderList));
                Finish();
                StartActivity(intent);
            }
        }
        /// <summary>
        /// Redirect to service log list
        /// </summary>
        private void Llservlog_Click(object sender, EventArgs e)
        {
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceLog, this, true))
            {
                // Despite the "list" wording, this link opens ServiceLogAdd.
                Intent intent = new Intent(this, typeof(ServiceLogAdd));
                Finish();
                StartActivity(intent);
            }
        }
        /// <summary>
        /// Redirect to refueling log list
        /// </summary>
        private void LladdRefuel_Click(object sender, EventArgs e)
        {
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sFuelLog, this, true))
            {
                // The refuel link opens FuelLogAdd.
                Intent intent = new Intent(this, typeof(FuelLogAdd));
                Finish();
                StartActivity(intent);
            }
        }
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // origin "INFOVIEW" returns to Vehicle_Info_Init, "ALERTS" returns to
            // vehiclelist_alerts, and any other value, including null, returns to Dashboard.
            if(origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }else if(origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                StartActivity(intent);
            }else
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(intent);
            }
        }
        public override void OnBackPressed()
        {
            // Runs the base back handling, then applies the same origin mapping as the toolbar
            // arrow.
            base.OnBackPressed();
            if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(intent);
            }
        }
    }
}
