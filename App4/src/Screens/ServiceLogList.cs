/*
 * Shows a vehicle's completed service records as a list grouped by day, with header rows for month
 * and date. OnCreate sets up the toolbar and controls, reads where the screen was opened from,
 * then starts an async load through ServiceController. The loaded records are kept in
 * vehicleServiceSchedules, reversed, and expanded by ShowInListView into a flat list of headers
 * and records for ServiceLogAdapter. The search box and the date filter both start from that
 * stored list and rebuild the adapter. Tapping a record opens ServiceLogAdd in edit mode, and the
 * back and toolbar actions close this screen and open a target chosen by the origin extra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;


namespace App4.Screens
{
    /// <summary>
    /// Portrait only, with a theme that has no action bar, so the layout's own toolbar is installed
    /// as the support action bar in OnCreate.
    /// </summary>
    [Activity(Label = "Service Log", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ServiceLogList : AppCompatActivity
    {
        /// <summary>
        /// Shortcut rows to other screens; InitControls looks three of them up and wires their
        /// clicks.
        /// </summary>
        private LinearLayout layoutAdd, layoutAddRefuel, layoutRenwlRemndr, layoutServRemndr;
        private ListView lvServLogList;
        private TextView subtitleServListlog;

        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Full result of the last load, in reversed order. Search and filtering read from this
        /// list, so header rows never end up in it; they exist only in the adapter's list.
        /// </summary>
        private List<VehicleServiceSchedule> vehicleServiceSchedules;
        /// <summary>
        /// Parsed day of the group being processed in ShowInListView; it is overwritten for each
        /// group.
        /// </summary>
        private DateTime tempDate;
        private ServiceLogAdapter adapter;

        /// <summary>
        /// Filled by GetFilterDates with one dd/MM/yyyy string per record, in the same order.
        /// </summary>
        private List<string> lstDates;

        private TextView titleServListLog;
        /// <summary>
        /// selectedFilter takes "T", "Y", "W" or "M" in ShowInListViewFiltered; selectedDate is a
        /// range "dd/MM/yyyy - dd/MM/yyyy" used by the "W" and "M" cases.
        /// </summary>
        private string selectedFilter, selectedDate;
        /// <summary>
        /// Value of EXTRA_ORIGIN: "INFOVIEW" and "ALERTS" select a return screen, and any other
        /// value, including null, falls back to the Dashboard.
        /// </summary>
        private string origin;

        private FloatingActionButton fabNew;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The content view must be set before any FindViewById call. InitControls must run
                // before FillList, because FillList and ShowInListView use lvServLogList.
                SetContentView(Resource.Layout.app_bar_servicelog_list);
                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_back_arrow);
                toolbar.NavigationClick += Toolbar_NavigationClick;

                InitControls();

                Intent intent = Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");

                // FillList is async void, so OnCreate returns while the load is still running, and
                // exceptions after the await are handled inside FillList.
                FillList();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Maps origin to the screen to return to. Finish runs before StartActivity, so this
        /// activity is not left on the back stack.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            if (origin == "INFOVIEW")
            {
                var intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                var intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                StartActivity(intent);
            }
            else
            {
                var intent = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(intent);
            }
        }

        public override void OnBackPressed()
        {
            // The base call does the default back handling first. The same origin mapping as the
            // toolbar handler then starts the matching screen.
            base.OnBackPressed();
            if (origin == "INFOVIEW")
            {
                var intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                var intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                StartActivity(intent);
            }
            else
            {
                var intent = new Intent(this, typeof(Dashboard));
                Finish();
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Shows a spinner that cannot be cancelled while the completed services load, then either
        /// builds the grouped list or, on a null result, sets only the empty view and no adapter.
        /// </summary>
        private async void FillList()
        {
            try
            {
                vehicleServiceSchedules = new List<VehicleServiceSchedule>();
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.dialog_loading_data));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                vehicleServiceSchedules = await new ServiceController().getCompletedServices();
                
                mProgressDialog.Dismiss();
                
                if (vehicleServiceSchedules != null)
                {
                    // Reverses in place. The reversed list is the one stored in the field, so
                    // search results keep this order as well.
                    vehicleServiceSchedules.Reverse();
                    ShowInListView(vehicleServiceSchedules);
                }
                else
                {
                    lvServLogList.EmptyView = FindViewById(Resource.Id.empty);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }
        }
        
        /// <summary>
        /// Turns records into display rows. Records are grouped by the text before the first space
        /// of lastServiceDateStr, so "dd-MMM-yyyy hh:mm" values share a group with others on the
        /// same day. GroupBy keeps the order in which keys first appear, so the reversed order
        /// decides the order of the day groups. Each group gets one header row followed by its
        /// records.
        /// </summary>
        private void ShowInListView(List<VehicleServiceSchedule> vehicleServiceSchedules)
        {
            try
            {
                List<VehicleServiceSchedule> lstArrngd = new List<VehicleServiceSchedule>();
                List<IGrouping<string, VehicleServiceSchedule>> lstArrngdGroup 
                    = vehicleServiceSchedules.GroupBy(x => x.lastServiceDateStr.Split(' ', StringSplitOptions.None)[0]).ToList();
                
                string dat_temp = "";
                string month_year = "";
                foreach(IGrouping<string, VehicleServiceSchedule> item in lstArrngdGroup)
                {
                    // The group key must match dd-MMM-yyyy exactly. Otherwise ParseExact throws,
                    // the catch below only logs, and no new adapter is set.
                    tempDate = DateTime.ParseExact(item.Key, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    // tmm_y is the weekday/day/month label and my is the month/year label for this
                    // day's header.
                    var tmm_y = tempDate.ToString("dddd, dd MMMM", System.Globalization.CultureInfo.InvariantCulture);
                    var my = tempDate.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    // Blanks the day label when it equals the previous group's label. Keys are
                    // distinct days, so this happens only when two days with the same weekday, day
                    // and month are adjacent.
                    if (dat_temp != tmm_y)
                    {
                        dat_temp = tmm_y;
                    }
                    else
                    {
                        tmm_y = "";
                    }

                    // Prints the month label only on the first group of a run in the same month.
                    // For two adjacent day groups in one month, the first header has both labels
                    // and the second has an empty month and its own day label.
                    if (month_year != my)
                    {
                        month_year = my;
                    }
                    else
                    {
                        my = "";
                    }

                    // Both trackers start as "" and are only assigned ToString results, so this
                    // condition holds and every day group gets a header row.
                    if (month_year != null || dat_temp != null)
                    {
                        // A header row is a bare VehicleServiceSchedule with only the two labels
                        // set. Its null lastServiceDateStr is what LvServLogList_ItemClick uses to
                        // ignore taps on it.
                        lstArrngd.Add(new VehicleServiceSchedule
                        {
                            Month_year = my,
                            Date_expanded = tmm_y
                        });
                    }
                    foreach (VehicleServiceSchedule vss in item)
                    {
                        lstArrngd.Add(vss);
                    }
                }

                // Each call builds a new adapter that replaces the previous one, and the empty
                // view is attached for the case where the list has no rows.
                adapter = new ServiceLogAdapter(lstArrngd, this);
                lvServLogList.Adapter = adapter;
                lvServLogList.EmptyView = FindViewById(Resource.Id.empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Narrows the records by selectedFilter and shows them through the same grouping. "T"
        /// keeps today, "Y" keeps yesterday, and "W" and "M" keep dates within the inclusive
        /// selectedDate range. Any other filter value shows an empty list. Exceptions are swallowed
        /// and leave the current list unchanged.
        /// </summary>
        private void ShowInListViewFiltered(List<VehicleServiceSchedule> vehicleServiceSchedules)
        {
            try
            {
                var fitleredlst = new List<VehicleServiceSchedule>();

                DateTime today = DateTime.Now;
                string todaysDate = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                today = DateTime.Now;
                today = today.AddDays(-1);
                today = today.Date;
                string yesterdayDate = today.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                string[] splitted = new string[2];
                string fromDate = "";
                string toDate = "";
                DateTime fromdate = DateTime.Now;
                DateTime todate = DateTime.Now;

                if (!string.IsNullOrEmpty(selectedDate))
                {
                    // Splits the range on '-' and strips spaces, so "dd/MM/yyyy - dd/MM/yyyy"
                    // yields two parseable dates. A string without '-' throws on splitted[1].
                    splitted = selectedDate.Split('-');
                    fromDate = splitted[0].Replace(" ", "");
                    toDate = splitted[1].Replace(" ", "");

                    fromdate = DateTime.ParseExact(fromDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    todate = DateTime.ParseExact(toDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                if (selectedFilter == "T")
                {
                    foreach (var vs in vehicleServiceSchedules)
                    {
                        // Here the whole lastServiceDateStr is parsed as dd-MMM-yyyy, with no
                        // split on a space as in ShowInListView. The result is at midnight, so it
                        // is compared against the date part of now.
                        DateTime vssDate = DateTime.ParseExact(vs.lastServiceDateStr, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        if (vssDate == DateTime.Now.Date)
                        {
                            fitleredlst.Add(vs);
                        }

                    }
                }
                else if (selectedFilter == "Y")
                {
                    foreach (var vs in vehicleServiceSchedules)
                    {
                        DateTime vssDate = DateTime.ParseExact(vs.lastServiceDateStr, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        today = DateTime.Now;
                        today = today.AddDays(-1);

                        if (vssDate == today.Date)
                        {
                            fitleredlst.Add(vs);
                        }
                    }
                }
                else if (selectedFilter == "W")
                {
                    foreach (var vs in vehicleServiceSchedules)
                    {
                        DateTime vssDate = DateTime.ParseExact(vs.lastServiceDateStr, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        // Both bounds are parsed at midnight and compared inclusively, so a record
                        // on the to-date itself is kept.
                        if (vssDate >= fromdate && vssDate <= todate)
                        {
                            fitleredlst.Add(vs);
                        }
                    }

                }
                else if (selectedFilter == "M")
                {
                    foreach (var vs in vehicleServiceSchedules)
                    {
                        DateTime vssDate = DateTime.ParseExact(vs.lastServiceDateStr, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        if (vssDate >= fromdate && vssDate <= todate)
                        {
                            fitleredlst.Add(vs);
                        }
                    }

                }

                ShowInListView(fitleredlst);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks up the views and wires their handlers. If any lookup fails, the resulting
        /// exception is only logged, and the wiring after it does not happen.
        /// </summary>
        private void InitControls()
        {
            try
            {
                titleServListLog = FindViewById<global::Android.Widget.TextView>(Resource.Id.txtTitle);
                subtitleServListlog = this.FindViewById<TextView>(Resource.Id.txtSubTitle);

                lvServLogList = FindViewById<ListView>(Resource.Id.lvServLogList);

                layoutServRemndr = FindViewById<LinearLayout>(Resource.Id.layoutServRemndr);
                layoutRenwlRemndr = FindViewById<LinearLayout>(Resource.Id.layoutRenwlRemndr);
                layoutAddRefuel = FindViewById<LinearLayout>(Resource.Id.layoutAddRefuel);

                layoutServRemndr.Click += LayoutServRemndr_Click;
                layoutRenwlRemndr.Click += LayoutRenwlRemndr_Click;
                layoutAddRefuel.Click += LayoutAddRefuel_Click;

                // Removes the list's dividers, so header and record rows sit together without
                // separators.
                lvServLogList.Divider = null;
                lvServLogList.DividerHeight = 0;
                lvServLogList.ItemClick += LvServLogList_ItemClick;

                titleServListLog.Text = Resources.GetString(Resource.String.title_servicelog);

                // The subtitle shows the globally selected vehicle's name and keeps the layout's
                // text when no vehicle is selected.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    subtitleServListlog.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }

                fabNew = this.FindViewById<FloatingActionButton>(Resource.Id.fab);
                fabNew.Click += fabNew_Click;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens ServiceLogAdd with no EXTRA_ACTION, unlike the edit path from a list tap, and
        /// closes this screen.
        /// </summary>
        private void fabNew_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(ServiceLogAdd));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Converts each stored record date from dd-MMM-yyyy to dd/MM/yyyy and keeps duplicates. A
        /// parse error, or a null list before the load finishes, is swallowed and leaves the list
        /// short or empty.
        /// </summary>
        private void GetFilterDates()
        {
            try
            {
                lstDates = new List<string>();
                DateTime dt;
                foreach (var vs in vehicleServiceSchedules)
                {
                    dt = DateTime.ParseExact(vs.lastServiceDateStr, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    lstDates.Add(dt.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /*
         * Click List item to view details
         * */
        private void LvServLogList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Header rows and records without a date are ignored, so only real records open
                // the editor.
                VehicleServiceSchedule item = ObjectTypeHelper.Cast<VehicleServiceSchedule>(lvServLogList.GetItemAtPosition(e.Position));
                if (item == null || item.lastServiceDateStr == null)
                {
                    return;
                }

                Intent dialogIntent = new Intent(this, typeof(ServiceLogAdd));
                dialogIntent.PutExtra("EXTRA_ACTION", "edit");

                // Every extra is sent as a string. Values are converted by concatenating with "",
                // and null fields become "" so the editor receives empty text instead of no extra.
                dialogIntent.PutExtra("EXTRA_COMP_SID", item.completedServiceId + "");
                string perid_sid = item.periodicServiceIds == null ? "" : item.periodicServiceIds + "";
                dialogIntent.PutExtra("EXTRA_SID", perid_sid);
                dialogIntent.PutExtra("EXTRA_AMOUNT", item.amountSpentDouble + "");
                // The null check is made on odometerValue, while the value sent is
                // odometerValueDouble. The engine-hours extra below follows the same pattern.
                string odo_val = item.odometerValue == null ? "" : item.odometerValueDouble + "";
                dialogIntent.PutExtra("EXTRA_ODO", odo_val);
                // Sends the date as invariant yyyy-MM-dd, independent of the device locale.
                string labdat = item.lastServiceDate == null ? "" : item.lastServiceDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                dialogIntent.PutExtra("EXTRA_LAST_SERV_DATE", labdat);
                string eng_val = item.engineHrValue == null ? "" : item.engineHrValueDouble + "";
                dialogIntent.PutExtra("EXTRA_ENG_HR", eng_val);                
                string stype_desc = item.periodicServiceDesc == null ? "" : item.periodicServiceDesc + "";
                dialogIntent.PutExtra("EXTRA_STYPE_DESC", stype_desc);
                string serv_datetime = item.servDatetime == null ? "" : item.servDatetime + "";
                dialogIntent.PutExtra("EXTRA_SERV_DATETIME", serv_datetime);

                // The editor replaces this screen instead of stacking on it, so leaving the editor
                // does not come back here through the back stack.
                Finish();
                StartActivity(dialogIntent);
            }
            catch (Exception)
            {
            }
        }

        private void LayoutAddRefuel_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the fuel log form only when hasPrivilege returns true; otherwise this
                // screen stays as it is.
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sFuelLog, this, true))
                {
                    var intent = new Intent(this, typeof(FuelLogAdd));
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception) { }
        }

        private void LayoutRenwlRemndr_Click(object sender, EventArgs e)
        {
            try
            {
                // Same privilege gate, for renewal reminders.
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sRenewalReminder, this, true))
                {
                    var intent = new Intent(this, typeof(RenewalReminderList));
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception) { }
        }
        private void LayoutServRemndr_Click(object sender, EventArgs e)
        {
            try
            {
                // Same privilege gate, for service reminders.
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceReminder, this, true))
                {
                    var intent = new Intent(this, typeof(ServiceReminderList));
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception) { }
        }

        private void LayoutAdd_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Inflates the home menu and connects its search action view to this activity's searchable
        /// info and to live query filtering.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_home, menu);

            var searchItem = menu.FindItem(Resource.Id.action_search);
            var searchView = MenuItemCompat.GetActionView(searchItem);
            var searchV = (Android.Support.V7.Widget.SearchView)searchView;
            SearchManager manager = (SearchManager)GetSystemService(Context.SearchService);
            searchV.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;

            searchV.QueryTextChange += SearchView_QueryTextChange;

            return true;
        }
        /// <summary>
        /// Filters the stored full list on every keystroke, trimmed and case-insensitive on
        /// displayDesc, so clearing the text shows all records again. Before the load completes the
        /// list is null and input is ignored.
        /// </summary>
        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            if (vehicleServiceSchedules == null)
            {
                return;
            }
            List<VehicleServiceSchedule> vSchList = vehicleServiceSchedules.Where(x => x.displayDesc.ToLower().Contains(e.NewText.Trim().ToLower())).ToList();
            if(vSchList != null)
            {
                ShowInListView(vSchList);
            }
        }

        /// <summary>
        /// No items are handled here; every selection goes to the base implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }
    }
}
