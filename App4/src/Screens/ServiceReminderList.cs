/*
 * Shows the current vehicle's service reminders and routes the user to related screens. OnCreate
 * sets up two toolbars, reads the EXTRA_ORIGIN extra, binds the views in InitControls and then
 * starts FillList. FillList fetches reminders asynchronously and hands them to ShowInListView,
 * which flattens them into heading rows and reminder rows for ServiceReminderAdapter. A long press
 * records the pressed reminder's id and periodicServiceId and reveals a second toolbar, whose done
 * item opens ServiceReminderDone with those values; a plain tap opens ServiceReminderAdd in edit
 * mode with the reminder's fields as string extras. The search box filters the fetched list by
 * description, and every screen change finishes this activity before starting the next one.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using App4.ModelAdapter;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Data;
using System.Linq;
using App4.Utils;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using System.Globalization;

namespace App4.Screens
{
    /// <summary>
    /// The NoActionBar theme leaves the bar to the layout's own toolbars, which OnCreate installs
    /// as the support action bar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = 
        Android.Content.PM.ScreenOrientation.Portrait)]
    public class ServiceReminderList : AppCompatActivity
    {
        private LinearLayout llAddRefl;
        private LinearLayout llAddServRem;
        private LinearLayout llRenRemdr;
        private LinearLayout llServLog;
        private ListView lvServRemndr;
        private TextView subtitleServRem;
        /// <summary>
        /// Replaced each time the list is built and on every search keystroke, so it always wraps
        /// whatever list is currently bound.
        /// </summary>
        ServiceReminderAdapter adapter;
        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Holds the fetched reminders in reversed server order; ShowInListView and the search
        /// filter read it. It becomes null when the fetch returns null.
        /// </summary>
        List<VehicleServiceSchedule> vehicleServiceSchedules;
        /// <summary>
        /// Scratch value for the due date parsed in ShowInListView's grouping pass.
        /// </summary>
        private DateTime tempDate;
        private TextView titleServRem;
        private List<string> lstDates;
        /// <summary>
        /// Second toolbar carrying the done menu; it is hidden until a long press, and hidden again
        /// on cancel and on every resume.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar toolbarDone;
        /// <summary>
        /// id and sid are set by a long press from the pressed reminder, and the done menu item
        /// sends them to ServiceReminderDone.
        /// </summary>
        private string id;
        private string sid;
        /// <summary>
        /// The top margin of this container is switched between 220 while the done toolbar is shown
        /// and 130 while it is hidden.
        /// </summary>
        private RelativeLayout rrServList;
        /// <summary>
        /// Value of EXTRA_ORIGIN; it decides which screen the up arrow and back button open.
        /// </summary>
        private string origin;
        private FloatingActionButton fabNew;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ServRemindLayout);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbarDone = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarDone);
                toolbarDone.InflateMenu(Resource.Menu.ToolBar);
                toolbarDone.Visibility = ViewStates.Gone;
                // toolbarDone is installed as the support action bar first, so the up and home
                // flags are applied to it. The main toolbar then replaces it below, while
                // toolbarDone keeps its own cancel icon and handlers.
                SetSupportActionBar(toolbarDone);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbarDone.SetNavigationIcon(Resource.Drawable.ic_cancel);
                toolbarDone.NavigationClick += ToolbarDone_CancelClick;
                toolbarDone.MenuItemClick += ToolbarDone_MenuItemClick;
                // The main toolbar becomes the final support action bar, so the search menu from
                // OnCreateOptionsMenu is placed on it, while toolbarDone keeps the ToolBar menu it
                // inflated itself.
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
                toolbar.NavigationClick += Toolbar_NavigationClick;
                Intent intent = this.Intent;
                // This is read before any navigation handler can run; it is null when the extra is
                // absent, which sends navigation to Dashboard.
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                // InitControls must run before FillList, because FillList and ShowInListView use
                // lvServRemndr.
                InitControls();
                FillList();
            }
            catch (Exception exception)
            {
                // Exceptions are only logged, so a failure partway through leaves the later setup
                // steps undone.
                System.Console.WriteLine(exception.Message);
            }
        }

        private void ToolbarDone_MenuItemClick(object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            try
            {
                // Only the done item acts. It passes the ids recorded by the last long press and
                // finishes this screen before starting ServiceReminderDone.
                if (e.Item.ItemId == Resource.Id.doneMenu)
                {
                    Intent intent = new Intent(this, typeof(ServiceReminderDone));
                    intent.PutExtra("EXTRA_ID", id);
                    intent.PutExtra("EXTRA_SID", sid.ToString());
                    this.Finish();
                    this.StartActivity(intent);
                }
            }
            catch (Exception exception)
            {

            }
        }

        private void ToolbarDone_CancelClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            toolbarDone.Visibility = ViewStates.Gone;
            Android.Support.Design.Widget.CoordinatorLayout.LayoutParams layoutParams = new Android.Support.Design.Widget.CoordinatorLayout.LayoutParams(
                FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent);
            // Visibility was set to Gone one step earlier, so the else branch runs and the list
            // container gets a top margin of 130.
            if (toolbarDone.Visibility == ViewStates.Visible)
            {
                layoutParams.TopMargin = 220;
                rrServList.LayoutParameters = layoutParams;
            }
            else
            {
                layoutParams.TopMargin = 130;
                rrServList.LayoutParameters = layoutParams;
            }
        }

        /// <summary>
        /// The progress dialog is not cancelable. It is dismissed before the null test, so a null
        /// reply shows the empty view.
        /// </summary>
        private async void FillList()
        {
            try
            {
                // The awaited result below replaces this empty list, so a null reply sets the
                // field to null.
                vehicleServiceSchedules = new List<VehicleServiceSchedule>();
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.AlertLoading));
                mProgressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // The continuation resumes on the UI thread that started the await, which lets the
                // dialog and the list view be touched after it.
                vehicleServiceSchedules = await new ServiceController().getServiceReminder();
                // Reverse runs after the null test, so a null result reaches the else branch.
                // Reversing flips the server order, and both the overdue pass and the grouping
                // below follow this order.
                mProgressDialog.Dismiss();
                if (vehicleServiceSchedules != null)
                {
                    vehicleServiceSchedules.Reverse();
                    ShowInListView(vehicleServiceSchedules);
                }
                else
                    lvServRemndr.EmptyView = FindViewById(Resource.Id.serv_remind_empty);
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
        }
        private void ShowInListView(List<VehicleServiceSchedule> vehicleServiceSchedules)
        {
            try
            {
                List<VehicleServiceSchedule> vehicleServiceSchedule_list = new List<VehicleServiceSchedule>();
                // Reminders are grouped by due-date text, and those without one share a far-future
                // sentinel key. Groups keep the order in which their keys first appear in the
                // reversed list, not calendar order.
                List<IGrouping<string, VehicleServiceSchedule>> groupedList = vehicleServiceSchedules.GroupBy(
                        x => (x.serviceDueDateStr == null) ? "01-Jan-9999" : x.serviceDueDateStr).ToList();
                string firstYearCheck = "";
                string currentYear = "";
                string showLabelText = "";
                // firstYearCheck ensures the overdue heading is added at most once, and
                // showLabelText records that it was added.
                firstYearCheck = "Y";
                foreach (VehicleServiceSchedule alertSchedule in vehicleServiceSchedules)
                {
                    // In the first pass, reminders whose dueStatus is "R" go at the top, preceded
                    // by a single heading row whose only set field is the overdue text.
                    if (alertSchedule.dueStatus == "R")
                    {
                        if (firstYearCheck == "Y")
                        {
                            firstYearCheck = "";
                            showLabelText = "Y";
                            vehicleServiceSchedule_list.Add(new VehicleServiceSchedule
                            { overdue = this.Resources.GetString(Resource.String.alert_status_overdue) });
                        }
                        vehicleServiceSchedule_list.Add(alertSchedule);
                    }
                }
                // The second pass walks every group. Each group gets a header row with Month_year
                // taken from its parsed key, followed by that group's reminders.
                foreach (IGrouping<string, VehicleServiceSchedule> lstVehicle in groupedList)
                {
                    string yearContent = "";
                    // ParseExact with the invariant culture expects a two-digit day, an English
                    // month abbreviation and a four-digit year. Any other text throws, the catch
                    // logs it, and no adapter is set.
                    tempDate = DateTime.ParseExact(lstVehicle.Key, "dd-MMM-yyyy", CultureInfo.InvariantCulture);
                    // The sentinel key yields "January 9999", so undated reminders are placed
                    // under that header.
                    string currentMonthYear = tempDate.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
                    // Only the first of consecutive groups in the same month keeps the month text.
                    // For example, two groups from one month followed by one from the next give
                    // headers with the first month's name, an empty string, and the next month's
                    // name.
                    if (currentYear != currentMonthYear)
                    {
                        currentYear = currentMonthYear;
                    }
                    else
                    {
                        currentMonthYear = "";
                    }

                    // currentYear starts as an empty string and is only ever assigned formatted
                    // text, so it is never null here and a header row is added for every group.
                    if (!string.IsNullOrEmpty(showLabelText) || currentYear != null)
                    {
                        VehicleServiceSchedule alertSchedule = new VehicleServiceSchedule
                        { Month_year = currentMonthYear };
                        vehicleServiceSchedule_list.Add(alertSchedule);
                    }
                    foreach (VehicleServiceSchedule alertSchedule in lstVehicle)
                    {
                        vehicleServiceSchedule_list.Add(alertSchedule);
                    }
                }
                // The adapter receives the flattened list, so heading rows and reminders share
                // positions, and clicks and long presses read their entry by that position.
                adapter = new ServiceReminderAdapter(vehicleServiceSchedule_list, this);
                lvServRemndr.Adapter = adapter;
                // The empty view is shown whenever the bound adapter has no rows.
                lvServRemndr.EmptyView = FindViewById(Resource.Id.serv_remind_empty);
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
        }
        private void InitControls()
        {
            try
            {
                titleServRem = FindViewById<TextView>(Resource.Id.titleServRem);
                subtitleServRem = FindViewById<TextView>(Resource.Id.subtitleServRem);
                lvServRemndr = FindViewById<ListView>(Resource.Id.lvServRemndr);
                llRenRemdr = FindViewById<LinearLayout>(Resource.Id.llRenRemdr);
                llServLog = FindViewById<LinearLayout>(Resource.Id.llServLog);
                llAddRefl = FindViewById<LinearLayout>(Resource.Id.llAddRefl);
                rrServList = FindViewById<RelativeLayout>(Resource.Id.rrServList);
                llRenRemdr.Click += LlRenRemdr_Click;
                llServLog.Click += LlServLog_Click;
                llAddRefl.Click += LlAddRefl_Click;
                lvServRemndr.ItemLongClick += LvServRemndr_ItemLongClick;
                // Taps are handled by LvServRemndr_ItemClick1, which opens the editor.
                lvServRemndr.ItemClick += LvServRemndr_ItemClick1;
                lvServRemndr.Divider = null;
                // When no vehicle is selected, the subtitle keeps its layout text.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    subtitleServRem.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
                titleServRem.Text = this.Resources.GetString(Resource.String.line_singleReminder);
                fabNew = FindViewById<FloatingActionButton>(Resource.Id.fabServRemList);
                fabNew.Click += fabNew_Click; 
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
        }

        private void fabNew_Click(object sender, EventArgs e)
        {
            try
            {
                // This opens ServiceReminderAdd without EXTRA_ACTION, unlike a tap on a row, which
                // sets it to "edit".
                Intent intent = new Intent(this, typeof(ServiceReminderAdd));
                this.Finish();
                this.StartActivity(intent);
            }
            catch (Exception)
            {

            }
        }

        private void LvServRemndr_ItemClick1(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The position indexes the adapter's flattened list, so the entry may be a heading
                // row as well as a reminder.
                VehicleServiceSchedule vehicleSchedule = lvServRemndr.GetItemAtPosition(e.Position).Cast<VehicleServiceSchedule>();
                Intent intent = new Intent(this, typeof(ServiceReminderAdd));
                intent.PutExtra("EXTRA_ACTION", "edit");
                intent.PutExtra("EXTRA_SID", vehicleSchedule.periodicServiceId.ToString());
                intent.PutExtra("EXTRA_SERV_DESC", vehicleSchedule.periodicServiceDesc);
                // Nullable values become empty strings, so the editor receives a string for each
                // key. The engine hour and odometer extras use the Double properties only after
                // the raw value is known to be non-null.
                var engine_hr = (vehicleSchedule.serviceDueEngineHr == null) ? "" : vehicleSchedule.serviceDueEngineHrDouble.ToString();
                intent.PutExtra("EXTRA_ENG_HR", engine_hr);
                var odo = (vehicleSchedule.serviceDueMileage == null) ? "" : vehicleSchedule.serviceDueMileageDouble.ToString();
                intent.PutExtra("EXTRA_ODO", odo);
                // The due date is sent as yyyy-MM-dd with the invariant culture, so the format
                // does not depend on the device locale.
                var due_date = (vehicleSchedule.serviceDueDate == null) ? "" : vehicleSchedule.serviceDueDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                intent.PutExtra("EXTRA_SERV_DUE_DATE", due_date);
                // The threshold and reminder interval values are converted to text without a null
                // test.
                intent.PutExtra("EXTRA_ENG_HR_THRESHOLD", vehicleSchedule.engineHr_threshold.ToString());
                intent.PutExtra("EXTRA_REMN_DIST", vehicleSchedule.reminderDistanceDouble.ToString());
                intent.PutExtra("EXTRA_REMN_DAYS", vehicleSchedule.reminderDays.ToString());
                var manu_set_remind = (vehicleSchedule.manuallySetNextReminder == null) ? "" : vehicleSchedule.manuallySetNextReminder.ToString();
                intent.PutExtra("EXTRA_MANLY_SET_REMNDR", manu_set_remind);
                var email = (vehicleSchedule.email == null) ? "" : vehicleSchedule.email.ToString();
                intent.PutExtra("EXTRA_EMAIL", email);
                var sms = (vehicleSchedule.sms == null) ? "" : vehicleSchedule.sms.ToString();
                intent.PutExtra("EXTRA_SMS", sms);
                // This screen is finished first, so returning from the editor does not come back
                // to this instance.
                this.Finish();
                this.StartActivity(intent);
            }
            catch(Exception exception)
            {

            }
        }

        private void LvServRemndr_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                Android.Support.Design.Widget.CoordinatorLayout.LayoutParams layoutParams = new Android.Support.Design.Widget.CoordinatorLayout.LayoutParams(
                FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent);
                // This shows the done toolbar. With it visible, the if branch runs and pushes the
                // list container down to a top margin of 220.
                toolbarDone.Visibility = ViewStates.Visible;
                if (toolbarDone.Visibility == ViewStates.Visible)
                {
                    layoutParams.TopMargin = 220;
                    rrServList.LayoutParameters = layoutParams;
                }
                else
                {
                    layoutParams.TopMargin = 130;
                    rrServList.LayoutParameters = layoutParams;
                }
                // The pressed row's ids are recorded for the done menu, and a later long press
                // overwrites them.
                VehicleServiceSchedule vehicleSchedule = lvServRemndr.GetItemAtPosition(e.Position).Cast<VehicleServiceSchedule>();
                id = vehicleSchedule.id.ToString();
                sid = vehicleSchedule.periodicServiceId.ToString();
            }
            catch(Exception exception)
            {

            }
        }

        private void LvServRemndr_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            toolbarDone.Visibility = ViewStates.Visible;
        }
        protected override void OnResume()
        {
            base.OnResume();
            // toolbarDone is null only if OnCreate failed before assigning it. Otherwise the done
            // toolbar is hidden on every return to this screen, while id and sid keep their last
            // values.
            if (toolbarDone != null)
            {
                toolbarDone.Visibility = ViewStates.Gone;
            }
        }
        private void GetFilterDates()
        {
            try
            {
                lstDates = new List<string>();
                DateTime tempDate;
                foreach (VehicleServiceSchedule vehicleServiceSch in vehicleServiceSchedules)
                {
                    if (vehicleServiceSch.serviceDueDateStr != null)
                    {
                        tempDate = DateTime.ParseExact(vehicleServiceSch.serviceDueDateStr, "dd-MMM-yyyy", CultureInfo.InvariantCulture);
                        lstDates.Add(tempDate.ToShortDateString());
                    }
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_search, menu);
            // The search item's action view comes back as a Java view reference, so JavaCast is
            // used to reach it as the support SearchView.
            Android.Support.V7.Widget.SearchView searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.searchButton)).JavaCast<Android.Support.V7.Widget.SearchView>();
            SearchManager searchManager = (SearchManager)GetSystemService(Context.SearchService);
            searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;
            // Each text change rebuilds the adapter from vehicleServiceSchedules.
            searchView.QueryTextChange += SearchView_QueryTextChange;
            return true;
        }


        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            // The field is null when the fetch returned null, and typing then leaves the current
            // list as it is.
            if (vehicleServiceSchedules == null)
            {
                return;
            }

            // The filter uses the raw reminder list, so heading and month rows disappear while
            // searching. An entry with a null periodicServiceDesc is treated as empty text.
            // An empty query matches every entry.
            var check = vehicleServiceSchedules.Where(x => (x.periodicServiceDesc ?? "").ToLower().Contains(e.NewText.Trim().ToLower())).ToList();
            if (check != null)
            {
                adapter = new ServiceReminderAdapter(check, this);
                lvServRemndr.Adapter = adapter;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            return base.OnOptionsItemSelected(item);
        }
        private void LlAddRefl_Click(object sender, EventArgs e)
        {
            // hasPrivilege gates the move; when it returns false, this screen stays open.
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sFuelLog, this, true))
            {
                Intent intent = new Intent(this, typeof(FuelLogAdd));
                this.Finish();
                this.StartActivity(intent);
            }
        }
        private void LlServLog_Click(object sender, EventArgs e)
        {
            // The service log editor opens only when hasPrivilege allows it; otherwise nothing
            // changes.
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceLog, this, true))
            {
                Intent intent = new Intent(this, typeof(ServiceLogAdd));
                this.Finish();
                this.StartActivity(intent);
            }
        }
        private void LlRenRemdr_Click(object sender, EventArgs e)
        {
            // The renewal reminder list opens only when hasPrivilege allows it; otherwise nothing
            // changes.
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sRenewalReminder, this, true))
            {
                Intent intent = new Intent(this, typeof(RenewalReminderList));
                this.Finish();
                this.StartActivity(intent);
            }
        }
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // INFOVIEW returns to Vehicle_Info_Init, ALERTS returns to vehiclelist_alerts, and any
            // other value, including null, opens Dashboard.
            if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                this.StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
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

        public override void OnBackPressed()
        {
            // The base call already finishes the activity. The origin screen is then started with
            // the same routing as the up arrow.
            base.OnBackPressed();
            if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                this.StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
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
