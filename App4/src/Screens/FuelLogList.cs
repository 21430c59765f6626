/*
 * Shows the current vehicle's completed fuel log as a list grouped under date headers, and routes
 * the user to the add/edit, reminder and service-log screens. OnCreate sets up the toolbar, reads
 * the caller tag into origin, wires the views in InitControls, and then FillList loads entries
 * asynchronously and passes them to ShowInListView. The loaded list is kept in fuelLogs as the
 * source for text search and date filtering, and each of these rebuilds the adapter from a subset.
 * The origin tag decides which screen closing or going back returns to. A long press on the bill
 * image offers saving it as a JPEG in the public Pictures folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;
using Java.Lang;
using Java.IO;
using Android.Support.V7.App;
using System.Net.Http;
using Android.Content.PM;
using Android.Text;
using Android.Net;
using Android.Support.V7.Widget;

namespace App4.Screens
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class FuelLogList : AppCompatActivity
    {
        TextView subtitleFuellog;
        ListView lvFuelList;
        LinearLayout layoutServRemndr, layoutRenwlRemndr, layoutServLog;
        /// <summary>
        /// Full list as returned by the service. Search and filtering always start from this list,
        /// so narrowing the display never loses entries.
        /// </summary>
        List<FuelEntry> fuelLogs;
        List<string> lstDates;
        FuelLogAdapter adapter;
        ProgressDialog mProgressDialog;

        DateTime tempDate;
        LinearLayout layoutAdd;
        /// <summary>
        /// selectedFilter takes the codes T, Y, W or M handled in ShowInListViewFiltered.
        /// selectedDate must be a "start - end" range of two dd/MM/yyyy dates separated by a
        /// hyphen.
        /// </summary>
        string selectedFilter, selectedDate;
        private TextView titleFuelLog;
        /// <summary>
        /// Caller tag from the EXTRA_ORIGIN extra. It picks the return screen in
        /// Toolbar_NavigationClick and OnBackPressed.
        /// </summary>
        string origin;
        private Bitmap conv_bm, conv_bm1, conv_bm2;

        private Android.Support.Design.Widget.FloatingActionButton fabNew;
        private ImageView img_bill;
        /// <summary>
        /// Set to 0 in InitControls.
        /// </summary>
        private int bill_current;
        private ViewGroup map_track;
        private Android.App.Dialog mBottomSheetDialog;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // The layout must be set before any FindViewById call, and the toolbar must be
                // found before SetSupportActionBar, or SupportActionBar below would be null.
                SetContentView(Resource.Layout.content_fuellog_list);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.m_toolbar);

                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                toolbar.SetNavigationIcon(Resource.Drawable.ic_account_close_white_24dp);
                toolbar.NavigationClick += Toolbar_NavigationClick;


                Intent intent = Intent;
                // Read before InitControls and FillList so navigation works even if loading fails.
                // A missing extra gives null, which falls through to the Dashboard branch.
                origin = intent.GetStringExtra("EXTRA_ORIGIN");


                InitControls();
                // FillList uses lvFuelList, so it must run after InitControls has looked the view
                // up.
                FillList();

            }
            catch (System.Exception ex)
            {
                // Any setup failure is only logged, which leaves the screen partly initialised
                // rather than closing it.
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // "INFOVIEW" returns to the vehicle info screen and "ALERTS" returns to the alert
            // list. Any other value, null included, goes to the dashboard.
            if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                // Finish only marks this activity for closing, so the StartActivity call after it
                // still runs.
                Finish();
                this.StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                this.StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                Finish();
                this.StartActivity(intent);
            }
        }

        public override void OnBackPressed()
        {
            // The base call finishes this activity first, and the origin-based screen is then
            // started in its place.
            base.OnBackPressed();

            if (origin == "INFOVIEW")
            {
                Intent intent = new Intent(this, typeof(Vehicle_Info_Init));
                Finish();
                this.StartActivity(intent);
            }
            else if (origin == "ALERTS")
            {
                Intent intent = new Intent(this, typeof(vehiclelist_alerts));
                Finish();
                this.StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                Finish();
                this.StartActivity(intent);
            }

        }

        /// <summary>
        /// Decodes standard Base64 text into image bytes. DecodeByteArray returns null when the
        /// bytes are not a decodable image.
        /// </summary>
        public Android.Graphics.Bitmap Base64ToBitmap(string base64String)
        {
            byte[] bytes = Android.Util.Base64.Decode(base64String, Base64Flags.Default);
            return Android.Graphics.BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Looks up every view and attaches all handlers. Every later handler relies on these
        /// fields, so a failure here is swallowed and leaves the remaining views unwired.
        /// </summary>
        private void InitControls()
        {

            try
            {
                titleFuelLog = FindViewById<TextView>(Resource.Id.title);
                subtitleFuellog = FindViewById<TextView>(Resource.Id.subtitle);
                lvFuelList = FindViewById<ListView>(Resource.Id.lvFuelList);


                layoutServRemndr = FindViewById<LinearLayout>(Resource.Id.layoutServRemndr);
                layoutRenwlRemndr = FindViewById<LinearLayout>(Resource.Id.layoutRenwlRemndr);
                layoutServLog = FindViewById<LinearLayout>(Resource.Id.layoutServLog);

                img_bill = FindViewById<ImageView>(Resource.Id.img_bill);
                fabNew = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fabNew);

                // The shared current vehicle may be unset, in which case the subtitle keeps its
                // layout text.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    subtitleFuellog.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
                titleFuelLog.Text = Resources.GetString(Resource.String.str_fuel_log);


                // Removing the divider lets the adapter's header rows and entries sit flush
                // against each other.
                lvFuelList.Divider = null;
                bill_current = 0;



                fabNew.Click += fabNew_Click;

                layoutServRemndr.Click += LayoutServRemndr_Click;
                layoutRenwlRemndr.Click += LayoutRenwlRemndr_Click;
                layoutServLog.Click += LayoutServLog_Click;
                lvFuelList.ItemClick += LvFuelList_ItemClick;
                img_bill.LongClick += Img_Bill_LongClick;

                map_track = FindViewById<LinearLayout>(Resource.Id.map_track);
                lvFuelList.ScrollStateChanged += LvFuelList_ScrollStateChanged;


            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Only reacts when a touch-driven scroll begins. If the last adapter row is already
        /// visible, each new touch scroll toggles the add button between visible and invisible, so
        /// it can be moved out of the way of the final entry. Anywhere else in the list the button
        /// is forced back to visible.
        /// </summary>
        private void LvFuelList_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            if (lvFuelList.IsScrollContainer)
            {
                int scrollbarwidth = lvFuelList.VerticalScrollbarWidth;
                if (e.ScrollState == ScrollState.TouchScroll)
                {
                    if (lvFuelList.Adapter.Count - 1 == lvFuelList.LastVisiblePosition)
                    {
                        if (fabNew.Visibility == ViewStates.Visible)
                        {
                            fabNew.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            fabNew.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        fabNew.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a bottom-anchored, full-width sheet whose save option calls SavetoPhone_Btn_Click.
        /// The dialog is kept in mBottomSheetDialog so that handler can hide it afterwards.
        /// </summary>
        private void Img_Bill_LongClick(object sender, View.LongClickEventArgs e)
        {
            mBottomSheetDialog = new Android.App.Dialog(this, Resource.Style.MaterialDialogSheetAnimate);
            mBottomSheetDialog.SetContentView(Resource.Layout.storage_image_options);
            mBottomSheetDialog.SetCancelable(true);
            var lyt_save_image = mBottomSheetDialog.FindViewById<Android.Widget.LinearLayout>(Resource.Id.lyt_save_image);
            lyt_save_image.Click += SavetoPhone_Btn_Click;
            mBottomSheetDialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            mBottomSheetDialog.Window.SetGravity(Android.Views.GravityFlags.Bottom);
            mBottomSheetDialog.Show();
        }

        private void CreateDirectoryForPictures()
        {
            try
            {
                // Sets the shared ImagInfo._dir to a FuelBills folder under the public Pictures
                // directory and creates it with any missing parents. Callers read ImagInfo._dir
                // right after this, so it has to run first.
                ImagInfo._dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "FuelBills");
                if (!ImagInfo._dir.Exists())
                {
                    ImagInfo._dir.Mkdirs();
                }
            }
            catch (System.Exception)
            {

                System.Console.WriteLine("Exception occurred");
            }
        }

        /// <summary>
        /// Assumes img_bill currently shows a BitmapDrawable, because the cast throws for any other
        /// drawable type.
        /// </summary>
        void SavetoPhone_Btn_Click(object sender, System.EventArgs e)
        {
            Bitmap bitmap = ((BitmapDrawable)img_bill.Drawable).Bitmap;

            CreateDirectoryForPictures();
            // ToFileTime gives the current time as 100-nanosecond ticks since 1601, so saves made
            // at different moments get distinct names such as fuelbill_<ticks>.jpg.
            string filePath = ImagInfo._dir.Path + "/" + string.Format("fuelbill_{0}.jpg", DateTime.Now.ToFileTime());

            FileStream fs = new FileStream(filePath, FileMode.Create);
            // Quality 100 is the highest JPEG quality the compressor accepts, and the stream is
            // closed before the scan below reads the file.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
            fs.Close();

            // The media scanner broadcast registers the new file so gallery apps can list it
            // without waiting for a rescan.
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            var contentUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
            mediaScanIntent.SetData(contentUri);
            this.SendBroadcast(mediaScanIntent);

            Toast.MakeText(this, Resources.GetString(Resource.String.str_image_saved), ToastLength.Short).Show();

            mBottomSheetDialog.Hide();
        }



        private void fabNew_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(FuelLogAdd));

                Finish();
                this.StartActivity(intent);
            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// Copies the displayed refuel date of each loaded entry into lstDates in list order,
        /// duplicates included. If fuelLogs is still null, the loop throws and the exception is
        /// swallowed, leaving lstDates empty.
        /// </summary>
        private void GetFilterDates()
        {
            try
            {
                lstDates = new List<string>();
                foreach (FuelEntry fuel in fuelLogs)
                {
                    lstDates.Add(fuel.displayrefuelDate);
                }
            }
            catch (System.Exception)
            {

            }
        }

        private void LayoutServLog_Click(object sender, EventArgs e)
        {
            // hasPrivilege is consulted before leaving, and when it returns false this screen
            // stays open.
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceLog, this, true))
            {
                Intent intent = new Intent(this, typeof(ServiceLogAdd));
                Finish();
                this.StartActivity(intent);
            }
        }

        private void LayoutAdd_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(FuelLogAdd));
            Finish();
            this.StartActivity(intent);
        }


        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Opens FuelLogAdd in edit mode with the tapped entry's values passed as strings. Header
        /// rows from ShowInListView have no displayrefuelDate, so for them the date and time extras
        /// fall back to empty strings.
        /// </summary>
        private void LvFuelList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var resultItems = ObjectTypeHelper.Cast<FuelEntry>(lvFuelList.GetItemAtPosition(e.Position));

                Intent intent = new Intent(this, typeof(FuelLogAdd));
                intent.PutExtra("EXTRA_ACTION", "edit");
                intent.PutExtra("EXTRA_AMOUNT", resultItems.amount.ToString());
                intent.PutExtra("EXTRA_PRICEPERLITER", resultItems.fuelCostPerLitre.ToString());
                intent.PutExtra("EXTRA_LITERS", resultItems.fuelinLitre.ToString());
                intent.PutExtra("EXTRA_ODO", resultItems.odometer.ToString());


                string date = resultItems.displayrefuelDate == null ? "" : resultItems.displayrefuelDate.ToString(System.Globalization.CultureInfo.InvariantCulture);

                intent.PutExtra("EXTRA_DATE", date);

                // Takes the eight characters after the ten-character dd/MM/yyyy part and its
                // following space. For a value shaped like "dd/MM/yyyy 14:05:30" this gives
                // "14:05:30". A value shorter than 19 characters throws, and the catch below then
                // abandons navigation.
                string time = resultItems.displayrefuelDate == null ? "" : (resultItems.displayrefuelDate).Substring(11, 8);

                intent.PutExtra("EXTRA_TIME", time);
                string isfull = resultItems.isFull == null ? "" : resultItems.isFull.ToString();
                intent.PutExtra("EXTRA_FULL", isfull);


                string fulrefImg = resultItems.refuelTime == null ? "" : resultItems.refuelTime.ToString();
                intent.PutExtra("EXTRA_FLDATETIME", fulrefImg);

                Finish();
                this.StartActivity(intent);
            }
            catch (System.Exception)
            {

            }

        }

        private void LayoutRenwlRemndr_Click(object sender, EventArgs e)
        {
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sRenewalReminder, this, true))
            {
                Intent intent = new Intent(this, typeof(RenewalReminderList));
                Finish();
                this.StartActivity(intent);
            }
        }

        private void LayoutServRemndr_Click(object sender, EventArgs e)
        {
            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sServiceReminder, this, true))
            {
                Intent intent = new Intent(this, typeof(ServiceReminderList));
                Finish();
                this.StartActivity(intent);
            }
        }

        /// <summary>
        /// async void means callers cannot await it. The spinner is non-cancelable, so the user is
        /// blocked until the service call returns.
        /// </summary>
        async void FillList()
        {
            try
            {
                fuelLogs = new List<FuelEntry>();
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.str_loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                fuelLogs = await new ServiceController().getCompletedFuelLog();
                mProgressDialog.Dismiss();

                // A null result only shows the empty view. An empty list still goes through
                // ShowInListView, where the empty view is set as well.
                if (fuelLogs != null)
                {
                    ShowInListView(fuelLogs);
                }
                else
                {
                    lvFuelList.EmptyView = this.FindViewById(Resource.Id.listview_refuellog_empty);
                }

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }

        }

        /// <summary>
        /// Narrows the given entries by selectedFilter and shows the result. T and Y keep entries
        /// whose whole trimmed date text equals today's or yesterday's dd/MM/yyyy string. W and M
        /// both keep entries whose date parses between the two ends of selectedDate, inclusive. Any
        /// other code leaves the list empty. A date that cannot be parsed throws, and the catch
        /// skips refreshing the list.
        /// </summary>
        private void ShowInListViewFiltered(List<FuelEntry> fuelLogs)
        {
            try
            {
                List<FuelEntry> filteredList = new List<FuelEntry>();

                string today, yesterday, selectedDate_starts = "";
                DateTime prevDate = DateTime.Now;
                DateTime nextDate = DateTime.Now;

                today = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                yesterday = DateTime.Now.AddDays(-1).Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);


                string[] separators = new string[2];


                if (!string.IsNullOrEmpty(selectedDate))
                {
                    // Spaces are stripped after splitting on the hyphen, so "01/02/2000 -
                    // 07/02/2000" style input yields the two exact dd/MM/yyyy strings that
                    // ParseExact requires.
                    string[] parts_1 = selectedDate.Split('-');
                    selectedDate_starts = parts_1[0].Replace(" ", "");
                    string selectedDate_ends = parts_1[1].Replace(" ", "");
                    prevDate = DateTime.ParseExact(selectedDate_starts, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    nextDate = DateTime.ParseExact(selectedDate_ends, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }

                if (selectedFilter == "T")
                {
                    foreach (FuelEntry fuel in fuelLogs)
                    {
                        if (fuel.displayrefuelDate.Trim() == today.Trim())
                        {
                            filteredList.Add(fuel);
                        }
                    }
                }
                else if (selectedFilter == "Y")
                {
                    foreach (FuelEntry fuel in fuelLogs)
                    {
                        if (fuel.displayrefuelDate.Trim() == yesterday.Trim())
                        {
                            filteredList.Add(fuel);
                        }
                    }
                }
                else if (selectedFilter == "W")
                {
                    foreach (FuelEntry fuel in fuelLogs)
                    {
                        DateTime currentDate = DateTime.ParseExact(fuel.displayrefuelDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        if (currentDate >= prevDate && currentDate <= nextDate)
                        {
                            filteredList.Add(fuel);
                        }
                    }
                }
                else if (selectedFilter == "M")
                {
                    foreach (FuelEntry fuel in fuelLogs)
                    {

                        DateTime currentDate = DateTime.ParseExact(fuel.displayrefuelDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        if (currentDate >= prevDate && currentDate <= nextDate)
                        {
                            filteredList.Add(fuel);
                        }
                    }
                }

                ShowInListView(filteredList);
            }
            catch (System.Exception)
            {

            }


        }

        /// <summary>
        /// Groups entries by the date part before the first space, in order of first appearance,
        /// and puts a synthetic header FuelEntry before each group's entries. The header carries
        /// Date_expanded, such as "Monday, 05" in the invariant culture, and Month_year, such as
        /// "March 2020". Month_year is blanked when the previous group was in the same month, so
        /// the month label appears only once per run of consecutive same-month groups.
        /// </summary>
        private void ShowInListView(List<FuelEntry> fuelLogs)
        {
            try
            {
                string monthyear = "";
                string oldMonthYear = "";

                var newList = new List<FuelEntry>();
                foreach (var item in fuelLogs.GroupBy(x => x.displayrefuelDate.Split(' ')[0]).ToList())
                {
                    tempDate = DateTime.ParseExact(item.Key, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    string date = tempDate.ToString("dddd, dd", System.Globalization.CultureInfo.InvariantCulture);
                    monthyear = tempDate.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    if (oldMonthYear != monthyear)
                    {
                        oldMonthYear = monthyear;
                    }
                    else
                    {
                        monthyear = "";
                    }

                    // oldMonthYear is non-empty after the first group is processed, so every group
                    // gets a header row.
                    if (!string.IsNullOrEmpty(oldMonthYear) || !string.IsNullOrEmpty(monthyear))
                        newList.Add(new FuelEntry { Month_year = monthyear, Date_expanded = date });
                    foreach (var element in item)
                    {
                        newList.Add(element);
                    }
                }
                // A new adapter is built on each call, so search and filter results fully replace
                // whatever the list showed before.
                adapter = new FuelLogAdapter(newList, this);
                lvFuelList.Adapter = adapter;
                lvFuelList.EmptyView = this.FindViewById(Resource.Id.listview_refuellog_empty);
            }
            catch (System.Exception)
            {

            }

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);// ... Add the menu items as items in the ActionBar
 
            IMenuItem menuSearchItem = menu.FindItem(Resource.Id.menu_search);
            Android.Support.V7.Widget.SearchView searchView = (Android.Support.V7.Widget.SearchView)Android.Support.V4.View.MenuItemCompat.GetActionView(menuSearchItem);
            
            // Get the SearchManager to find it
            SearchManager manager = (SearchManager)GetSystemService(Context.SearchService);

            // Assign searchManager's info to the searchView
            searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
            // Search relies on QueryTextChange rather than the searchable configuration alone, so
            // filtering happens locally on every keystroke.
            searchView.Focusable = true;

            searchView.QueryTextChange += SearchView_QueryTextChange;

            return true;
        }

        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            if(fuelLogs == null) return;
            // The match is a case-insensitive substring test on displayDesc. Clearing the query
            // matches every entry, because any string contains the empty string, which restores
            // the full list.
            List<FuelEntry> filtered = fuelLogs.Where(x => x.displayDesc.ToLower().Contains(e.NewText.Trim().ToLower())).ToList();
            if (filtered != null)
            {
                ShowInListView(filtered);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The add action opens FuelLogAdd without EXTRA_ACTION, unlike the edit path in
            // LvFuelList_ItemClick.
            if (item.ItemId == Resource.Id.menu_add)
            {
                Intent intent = new Intent(this, typeof(FuelLogAdd));
                Finish();
                this.StartActivity(intent);
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
