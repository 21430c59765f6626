/*
 * Shows a vehicle's trip history for a chosen time range as a list of trips and as coloured route
 * lines on a Google map, and can replay the route with a moving, rotated vehicle marker. On create
 * it either restores trips cached in SharedUtilityFunctions or builds a from/to range from the
 * shared history option and fetches trips through VehicleAPI. Each trip gets a colour by position,
 * fills the list, and is drawn as segments tagged with their end sample; that segment list drives
 * both tap-to-inspect and timed playback. Playback keeps running only while the shared
 * current-activity value reads "Mapview".
 */
namespace App4.Screens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Support.Design.Widget;
    using Android.Support.V7.App;
    using Android.Views;
    using Android.Widget;
    using Com.Sothree.Slidinguppanel;
    using App4.AVLViewShared.Data;
    using App4.AVLViewShared.Model;
    using App4.AVLViewShared.Service;
    using App4.ModelAdapter;
    using App4.Utils;
    using Toolbar = Android.Support.V7.Widget.Toolbar;
    using AlertDialog = Android.Support.V7.App.AlertDialog;

    /// <summary>
    /// Locked to portrait. The theme has no action bar because OnCreate installs its own toolbar as
    /// the support action bar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TripHistoryList : AppCompatActivity, IOnMapReadyCallback
    {
        #region Declarations

        private TextView txtvehiclename;
        private TextView txt_title_plateno;
        private TextView txt_frmto_time_map;
        private TextView txt_tot_distance_map;
        private TextView txt_tot_duration_map;
        private TextView txt_frmto_date_map;
        private TextView txt_driverName;
        private TextView txt_ibutton;
        private TextView txt_location;
        private TextView txt_vehStatus;
        private TextView txt_vehSpeed;
        private TextView txt_ododec;
        private TextView txt_odo0;
        private TextView txt_odo1;
        private TextView txt_odo2;
        private TextView txt_odo3;
        private TextView txt_odo4;
        private TextView txt_odo5;
        private TextView txt_odo6;
        private TextView txt_odo7;
        private LinearLayout ll_odo5;
        private LinearLayout ll_odo6;
        private LinearLayout ll_odo7;
        private LinearLayout ll_odo_reading_hist;
        private LinearLayout map_bottom;
        private ImageView img_location;
        private LinearLayout ll_play;
        private LinearLayout ll_pause;
        private LinearLayout ll_tripdetails;
        private LinearLayout ll_trip_list;
        private LinearLayout ll_list_parent;
        private ListView lv_triphistory;
        private FloatingActionButton fabCalender;
        private FloatingActionButton fab_info;
        private SlidingUpPanelLayout mLayout;
        private ImageView img_close;
        private LinearLayout ll_markerview;
        private ImageView img_marker;
        private View view;
        /// <summary>
        /// Every drawn route segment, in drawing order. Each Tag holds the sample at the segment's
        /// end point, and both playCounter and a sample's index point into this list.
        /// </summary>
        private List<Polyline> lstPolyLines;
        private List<VehicleLocator> lstVehicleLocators;
        private List<LatLng> navPos;
        CancellationTokenSource cts;
        private ProgressDialog mProgressDialog;
        private TripHistoryListAdapter adapter;
        private string isParkEnabled;
        /// <summary>
        /// Trips currently shown, replaced by the API result or by the cached shared list.
        /// </summary>
        private List<TrackListMob> tracklist = new List<TrackListMob>();
        /// <summary>
        /// Colour of the trip being drawn. ShowInMapview sets it before each GetHistoryLocation
        /// call, which parses it for every segment of that trip.
        /// </summary>
        private string curColor = "";
        /// <summary>
        /// Default range strings. GetFromTo_DateTime overwrites them with 12-hour "hh:mm tt"
        /// strings for the preset options.
        /// </summary>
        private string fromtme = "00:00:00";
        private string totme = "23:59:50";

        /// <summary>
        /// Range strings sent to the API, built by GetDBDateTime. The intent extras read into them
        /// are overwritten whenever a fresh fetch is made.
        /// </summary>
        private string from;
        private string to;
        private GoogleMap map;
        private Marker myVehicle;

        TimeSpan historyTimeFrom;
        TimeSpan historyTimeTo;
        /// <summary>
        /// Date whose day, month and year go into both range strings.
        /// </summary>
        DateTime dtHistory;

        /// <summary>
        /// True while the playback loop should keep stepping. Clearing it stops BeginPlay at its
        /// next step.
        /// </summary>
        bool isOnPlay = false;
        /// <summary>
        /// Index in lstPolyLines of the next segment to replay. It is kept across pause, so
        /// pressing play resumes from the same segment.
        /// </summary>
        int playCounter = 0;

        private bool needZoom = true;

        /// <summary>
        /// Zoom used when focusing the marker on a single sample, on play start and on segment tap.
        /// </summary>
        private float CITY_LEVEL_ZOOM = 15;

        public string gMapBehaviour = "History";

        MapFragment _mapFragment;
        ViewGroup map_track;
        private IMenu menu_map;
        int _callno = 1;
        /// <summary>
        /// Origin for a segment that ends at sample 0 of a list; a single-sample trip sets it to
        /// that sample.
        /// </summary>
        LatLng _lastloc = new LatLng(0, 0);
        private string tempDate = "";

        /// <summary>
        /// Collects the start point of every drawn segment across all trips, so the camera can
        /// frame the whole route once the last trip is drawn.
        /// </summary>
        private LatLngBounds.Builder builder_new = new LatLngBounds.Builder();
        /// <summary>
        /// Running segment number, stored in each sample's index as its segment is added.
        /// </summary>
        private int index;
        /// <summary>
        /// Status of the previously replayed sample. SetVehicleImage uses it to give an idle sample
        /// the moving colour when it follows a moving one.
        /// </summary>
        string pre_status = "";

        #endregion

        #region Events

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
           try
            {
                SetContentView(Resource.Layout.TripHistoryList);
                mLayout = (SlidingUpPanelLayout)FindViewById(Resource.Id.sliding_layout);
                var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                //Set Navigation Icon Manually from Drawables/Mipmap
                toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_black_24dp);
                toolbar.NavigationClick += this.Toolbar_NavigationClick;
                // InitControls blanks all labels, so the vehicle name and plate are set again
                // below after it runs.
                InitControls();
                Intent intent = Intent;
                // isValid checks this value; once OnDestroy clears it, BeginPlay stops.
                SharedUtilityFunctions.currentActivity = "Mapview";
                gMapBehaviour = intent.GetStringExtra("MAP_BEHAVIOUR");
                from = intent.GetStringExtra("EXTRA_FROM");
                to = intent.GetStringExtra("EXTRA_TO");
                tempDate = intent.GetStringExtra("EXTRA_DATE");
                txtvehiclename.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                txt_title_plateno.Text = SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                dtHistory = DateTime.Now;

                // The map arrives asynchronously in OnMapReady, so map is still null when the
                // loading paths below start.
                InitMapFragment();

                // When the shared flag is set, the cached trips are shown instead of fetching, and
                // the flag is reset so the next open fetches again.
                if (SharedUtilityFunctions.Hist_opt_close)
                {
                    fillPrevList();
                    SharedUtilityFunctions.Hist_opt_close = false;
                }
                else
                {
                    // The range must be built first, because FillTripHistoryList sends from and to
                    // to the API.
                    GetFromTo_DateTime();
                    FillTripHistoryList();

                }
                // The click event for the details in the list if the user clicks on an event in the list
                lv_triphistory.ItemClick += Lv_Triphistory_ItemClick;
                fabCalender.Click += FabCalender_Click;

                // The panel anchors at 75% of the height. PanelStateChanged turns drags into a
                // toggle between fully open and collapsed.
                mLayout.AnchorPoint = 0.75f;
                mLayout.PanelStateChanged += PanelStateChanged;
                ll_tripdetails.Visibility = Android.Views.ViewStates.Gone;
                fab_info.Visibility = Android.Views.ViewStates.Gone;

            }
            catch (Exception ex)
            {

            }
        }

       

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing this makes isValid false, so a running playback loop ends at its next step
            // instead of touching this activity's views.
            SharedUtilityFunctions.currentActivity = "";
        }


        /// <summary>
        /// Restores the last fetched trips (shared list and date) when returning from the options
        /// screen, instead of calling the API again. The 5 s delay runs before drawing, likely so
        /// the map is ready. With an empty list the progress dialog is dismissed at once.
        /// </summary>
        private async void fillPrevList()
        {
            //progress view
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_resources));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            mProgressDialog.Show();
            if (SharedUtilityFunctions.tracklist != null && SharedUtilityFunctions.tracklist.Count > 0)
            {
                // The date is stored in round-trip "o" format, so the ParseExact below reads it
                // back exactly.
                tempDate = SharedUtilityFunctions.Hist_dt.ToString("o", CultureInfo.InvariantCulture);
                tracklist = SharedUtilityFunctions.tracklist;
                await Task.Delay(5000);
                SetTripColor(tracklist);
                ShowInListView(tracklist);
                // distMtr sums to metres. dur is summed and passed to getFormattedDuration, which
                // treats the total as milliseconds.
                double totaldistance = tracklist.Sum(item => item.distMtr);
                var totalduration = tracklist.Sum(item => item.dur);

                // For example, a 15250 m total shows as 15.25 followed by the localised km unit.
                txt_tot_distance_map.Text = Math.Round(totaldistance / 1000, 2).ToString() +" "+ Android.App.Application.Context.Resources.GetString(Resource.String.kms);
                txt_tot_duration_map.Text = getFormattedDuration(totalduration);
                txt_frmto_time_map.Text = SharedUtilityFunctions.frmtme_disp + "-" + SharedUtilityFunctions.totme_disp;
                DateTime hist_date = DateTime.ParseExact(tempDate, "o", System.Globalization.CultureInfo.InvariantCulture);
                // Shows the day, the three-letter month and the year, as in "5 Mar, " followed by
                // the year.
                txt_frmto_date_map.Text = hist_date.Day.ToString(CultureInfo.InvariantCulture) + " " + GetShortMonthName(hist_date.Month) + ", " + hist_date.Year.ToString(CultureInfo.InvariantCulture);
               
                // The map is redrawn after the list so the segment list and colours match what the
                // list shows.
                ShowInMapview();
                mProgressDialog.Dismiss();
            }
            else
            {
                mProgressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Takes the first three letters of the month name in the device culture; for example,
        /// month 3 in English gives "Mar". Names of three letters or fewer are returned whole.
        /// </summary>
        private static string GetShortMonthName(int month)
        {
            string name = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month);
            return name.Length > 3 ? name.Substring(0, 3) : name;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Cancels the token source created by the play and calendar handlers when the activity
            // leaves the foreground.
            if (cts != null)
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// Formats dtHistory's date and the given time without zero padding. For example, day 5 of
        /// month 3 with 7 h 5 min 9 s gives "5/3/", then the year, then " 7:5:9". It is used for
        /// the custom range, whose times are TimeSpans.
        /// </summary>
        private string GetDBDateTime(TimeSpan tm)
        {
            string dbdate = dtHistory.Date.Day.ToString() + "/" + dtHistory.Date.Month.ToString() + "/" + dtHistory.Date.Year.ToString();
            dbdate = dbdate + " " + tm.Hours.ToString() + ":" + tm.Minutes.ToString() + ":" + tm.Seconds.ToString();
            return dbdate;
        }

        /// <summary>
        /// Parses a 12-hour time string with the invariant culture and appends it as zero-padded
        /// 24-hour time, so "02:30 PM" gives "14:30:00". The date part stays unpadded, as in the
        /// other overload.
        /// </summary>
        private string GetDBDateTime(DateTime dt_History, string tm)
        {
            DateTime selectedtime = DateTime.Parse(tm, System.Globalization.CultureInfo.InvariantCulture);
            string dbdate = dt_History.Date.Day.ToString() + "/" + dt_History.Date.Month.ToString() + "/" + dt_History.Date.Year.ToString();
            dbdate = dbdate + " " + selectedtime.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            return dbdate;
        }
        /// <summary>
        /// Turns SharedUtilityFunctions.Hist_opt into the from/to strings. "T" is midnight to now,
        /// "Y" the whole previous day, "1", "2" and "4" the last N hours, and "C" the custom
        /// TimeSpans on Hist_dt. For every option except "C", it also stores upper-cased display
        /// times that the cached-list path shows later.
        /// </summary>
        private void GetFromTo_DateTime()
        {
            dtHistory = SharedUtilityFunctions.Hist_dt;
            tempDate = SharedUtilityFunctions.Hist_dt.ToString("o", CultureInfo.InvariantCulture);
            int fromDayOffset = 0;
            if (SharedUtilityFunctions.Hist_opt == "T")
            {
                fromtme = "12:00 AM";
                // The invariant culture keeps the AM/PM marker in English, so DateTime.Parse in
                // GetDBDateTime can read it back.
                totme = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
            if (SharedUtilityFunctions.Hist_opt == "Y")
            {
                fromtme = "12:00 AM";
                totme = "11:59 PM";
                // Yesterday replaces the shared history date, so both ends fall on the day before
                // now.
                dtHistory = DateTime.Now.AddDays(-1);

            }
            else if (SharedUtilityFunctions.Hist_opt == "1" || SharedUtilityFunctions.Hist_opt == "2" || SharedUtilityFunctions.Hist_opt == "4")
            {
                {
                    // For these options Hist_opt holds the hour count itself, so "2" gives 2
                    // hours.
                    int selectedhour = Convert.ToInt16(SharedUtilityFunctions.Hist_opt);
                    // An hour range crossing midnight takes the from time on the day before
                    // dtHistory's date.
                    fromtme = DateTime.Now.AddHours(-selectedhour).ToString("hh:mm tt", CultureInfo.InvariantCulture);
                    // For example, at 01:30 with option "2" the from time is 11:30 PM of the day
                    // before. The offset becomes -1, so only the from date moves back one day.
                    if (DateTime.Now.AddHours(-selectedhour).Date < DateTime.Now.Date) { fromDayOffset = -1; }
                    totme = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                }
            }
            if (SharedUtilityFunctions.Hist_opt == "C")
            {
                // The custom range uses the shared TimeSpans as they are. The display strings are
                // left as already stored in SharedUtilityFunctions, and FillTripHistoryList reads
                // them for this option.
                from = GetDBDateTime(SharedUtilityFunctions.Hist_frm);
                to = GetDBDateTime(SharedUtilityFunctions.Hist_to);
            }
            else
            {
                SharedUtilityFunctions.frmtme_disp = fromtme.ToUpper();
                SharedUtilityFunctions.totme_disp = totme.ToUpper();
                from = GetDBDateTime(dtHistory.AddDays(fromDayOffset), fromtme);
                to = GetDBDateTime(dtHistory, totme);
            }
        }

        #endregion
        #region Options.Menu

        /// <summary>
        /// Initialize menu item for the menu view
        /// </summary>
        /// <param name="menu">menu</param>
        /// <returns> to display the menu or not</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // On this screen only the gis item is shown and the loc item is hidden. The menu is
            // kept in menu_map.
            this.MenuInflater.Inflate(Resource.Menu.map_menu, menu);
            menu.FindItem(Resource.Id.toolbar_gis).SetVisible(true);
            menu.FindItem(Resource.Id.toolbar_loc).SetVisible(false);
            menu_map = menu;
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.toolbar_gis)
            {
                // Opens the vehicle info screen and finishes this one, so going back does not
                // return here.
                Intent intent2 = new Intent(this, typeof(Vehicle_Info_Init));
                this.Finish();
                StartActivity(intent2);
            }
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Makes a drag act as a toggle: a drag that starts from collapsed forces the panel
        /// expanded, and one that starts from expanded forces it collapsed, so it does not rest in
        /// between. With no trips the panel is forced hidden whatever the drag.
        /// </summary>
        private void PanelStateChanged(Object sender, SlidingUpPanelLayout.PanelStateChangedEventArgs e)
        {
            try
            {
                // Click is coming after hitting the button,
                if (e.P1 == SlidingUpPanelLayout.PanelState.Collapsed && e.P2 == SlidingUpPanelLayout.PanelState.Dragging)
                {
                    mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Expanded);
                }

                // Click is after expanding is done and resting on top
                if (e.P1 == SlidingUpPanelLayout.PanelState.Expanded && e.P2 == SlidingUpPanelLayout.PanelState.Dragging)
                {
                    mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Collapsed);
                }

                // Hide the panel if no history list found
                if (tracklist == null || tracklist.Count == 0)
                {
                    mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Hidden);
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void FabCalender_Click(object sender, EventArgs e)
        {

            if (cts != null)
            {
                cts.Cancel();
            }
            // Replaces the cancellation source, then leaves for the options screen with origin
            // "HISTORY" and finishes this activity.
            cts = new CancellationTokenSource();
            Intent intent = new Intent(this, typeof(TripHistoryOptions));
            intent.PutExtra("EXTRA_ORIGIN", "HISTORY");
            this.Finish();
            StartActivity(intent);
            cts.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Shows trip history using datetime selected
        /// </summary>

        private async void FillTripHistoryList()
        {
            try
            {
                //progress view
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_resources));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // from and to must already have been set by GetFromTo_DateTime.
                tracklist = await VehicleAPI.getVehicleTripHistory(from, to);
                //add color to the list
                SetTripColor(tracklist);

                if (tracklist != null && tracklist.Count > 0)
                {
                    // The non-empty result is cached, so fillPrevList can redraw it later without
                    // another request.
                    SharedUtilityFunctions.tracklist = tracklist;
                    ShowInListView(tracklist);
                    double totaldistance = tracklist.Sum(item => item.distMtr);
                    var totalduration = tracklist.Sum(item => item.dur);

                    txt_tot_distance_map.Text = Math.Round(totaldistance / 1000, 2).ToString() +" "+ Android.App.Application.Context.Resources.GetString(Resource.String.kms);
                    txt_tot_duration_map.Text = getFormattedDuration(totalduration);
                    // For the custom option the display times come from SharedUtilityFunctions.
                    // The presets show the 12-hour strings built in GetFromTo_DateTime.
                    if (SharedUtilityFunctions.Hist_opt == "C")
                    {
                        txt_frmto_time_map.Text = SharedUtilityFunctions.frmtme_disp + "-" + SharedUtilityFunctions.totme_disp;
                    }
                    else
                    {
                        txt_frmto_time_map.Text = fromtme + "-" + totme;
                    }
                    DateTime hist_date = DateTime.ParseExact(tempDate, "o", System.Globalization.CultureInfo.InvariantCulture);
                    txt_frmto_date_map.Text = hist_date.Day.ToString(CultureInfo.InvariantCulture) + " " + GetShortMonthName(hist_date.Month) + ", " + hist_date.Year.ToString(CultureInfo.InvariantCulture);
                   

                    ShowInMapview();
                }
                else
                {
                    mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Hidden);
                    DateTime hist_date = DateTime.ParseExact(tempDate, "o", System.Globalization.CultureInfo.InvariantCulture);
                    // Shorter "Mar 5" form used in the today and yesterday messages.
                    string histdate = GetShortMonthName(hist_date.Month) + " " + hist_date.Day.ToString(CultureInfo.InvariantCulture);
                    string msgAlert = "";
                    // The message is chosen by option. The two- and four-hour options put the hour
                    // count into the "@[hour]" placeholder, and today and yesterday put the date
                    // into "@[date]".
                    if (SharedUtilityFunctions.Hist_opt == "1")
                    {
                        msgAlert = Resources.GetString(Resource.String.noHistoryAlert);
                    }
                    if (SharedUtilityFunctions.Hist_opt == "2" || SharedUtilityFunctions.Hist_opt == "4")
                    {
                        msgAlert = Resources.GetString(Resource.String.noHistoryTwoHourAlert).Replace("@[hour]", SharedUtilityFunctions.Hist_opt);
                    }
                    if (SharedUtilityFunctions.Hist_opt == "T")
                    {
                        msgAlert = Resources.GetString(Resource.String.noHistoryTodayAlert).Replace("@[date]", histdate);
                    }
                    if (SharedUtilityFunctions.Hist_opt == "Y")
                    {
                        msgAlert = Resources.GetString(Resource.String.noHistoryTodayAlert).Replace("@[date]", histdate);
                    }
                    if (SharedUtilityFunctions.Hist_opt == "C")
                    {
                        msgAlert = Resources.GetString(Resource.String.noHistoryCustomAlert);
                    }

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetCancelable(true);
                    builder.SetTitle(msgAlert);

                    builder.SetPositiveButton(Resources.GetString(Resource.String.ok),
                               (sender, args) => {
                                   // OK sends the user back to the options screen to pick another
                                   // range.
                                   Intent intent = new Intent(this, typeof(TripHistoryOptions));
                                   this.Finish();
                                   StartActivity(intent);
                               });

                    builder.Show();
                }
                // On both paths the progress dialog stays up five more seconds before it is
                // dismissed.
                await Task.Delay(5000);
                mProgressDialog.Dismiss();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred: " + ex);
            }
        }

        /// <summary>
        /// Treats the input as milliseconds. For example, 5,400,000 is 90 minutes, so m is 30, h is
        /// 1 and the result is "1h 30m ". Once a whole day is reached, minutes are dropped:
        /// 90,000,000 (25 hours) gives "1d 1h ". The result always ends with a space.
        /// </summary>
        public static string getFormattedDuration(double time_sec)
        {
            int m = (int)((time_sec / (1000 * 60)) % 60);
            int h = (int)((time_sec / (1000 * 60 * 60)) % 24);
            int d = (int)(time_sec / (1000 * 60 * 60 * 24));

            if (d > 0)
            {
                return d.ToString() + "d " + h.ToString() + "h ";
            }
            else
            {
                return h.ToString() + "h " + m.ToString() + "m ";
            }
        }

        /// <summary>
        /// Shows trip history in list or maps view
        /// </summary>
        /// <param name="islist">is list in maps view</param>
        private void ShowListMap(bool islist)
        {
            // Shows the map and its bottom bar and resets the play controls to the stopped state.
            map_track.Visibility = Android.Views.ViewStates.Visible;
            map_bottom.Visibility = ViewStates.Visible;
            setPlay_Button();
        }

        /// <summary>
        /// Processes when a list item is clicked
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Lv_Triphistory_ItemClick(object sender, ListView.ItemClickEventArgs e)
        {
            // The list returns a Java object, which is cast to TrackListMob. Only trips that carry
            // samples are focused.
            TrackListMob obj = lv_triphistory.GetItemAtPosition(e.Position).Cast<TrackListMob>();
            List<VehicleLocatorMobileLite> vehloc = new List<VehicleLocatorMobileLite>();
            vehloc = obj.vLocator;
            if (vehloc != null)
            {
                FocusSelectedLocation(vehloc);
            }
        }

        private void ShowInMapview()
        {
            // map.Clear removes the marker from the map, so the reference is dropped and
            // SetPinLocation adds a new one.
            if (myVehicle != null)
            {
                myVehicle = null;
            }
            ClearMap();
            // SetPinLocation returns at its first await, so the loop below draws every segment
            // before it places the marker on the first one.
            SetPinLocation();
            int count = tracklist.Count;
            int counter = 0;
            foreach (TrackListMob item in tracklist)
            {
                counter++;
                TrackListMob obj = new TrackListMob();
                obj = item;
                // curColor must be set before GetHistoryLocation, which reads it for every segment
                // of this trip.
                curColor = obj.stripColor;
                List<VehicleLocatorMobileLite> vehloc = new List<VehicleLocatorMobileLite>();
                vehloc = obj.vLocator;
                if (vehloc != null)
                {
                    // Call number 0 skips GetHistoryLocation's map reset, which would otherwise
                    // wipe the trips already drawn.
                    GetHistoryLocation(vehloc, 0);
                }
                if (counter == count && lstPolyLines.Count > 0)
                {
                    // The start flag is the first point of the first segment. The end flag is the
                    // second point of the last segment, which is the last sample drawn. If no
                    // segment was drawn, no flags are added.
                    SetStartEndLocation(new LatLng(lstPolyLines[0].Points[0].Latitude, lstPolyLines[0].Points[0].Longitude), new LatLng(lstPolyLines[lstPolyLines.Count - 1].Points[1].Latitude, lstPolyLines[lstPolyLines.Count - 1].Points[1].Longitude));
                    // Fits the camera to every collected segment start, with 100 px padding.
                    CameraUpdate position = CameraUpdateFactory.NewLatLngBounds(builder_new.Build(), 100);
                    map.MoveCamera(position);
                }
            }
        }

        /// <summary>
        /// Shows trip history in list view
        /// </summary>
        /// <param name="tracklists">tracklist</param>
        private void ShowInListView(List<TrackListMob> tracklists)
        {
            try
            {
                // Binds the field tracklist, which both callers also pass in.
                adapter = new TripHistoryListAdapter(tracklist, this);
                lv_triphistory.Adapter = adapter;
                // With more than two rows, the list container is fixed at 400 dp, for example 800
                // px on a screen with density 2.0.
                if (lv_triphistory.Count > 2)
                {
                    LinearLayout.LayoutParams a = new LinearLayout.LayoutParams(ll_list_parent.Width, (int)(400 * Resources.DisplayMetrics.Density));
                    ll_list_parent.LayoutParameters = a;
                }
                ShowListMap(true);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Gives each trip a strip colour by its position: the first trip gets the first of the 47
        /// listed colours, the second trip the second, and so on. Trips past the 47th keep whatever
        /// stripColor they already had.
        /// </summary>
        private void SetTripColor(List<TrackListMob> tracklists)
        {
            try
            {
                List<TrackListMob> finalList = new List<TrackListMob>();

                List<string> colors = new List<string>();
                colors.Add("#d7d5b4");
                colors.Add("#f5cf5f");
                colors.Add("#f7aa65");
                colors.Add("#e8b0af");
                colors.Add("#fcb2a4");
                colors.Add("#f0b89d");
                colors.Add("#ff9f92");
                colors.Add("#f894b3");
                colors.Add("#f79ae4");
                colors.Add("#ffaad6");
                colors.Add("#e5a3e2");
                colors.Add("#ce93d8");
                colors.Add("#b6a0dd");
                colors.Add("#c1b5ee");
                colors.Add("#8aa7fa");
                colors.Add("#9cbbf5");
                colors.Add("#8d99ce");
                colors.Add("#7db2e7");
                colors.Add("#95dfde");
                colors.Add("#81c1e9");
                colors.Add("#70d9fb");
                colors.Add("#90e2f5");
                colors.Add("#65ccb2");
                colors.Add("#6ac7ca");
                colors.Add("#6dd9ca");
                colors.Add("#83c785");
                colors.Add("#a7d285");
                colors.Add("#c1e37c");
                colors.Add("#a9a9a9");
                colors.Add("#91a4ae");
                colors.Add("#DC143C");
                colors.Add("#FFFF00");
                colors.Add("#228B22");
                colors.Add("#008B8B");
                colors.Add("#4169E1");
                colors.Add("#9400D3");
                colors.Add("#BC8F8F");
                colors.Add("#FFA500");
                colors.Add("#00FF7F");
                colors.Add("#00FFFF");
                colors.Add("#FF1493");
                colors.Add("#87CEFA");
                colors.Add("#800000");
                colors.Add("#FFD700");
                colors.Add("#2F4F4F");
                colors.Add("#BDB76B");
                colors.Add("#DDA0DD");

                int counter = 0;
                foreach (TrackListMob item in tracklists)
                {
                    if (counter < colors.Count)
                    {
                        item.stripColor = colors[counter];
                        finalList.Add(item);
                        counter++;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            // Clears the restore flag so the next history screen fetches anew, then goes to the
            // vehicle list with origin "HISTORY".
            SharedUtilityFunctions.Hist_opt_close = false;
            Intent intent = new Intent(this, typeof(VehicleList_new));
            intent.PutExtra("EXTRA_ORIGIN", "HISTORY");
            this.Finish();
            StartActivity(intent);
        }

        #endregion

        #region Map

        private void InitValues()
        {
            // Blanks the detail labels and sets every odometer digit to "0" before any sample is
            // shown.
            txt_driverName.Text = "";
            txt_ibutton.Text = "";
            txt_location.Text = "";
            txt_vehStatus.Text = "";
            txt_vehSpeed.Text = "";

            txt_ododec.Text = "0";
            txt_odo0.Text = "0";
            txt_odo1.Text = "0";
            txt_odo2.Text = "0";
            txt_odo3.Text = "0";
            txt_odo4.Text = "0";
            txt_odo5.Text = "0";
            txt_odo6.Text = "0";
            txt_odo7.Text = "0";
            txtvehiclename.Text = "";
            txt_frmto_date_map.Text = "";
            txt_title_plateno.Text = "";
            txt_frmto_time_map.Text = "";
            txt_tot_distance_map.Text = "";
            txt_tot_duration_map.Text = "";
        }

        /// <summary>
        /// Binds all views, resets them, and wires the play, pause, info and close handlers. It
        /// runs before the map exists, so it touches no map state.
        /// </summary>
        private void InitControls()
        {
            map_track = FindViewById<LinearLayout>(Resource.Id.map_track);
            map_bottom = FindViewById<LinearLayout>(Resource.Id.map_bottom);
            ll_play = FindViewById<LinearLayout>(Resource.Id.li_play);
            ll_pause = FindViewById<LinearLayout>(Resource.Id.li_pause);
            ll_tripdetails = FindViewById<LinearLayout>(Resource.Id.ll_tripdetails);
            txtvehiclename = FindViewById<TextView>(Resource.Id.txt_title_vehicle);
            txt_frmto_date_map = FindViewById<TextView>(Resource.Id.txt_frmto_date_map);
            txt_driverName = FindViewById<TextView>(Resource.Id.txt_driverName);
            txt_ibutton = FindViewById<TextView>(Resource.Id.txt_role);
            txt_location = FindViewById<TextView>(Resource.Id.txt_location);
            txt_vehStatus = FindViewById<TextView>(Resource.Id.txt_vehStatus);
            txt_vehSpeed = FindViewById<TextView>(Resource.Id.txt_vehSpeed);

            txt_ododec = FindViewById<TextView>(Resource.Id.txt_ododec);
            txt_odo0 = FindViewById<TextView>(Resource.Id.txt_odo0);
            txt_odo1 = FindViewById<TextView>(Resource.Id.txt_odo1);
            txt_odo2 = FindViewById<TextView>(Resource.Id.txt_odo2);
            txt_odo3 = FindViewById<TextView>(Resource.Id.txt_odo3);
            txt_odo4 = FindViewById<TextView>(Resource.Id.txt_odo4);
            txt_odo5 = FindViewById<TextView>(Resource.Id.txt_odo5);
            txt_odo6 = FindViewById<TextView>(Resource.Id.txt_odo6);
            txt_odo7 = FindViewById<TextView>(Resource.Id.txt_odo7);
            ll_odo5 = FindViewById<LinearLayout>(Resource.Id.ll_odo5);
            ll_odo6 = FindViewById<LinearLayout>(Resource.Id.ll_odo6);
            ll_odo7 = FindViewById<LinearLayout>(Resource.Id.ll_odo7);
            ll_odo_reading_hist = FindViewById<LinearLayout>(Resource.Id.ll_odo_reading_hist);

            txt_frmto_time_map = FindViewById<TextView>(Resource.Id.txt_frmto_time_map);
            txt_tot_distance_map = FindViewById<TextView>(Resource.Id.txt_tot_distance_map);
            txt_tot_duration_map = FindViewById<TextView>(Resource.Id.txt_tot_duration_map);
            txt_title_plateno = FindViewById<TextView>(Resource.Id.txt_title_plateno);
            img_close = FindViewById<ImageView>(Resource.Id.img_close);
            img_location = FindViewById<ImageView>(Resource.Id.img_location);
            fabCalender = FindViewById<FloatingActionButton>(Resource.Id.fab_calender);
            fab_info = FindViewById<FloatingActionButton>(Resource.Id.fab_info);
            lv_triphistory = FindViewById<ListView>(Resource.Id.lv_triphistory);
            ll_trip_list = FindViewById<LinearLayout>(Resource.Id.ll_trip_list);
            ll_list_parent = FindViewById<LinearLayout>(Resource.Id.ll_list_parent);

            InitValues();
            lstVehicleLocators = new List<VehicleLocator>();
            navPos = new List<LatLng>();
            lv_triphistory.Divider = null;
            // Default window of one hour ending now.
            historyTimeFrom = DateTime.Now.AddHours(-1).TimeOfDay;
            historyTimeTo = DateTime.Now.TimeOfDay;
            lstPolyLines = new List<Polyline>();
            ShowListMap(true);
            ll_play.Click += Ll_Play_Click;
            ll_pause.Click += Ll_Pause_Click;
            fab_info.Click += Fab_Info_Click;
            img_close.Click += Img_Close_Click;
            ll_tripdetails.Visibility = ViewStates.Gone;
            fab_info.Visibility = ViewStates.Gone;
            txtvehiclename.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
            // Odometer digits are laid out left to right, even in right-to-left locales.
            ll_odo_reading_hist.LayoutDirection = LayoutDirection.Ltr;

        }

        private void Img_Close_Click(object sender, EventArgs e)
        {
            // Closing the details card brings back the info button, and Fab_Info_Click does the
            // reverse, so only one of the two is visible.
            ll_tripdetails.Visibility = ViewStates.Gone;
            fab_info.Visibility = ViewStates.Visible;
        }

        private void Fab_Info_Click(object sender, EventArgs e)
        {
            ll_tripdetails.Visibility = ViewStates.Visible;
            fab_info.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Stopped state: play is visible, pause is hidden, and the details card and info button
        /// are hidden. Clearing isOnPlay here ends a running loop at its next step.
        /// </summary>
        private void setPlay_Button()
        {
            ll_play.Visibility = ViewStates.Visible;
            ll_pause.Visibility = ViewStates.Invisible;
            fab_info.Visibility = ViewStates.Gone;
            ll_tripdetails.Visibility = ViewStates.Gone;
            isOnPlay = false;
        }

        private void setPause_Button()
        {
            ll_play.Visibility = ViewStates.Invisible;
            ll_pause.Visibility = ViewStates.Visible;
        }

        private void Ll_Pause_Click(object sender, EventArgs e)
        {
            // Playback stops at the next BeginPlay step. playCounter is kept, so pressing play
            // again resumes from the same segment.
            isOnPlay = false;
            setPlay_Button();
            fab_info.Visibility = ViewStates.Gone;
            ll_tripdetails.Visibility = ViewStates.Gone;
        }

        private void Ll_Play_Click(object sender, EventArgs e)
        {
            try
            {
                if (cts != null)
                {
                    cts.Cancel();
                }
                cts = new CancellationTokenSource();
                // Collapses the list panel so the map is visible during playback.
                mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Collapsed);

                // Returns when a loop is already running, or when SetPinLocation has not yet
                // created the marker.
                if (isOnPlay) { return; }
                if (myVehicle == null) { return; }

                isOnPlay = false;

                if (lstPolyLines.Count > 0)
                {
                    ll_tripdetails.Visibility = ViewStates.Visible;
                    fab_info.Visibility = ViewStates.Gone;
                    // At the start of a replay the marker jumps to the first segment's sample with
                    // its rotated icon, and the camera zooms to city level before stepping begins.
                    if (playCounter == 0)
                    {
                        VehicleLocatorMobileLite firstloc = lstPolyLines[playCounter].Tag.Cast<Holder<VehicleLocatorMobileLite>>().Value;
                        myVehicle.Position = new LatLng(firstloc.lat, firstloc.lon);
                        myVehicle.SetIcon(SetCustomMarker(SetVehicleImage(firstloc.ang, firstloc.disConnected, firstloc.spd, firstloc.parkfence, firstloc.igOn), firstloc.ang));
                        myVehicle.SetAnchor(0.5f, 0.5f);
                        CameraUpdate camerapos = CameraUpdateFactory.NewLatLngZoom(myVehicle.Position, CITY_LEVEL_ZOOM);
                        map.MoveCamera(camerapos);
                    }
                    setPause_Button();
                    isOnPlay = true;
                    // BeginPlay drives the loop itself by calling itself again after each step.
                    BeginPlay();
                }

                cts.Token.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Replays one segment per step and schedules the next step two seconds later, which
        /// matches the marker animation, so moves follow one another. It stops when isOnPlay is
        /// cleared, when isValid fails, or after the last segment, where it resets to the stopped
        /// state and to segment 0.
        /// </summary>
        private async void BeginPlay()
        {
            try
            {
                string _lbltilevehicle = "";
                if (!isValid()) { return; }

                if (!isOnPlay) { return; }

                if (playCounter >= lstPolyLines.Count)
                {
                    setPlay_Button();
                    playCounter = 0;
                    return;
                }

                // Sample at the end point of the current segment.
                VehicleLocatorMobileLite objvehicle = lstPolyLines[playCounter].Tag.Cast<Holder<VehicleLocatorMobileLite>>().Value;

                //here we have to update the vehicle in the marker

                if (objvehicle != null)
                {
                    {
                        if (!string.IsNullOrEmpty(SharedUtilityFunctions.gCurrentVehicle.vehicleName))
                        {
                            _lbltilevehicle = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                        }
                        if (!string.IsNullOrEmpty(SharedUtilityFunctions.gCurrentVehicle.plateNumber))
                        {
                            // The title reads "name | plate", or just whichever of the two is
                            // present.
                            _lbltilevehicle = _lbltilevehicle+ " | " + SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                        }
                        myVehicle.Title = _lbltilevehicle;
                        if (playCounter == 0) { _lastloc = new LatLng(objvehicle.lat, objvehicle.lon); }
                        LatLng cview = new LatLng(objvehicle.lat, objvehicle.lon);
                        // The camera pans only when the sample is off screen, keeping the current
                        // zoom, over three seconds.
                        if (!map.Projection.VisibleRegion.LatLngBounds.Contains(cview))
                        {
                            CameraPosition latlongzoom = new CameraPosition.Builder()
                             .Target(cview)
                             .Zoom(map.CameraPosition.Zoom)
                             .Build();
                            map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(latlongzoom), 3000, null);
                        }
                        // animateMarkerToGB runs its first frame before its first await, so that
                        // frame still sees the previous pre_status; later frames see this sample's
                        // status.
                        animateMarkerToGB(myVehicle, new LatLng(objvehicle.lat, objvehicle.lon), objvehicle);
                        pre_status = objvehicle.status;
                        txt_driverName.Text = objvehicle.drv;
                        // The ibutton value is shown only when present and not "none" or "NA";
                        // otherwise the previous text stays.
                        if (!string.IsNullOrEmpty(objvehicle.rfIbVal) && (objvehicle.rfIbVal.ToLower() != "none") && (objvehicle.rfIbVal != "NA"))
                        {
                            txt_ibutton.Text = "(" + objvehicle.rfIbVal + ")";
                        }

                        txt_location.Text = objvehicle.loc;
                        string vehstatus = this.Resources.GetString(Resource.String.unknown);
                        if (objvehicle.status == "S")
                        {
                            vehstatus = this.Resources.GetString(Resource.String.stop) + " ";
                        }
                        else if (objvehicle.status == "R")
                        {
                            vehstatus = this.Resources.GetString(Resource.String.running) + " ";
                        }
                        else if (objvehicle.status == "D")
                        {
                            vehstatus = this.Resources.GetString(Resource.String.running) + " ";
                        }
                        else if (objvehicle.status == "I")
                        {
                            vehstatus = this.Resources.GetString(Resource.String.idle) + " ";
                        }
                        if (objvehicle.movOnOff != null)
                        {
                            txt_vehStatus.Text = vehstatus + objvehicle.movOnOff;
                        }
                        else
                        {
                            txt_vehStatus.Text = vehstatus + " -";
                        }

                        txt_vehSpeed.Text = "(" + objvehicle.spd + " " + this.Resources.GetString(Resource.String.kmh) + ")";


                        // Splits the odometer's text on "."; the part after the point, if any,
                        // goes to the decimal digit field.
                        var odo = objvehicle.odo.ToString().Split('.');
                        if (odo.Length == 2)
                        {
                            txt_ododec.Text = odo[1];
                        }

                        if (odo[0] != null)
                        {
                            int lenght = odo[0].Length;
                            // Pads the whole part to eight digits and reverses it, so index 0 is
                            // the units digit. For example, 12345 becomes "00012345", reversed to
                            // "54321000", so txt_odo0 shows 5 and txt_odo4 shows 1.
                            char[] characters = odo[0].PadLeft(8, '0').ToCharArray();
                            Array.Reverse(characters);
                            if (characters != null)
                            {
                                txt_odo0.Text = characters[0].ToString();
                                txt_odo1.Text = characters[1].ToString();
                                txt_odo2.Text = characters[2].ToString();
                                txt_odo3.Text = characters[3].ToString();
                                txt_odo4.Text = characters[4].ToString();
                                // The boxes above the fifth digit are hidden here. The length
                                // checks below then set their text and visibility in order.
                                ll_odo5.Visibility = ViewStates.Gone;
                                ll_odo6.Visibility = ViewStates.Gone;
                                ll_odo7.Visibility = ViewStates.Gone;
                            }
                            if (lenght >= 8)
                            {
                                txt_odo5.Text = characters[5].ToString();
                                txt_odo6.Text = characters[6].ToString();
                                txt_odo7.Text = characters[7].ToString();
                                ll_odo7.Visibility = ViewStates.Visible;
                                ll_odo6.Visibility = ViewStates.Visible;
                                ll_odo5.Visibility = ViewStates.Visible;
                            }
                            if (lenght >= 7)
                            {
                                txt_odo5.Text = characters[5].ToString();
                                txt_odo6.Text = characters[6].ToString();
                                ll_odo7.Visibility = ViewStates.Gone;
                                ll_odo6.Visibility = ViewStates.Visible;
                                ll_odo5.Visibility = ViewStates.Visible;
                            }
                            if (lenght >= 6)
                            {
                                txt_odo5.Text = characters[5].ToString();
                                ll_odo7.Visibility = ViewStates.Gone;
                                ll_odo6.Visibility = ViewStates.Gone;
                                ll_odo5.Visibility = ViewStates.Visible;

                            }


                        }



                    }
                }
                playCounter = playCounter + 1;


                // The wait matches the two-second marker animation before the next step.
                await Task.Delay(2000);
                BeginPlay();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Animates to the position at zoom 15, with bearing and tilt left at the builder's zero
        /// defaults.
        /// </summary>
        private void UpdateCameraPosition2(LatLng pos)
        {
            try
            {
                if (map != null)
                {
                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                    builder.Target(pos);
                    builder.Zoom(15);
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(builder.Build());
                    map.AnimateCamera(cameraUpdate);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same as UpdateCameraPosition2, but also turns the camera to bearing 45 and requests tilt
        /// 90.
        /// </summary>
        private void UpdateCameraPosition(LatLng pos)
        {
            try
            {
                if (map != null)
                {
                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                    builder.Target(pos);
                    builder.Zoom(15);
                    builder.Bearing(45);
                    builder.Tilt(90);
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(builder.Build());
                    map.AnimateCamera(cameraUpdate);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        
        public void SetUpMap()
        {
            if (map == null)
            {
                // Requests the map again only when none has been delivered; OnMapReady receives
                // it.
                FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map_track).GetMapAsync(this);
            }
            
        }
        public int SetVehicleImage(double Angle, string _status, double _speed, string _parkfence, string igOn)
        {
            ll_markerview = (LinearLayout)view.FindViewById(Resource.Id.ll_iconview);
            img_marker = (ImageView)view.FindViewById(Resource.Id.img_vehicle);
            isParkEnabled = "X";
            string strColor = "";
            string stColor = this.Resources.GetString(Resource.Color.txt_stop);
            var background = (GradientDrawable)ll_markerview.Background;

            if (_status == "Y")
            {
                img_location.SetBackgroundResource(Resource.Drawable.locationyellow);
            }
            else
            {
                if (_speed > 5)
                {
                    img_location.SetBackgroundResource(Resource.Drawable.locationorange);
                }
                else
                {
                    if (_parkfence == "Y")
                    {
                        isParkEnabled = "Y";
                        if (igOn == "Y")
                        {
                            img_location.SetBackgroundResource(Resource.Drawable.locationgreen);
                        }
                        else
                        {
                            img_location.SetBackgroundResource(Resource.Drawable.locationred);
                        }
                    }
                    else
                    {
                        if (igOn == "Y")
                        {
                            img_location.SetBackgroundResource(Resource.Drawable.locationgreen);
                        }
                        else
                        {
                            isParkEnabled = "N";
                            img_location.SetBackgroundResource(Resource.Drawable.locationred);
                        }
                    }
                }
            }
            if (_status == "S")
            {
                strColor = "red";
                stColor = this.Resources.GetString(Resource.Color.txt_stop);
            }
            else if (_status == "M")
            {
                strColor = "green";
                stColor = this.Resources.GetString(Resource.Color.txt_move);
            }
            else if (_status == "I")
            {
                strColor = "blue";
                stColor = this.Resources.GetString(Resource.Color.txt_idle);
            }
            else
            {
                strColor = "grey";
                stColor = this.Resources.GetString(Resource.Color.txt_nodata);
            }
            if (pre_status == "M" && strColor == "blue")
            {
                stColor = this.Resources.GetString(Resource.Color.txt_move);
            }
            background.SetColor(Color.ParseColor(stColor));

            // The drawable name comes from the vehicle type; for example, "Mini-Bus" becomes
            // "mini_bus_vehicle". If no such drawable exists, GetIdentifier returns 0 and
            // "arrow_vehicle" is used.
            string drawableName = SharedUtilityFunctions.gCurrentVehicle.vehicleType.Replace(" ", "_").ToLower() + "_vehicle";
            drawableName = drawableName.Replace("-", "_");
            int resourceId = Resources.GetIdentifier(drawableName, "drawable", PackageName);

            if (resourceId == 0)
            {
                resourceId = Resources.GetIdentifier("arrow_vehicle", "drawable",
            PackageName);
            }
            background.Dispose();
            return resourceId;
        }

        private void InitialiseHistory()
        {
            // Empties the segment list, so playback and taps start from no segments.
            if (lstPolyLines != null) { lstPolyLines.Clear(); }
        }

        private void ClearMap()
        {
            // Does nothing before the map is ready. Otherwise it removes all markers and lines
            // from the map and empties the cached position lists.
            if( map!=null)
            {
                map.Clear();
                if (navPos != null)
                { navPos.Clear(); }
                if (lstVehicleLocators != null)
                { lstVehicleLocators.Clear(); }
            }

        }

        /// <summary>
        /// Waits five seconds, then places the vehicle marker, fetching and caching the live
        /// location if none is cached. If segments exist, the marker is moved onto the first
        /// segment's sample, given its rotated vehicle icon and drawn above other markers. Because
        /// the method returns at its first await, callers finish drawing before the rest runs.
        /// </summary>
        private async void SetPinLocation()
        {
            await Task.Delay(5000);
            if (SharedUtilityFunctions.gVehicleLocator == null)
            {
                VehicleLocator veh = await VehicleAPI.getVehicleLoc();
                if (veh != null)
                {
                    SharedUtilityFunctions.gVehicleLocator = veh;
                }
            }

            if (SharedUtilityFunctions.gVehicleLocator != null)
            {
                if (myVehicle == null)
                {
                    // A flat marker lies on the map surface, so its rotated icon turns with the
                    // map.
                    myVehicle = map.AddMarker(new MarkerOptions()
                     .SetPosition(new LatLng(SharedUtilityFunctions.gVehicleLocator.latitude, SharedUtilityFunctions.gVehicleLocator.longitude)).Flat(true));
                    myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                    myVehicle.Snippet = SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                }
                else
                {
                    myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                    myVehicle.Snippet = SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                    myVehicle.Position = new LatLng(SharedUtilityFunctions.gVehicleLocator.latitude, SharedUtilityFunctions.gVehicleLocator.longitude);
                }
                if (!myVehicle.Visible)
                {
                    myVehicle.Visible = true;
                }
                if (lstPolyLines.Count > 0)
                {
                    VehicleLocatorMobileLite firstloc = lstPolyLines[0].Tag.Cast<Holder<VehicleLocatorMobileLite>>().Value;
                    myVehicle.Position = new LatLng(firstloc.lat, firstloc.lon);
                    int _vehImg = SetVehicleImage(firstloc.ang, firstloc.disConnected, firstloc.spd, firstloc.parkfence, firstloc.igOn);
                    myVehicle.SetIcon(SetCustomMarker(_vehImg, firstloc.ang));
                    myVehicle.ZIndex = 1000;
                    myVehicle.SetAnchor(0.5f, 0.5f);
                }

            }
        }

        /// <summary>
        /// Shows vehicle trip history in map ie polylines. Finds a specific trip's color from the passed tuple and draws in that color
        /// </summary>
        /// <param name="vehloc">trip history</param>
        /// <param name="_callno">call number to increment in the maing logic</param>
        private void GetHistoryLocation(List<VehicleLocatorMobileLite> vehloc, int _callno)
        {
            try
            {
                // Call number 1 starts from a clean map and a new marker. ShowInMapview passes 0,
                // so earlier trips stay drawn.
                if (_callno == 1)
                {
                    if (myVehicle != null)
                    {
                        myVehicle = null;
                    }
                    ClearMap();
                    SetPinLocation();

                }

                if (vehloc != null)
                {

                    // An empty sample list on the first call clears the map and reports that no
                    // data was found.
                    if (_callno == 1 && vehloc.Count == 0)
                    {
                        if (navPos != null) { navPos.Clear(); }
                        if (myVehicle != null)
                        {
                            myVehicle = null;
                        }
                        ClearMap();
                        SetPinLocation();
                        GeneralUtil.ShowAlertDialogOnError("", this.Resources.GetString(Resource.String.noDataFoundMsg), this.Resources.GetString(Resource.String.ok), this);
                        return;
                    }
                }

                else
                {

                    if (myVehicle != null)
                    {
                        myVehicle = null;
                    }
                    ClearMap();
                    GeneralUtil.ShowAlertDialogOnError("", this.Resources.GetString(Resource.String.noDataFoundMsg), this.Resources.GetString(Resource.String.ok), this);
                    SetPinLocation();
                    return;

                }
                PolylineOptions lineOptions = null;
                Polyline line;
                // Segments normally run from sample i-1 to sample i, so drawing starts at index 1.
                int _startLimit = 1;

                if (_callno > 1)
                {
                    if (_lastloc.Latitude == 0 && _lastloc.Longitude == 0) { _startLimit = 0; }
                }
                else
                {
                    // A single-sample trip gets one zero-length segment from the sample to itself,
                    // so it still has a tagged segment for taps and playback.
                    if (vehloc.Count == 1)
                    {
                        _startLimit = 0;
                        _lastloc = new LatLng(Convert.ToDouble(vehloc[0].lat), Convert.ToDouble(vehloc[0].lon));
                    }
                }

                for (int i = _startLimit; i < vehloc.Count; i++)
                {

                    LatLng _mypos = new LatLng(Convert.ToDouble(vehloc[i].lat), Convert.ToDouble(vehloc[i].lon));
                    LatLng _lastpos;
                    if (i == 0) { _lastpos = _lastloc; } else { _lastpos = new LatLng(Convert.ToDouble(vehloc[i - 1].lat), Convert.ToDouble(vehloc[i - 1].lon)); }
                    lineOptions = new PolylineOptions();
                    // Color.ParseColor needs curColor in "#RRGGBB" form, taken from the trip's
                    // stripColor.
                    lineOptions.InvokeColor(Color.ParseColor(curColor));
                    lineOptions.InvokeWidth(15f);
                    lineOptions.Geodesic(true);

                    lineOptions.Add(_lastpos, _mypos);
                    line = map.AddPolyline(lineOptions);
                    // The segment is appended to lstPolyLines right after this, so index equals
                    // its position in that list when both start from zero. Taps and playback rely
                    // on this.
                    vehloc[i].index = index;
                    index++;
                    // The Tag carries the segment's end sample, which is read back on tap and
                    // during playback.
                    line.Tag = new Holder<VehicleLocatorMobileLite>(vehloc[i]);
                    line.Clickable = true;

                    lineOptions = null;
                    lstPolyLines.Add(line);

                    // Unsubscribing first keeps exactly one click handler, however many segments
                    // are drawn.
                    map.PolylineClick -= Map_PolylineClick;
                    map.PolylineClick += Map_PolylineClick;

                    // Adds the segment's start point to the camera bounds, or sample 0 itself when
                    // i is 0.
                    builder_new.Include(i == 0 ? _mypos : new LatLng(vehloc[i - 1].lat, Convert.ToDouble(vehloc[i - 1].lon)));

                }

                if (vehloc.Count > 0)
                {
                    _callno = _callno + 1;
                }
                else
                {
                    // With no samples, the flags are placed from the segments already drawn.
                    SetStartEndLocation(new LatLng(lstPolyLines[0].Points[0].Latitude, lstPolyLines[0].Points[0].Longitude), new LatLng(lstPolyLines[lstPolyLines.Count - 1].Points[1].Latitude, lstPolyLines[lstPolyLines.Count - 1].Points[1].Longitude));
                }
                vehloc = null;
            }
            catch (Exception e)
            {
                string err = e.Message;
            }
        }

        private void SetStartEndLocation(LatLng start, LatLng end)
        {
            try
            {
                // Adds a start flag and an end flag, each with its own drawable. Nothing is added
                // when either point is null.
                if (start != null && end != null)
                {
                    MarkerOptions marker = new MarkerOptions();
                    marker.SetTitle("Start");
                    marker.SetPosition(start);
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.flagmarker));
                    map.AddMarker(marker);

                    marker = new MarkerOptions();
                    marker.SetTitle("End");
                    marker.SetPosition(end);
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.endmarker));
                    map.AddMarker(marker);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Set trip detials when a polyline is trip is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">event argumant</param>
        private void Map_PolylineClick(object sender, GoogleMap.PolylineClickEventArgs e)
        {
            // A tap stops playback and moves the replay position to the tapped segment, clamped to
            // the last segment, so play continues from there.
            isOnPlay = false;
            VehicleLocatorMobileLite vehloc = null;
            setPlay_Button();
            Polyline lstPolyline = e.Polyline;
            string _lbltilevehicle = "";
            if (lstPolyline != null)
            {
                vehloc = lstPolyline.Tag.Cast<Holder<VehicleLocatorMobileLite>>().Value;
                playCounter = vehloc.index;
                if (vehloc.index >= lstPolyLines.Count)
                {
                    playCounter = lstPolyLines.Count - 1;
                }
                if (vehloc != null)
                {

                    {
                        if (!string.IsNullOrEmpty(SharedUtilityFunctions.gCurrentVehicle.vehicleName))
                        {
                            _lbltilevehicle = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                        }
                        if (!string.IsNullOrEmpty(SharedUtilityFunctions.gCurrentVehicle.plateNumber))
                        {
                            _lbltilevehicle = _lbltilevehicle + "| " + SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                        }

                        // The marker may not exist yet if SetPinLocation has not finished, so it
                        // is created here.
                        if(myVehicle==null)
                        {
                            myVehicle = map.AddMarker(new MarkerOptions()
                            .SetPosition(new LatLng(vehloc.lat, vehloc.lon)));
                            myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                        }
                        else
                        {
                            myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                            myVehicle.Position = new LatLng(vehloc.lat, vehloc.lon);
                        }
                        
                        if(!myVehicle.Visible)
                        {
                            myVehicle.Visible = true;
                        }
                        
                         // The info window shows the sample's speed in km/h and its display date.
                         myVehicle.Snippet = this.Resources.GetString(Resource.String.txt_speed) + ":" + vehloc.spd + " " + this.Resources.GetString(Resource.String.kmh) + "," +
                             this.Resources.GetString(Resource.String.txt_date) + ":" + vehloc.dtDis;
                        myVehicle.ShowInfoWindow();
                        int _vehImg = SetVehicleImage(vehloc.ang, vehloc.disConnected, vehloc.spd, vehloc.parkfence, vehloc.igOn);
                        myVehicle.SetIcon(SetCustomMarker(_vehImg, vehloc.ang));
                        myVehicle.SetAnchor(0.5f, 0.5f);
                        // Centres on the marker at city zoom.
                        CameraUpdate camerapos = CameraUpdateFactory.NewLatLngZoom(myVehicle.Position, CITY_LEVEL_ZOOM);
                        map.MoveCamera(camerapos);
                    }
                }
            }
        }


        /// <summary>
        /// Reuses a map fragment found by the "map_track" tag, or adds a new one into the map_track
        /// container with the normal map type and no zoom or compass controls. It then asks for the
        /// map, which OnMapReady receives.
        /// </summary>
        private void InitMapFragment()
        {
            // Find the fragment in our View
            _mapFragment = FragmentManager.FindFragmentByTag("map_track") as MapFragment;
            // Create map fragment if there's none
            if (_mapFragment == null)
            {
                // Add map fragment to our Frame Layout via transition
                var config = new GoogleMapOptions()
                    .InvokeMapType(GoogleMap.MapTypeNormal)
                    .InvokeZoomControlsEnabled(false)
                    .InvokeCompassEnabled(false);

                var fragmentTx = FragmentManager.BeginTransaction();
                _mapFragment = MapFragment.NewInstance(config);
                fragmentTx.Add(Resource.Id.map_track, _mapFragment, "map_track");
                fragmentTx.Commit();
            }

            // Register callback to get google map object when asynchronously initialize google map
            _mapFragment.GetMapAsync(this);
        }


        /// <summary>
        /// We use this as a callback when our initialization completes.
        /// </summary>
        /// <param name="googleMap">The fully configured map object.</param>
        public void OnMapReady(GoogleMap googleMap)
        {
            try
            {
                map = googleMap;
                if (map != null)
                {
                    // Clear all markers
                    ClearMap();
                    needZoom = true;
                    // With attach set, Inflate returns map_track itself, so SetVehicleImage finds
                    // the marker views among its children.
                    view = LayoutInflater.Inflate(Resource.Layout.vehiclemarker, map_track, true);
                    // Places the live marker once the map exists.
                    SetPinLocation();
                }

            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// True only while SharedUtilityFunctions records this screen as current. BeginPlay uses it
        /// to stop after the activity is destroyed.
        /// </summary>
        private bool isValid()
        {
            bool retResp = false;
            if (SharedUtilityFunctions.currentActivity == "Mapview")
            {
                retResp = true;
            }
            return retResp;
        }

        private void EndProgress()
        {
            // Dismisses the dialog created by either loading method.
            mProgressDialog.Dismiss();
        }

        #endregion

        #region Utilities

        #region Focus Selected Location

        /// <summary>
        /// Frames the trip's first and last sample with 100 px padding, then collapses the list
        /// panel so the map shows.
        /// </summary>
        private void FocusSelectedLocation(List<VehicleLocatorMobileLite> vehloc)
        {
            try
            {
                int count = vehloc.Count;
                LatLng first = new LatLng(Convert.ToDouble(vehloc[0].lat), Convert.ToDouble(vehloc[0].lon));
                LatLng last = new LatLng(Convert.ToDouble(vehloc[count - 1].lat), Convert.ToDouble(vehloc[count - 1].lon));
                LatLngBounds.Builder builder = new LatLngBounds.Builder();
                builder.Include(first);
                builder.Include(last);
                CameraUpdate position = CameraUpdateFactory.NewLatLngBounds(builder.Build(), 100);
                map.MoveCamera(position);
                vehloc = null;
                mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Collapsed);

            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }

        }
        #endregion

        /// <summary>
        /// Sets the vehicle drawable into the marker image and rotates it by the angle in degrees
        /// about the drawable's centre. It then snapshots the whole marker layout, including its
        /// coloured background, into the bitmap used for the map marker. Returns null when any step
        /// fails.
        /// </summary>
        private BitmapDescriptor SetCustomMarker(int id, double angle)
        {
            BitmapDescriptor bdRes = null;
            try
            {
                img_marker.SetImageResource(id);
                Matrix matrix = new Matrix();
                img_marker.SetScaleType(ImageView.ScaleType.Matrix);
                float _angle = (float)angle;

                //we use below line to rotate the vehicle normally
                matrix.PostRotate(_angle, img_marker.Drawable.Bounds.Width() / 2, img_marker.Drawable.Bounds.Height() / 2);

                img_marker.ImageMatrix = matrix;

                bdRes = BitmapDescriptorFactory.FromBitmap(getBitmapFromView(ll_markerview));

            }
            catch (Exception ex)
            {
            }
            return bdRes;
        }

        private Bitmap getBitmapFromView(View view)
        {
            Bitmap returnedBitmap = null;
            try
            {
                // The bitmap takes the view's current laid-out size, and the background and
                // content are drawn onto the same canvas. Any failure yields null.
                returnedBitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(returnedBitmap);
                Drawable bgDrawable = view.Background;
                if (bgDrawable != null)
                {

                    bgDrawable.Draw(canvas);
                }

                view.Draw(canvas);
            }
            catch (Exception ex)
            {
                returnedBitmap = null;
            }

            return returnedBitmap;
        }
        public override  void OnBackPressed()
        {
            // After the default back handling, goes to the vehicle list rather than to whatever
            // screen opened this one.
            base.OnBackPressed();
            Intent intent = new Intent(this, typeof(VehicleList_new));
            this.Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Moves the marker to finalPosition over two seconds along the great circle, recomputing
        /// about every 16 ms with ease-in, ease-out timing. Every frame redraws the icon and hides
        /// the info window. For status "M" the heading is the bearing from start to end; otherwise
        /// it is the sample's ang.
        /// </summary>
        public async void animateMarkerToGB(Marker marker, LatLng finalPosition, VehicleLocatorMobileLite vehObj)
        {
            LatLng startPosition = marker.Position;
            var start = SystemClock.UptimeMillis();
            var interpolator = new Android.Views.Animations.AccelerateDecelerateInterpolator();
            float durationInMs = 2000;
            double angle = vehObj.ang;
            if (vehObj.status == "M")
            {
                angle = GetAngleFromLocation(startPosition, finalPosition);
            }
            
            float t = 0;
            while (t < 1)
            {
                long elapsed = SystemClock.UptimeMillis() - start;
                // t is the elapsed share of the 2000 ms; for example, 500 ms gives 0.25. The loop
                // ends once t reaches 1.
                t = elapsed / durationInMs;
                var v = interpolator.GetInterpolation(t);
                marker.Position = interpolate(v, startPosition, finalPosition);

                marker.Snippet = this.Resources.GetString(Resource.String.txt_speed) + ": " + vehObj.spd + " " + this.Resources.GetString(Resource.String.kmh) + "," + 
                    this.Resources.GetString(Resource.String.txt_date) + ": " + vehObj.dtDis;
                marker.HideInfoWindow();
                marker.SetIcon(SetCustomMarker(SetVehicleImage(angle, vehObj.status, vehObj.spd, vehObj.parkfence, vehObj.igOn), angle));
                marker.SetAnchor(0.5f, 0.5f);
                marker.ZIndex = 1000;

                await Task.Delay(16);
            }
        }

        //convert to radians
        public double degreesToRadians(double degreesToRadians)
        {
            // For example, 180 degrees gives π.
            return (Math.PI * degreesToRadians / 180.0);
        }
        //convert to degrees
        public double radiansToDegrees(double radiansToDegrees)
        {
            return (180.0 * radiansToDegrees / Math.PI);
        }

        /// <summary>
        /// Spherical linear interpolation along the great circle between two points: fraction 0
        /// gives from, 1 gives to, and 0.5 the midpoint.
        /// </summary>
        public LatLng interpolate(float fraction, LatLng from, LatLng to)
        {
            double fromLat = degreesToRadians(from.Latitude);
            double fromLng = degreesToRadians(from.Longitude);
            double toLat = degreesToRadians(to.Latitude);
            double toLng = degreesToRadians(to.Longitude);

            double cosFromLat = Math.Cos(fromLat);
            double cosToLat = Math.Cos(toLat);
            double angle = computeAngleBetween(fromLat, fromLng, toLat, toLng);


           

            double sinAngle = Math.Sin(angle);
            // For points so close that the angle's sine is under 1e-6, the division below would be
            // by nearly zero, so from is returned.
            if (sinAngle < 1E-6)
            {
                return from;
            }
            // The weights sum the two endpoint vectors so the result stays on the sphere; at
            // fraction 0, a is 1 and b is 0.
            double a = Math.Sin((1 - fraction) * angle) / sinAngle;
            double b = Math.Sin(fraction * angle) / sinAngle;

            double x = a * cosFromLat * Math.Cos(fromLng) + b * cosToLat * Math.Cos(toLng);
            double y = a * cosFromLat * Math.Sin(fromLng) + b * cosToLat * Math.Sin(toLng);

            // Converts the combined vector back to latitude and longitude in radians.
            double latiTude = Math.Atan2(a * Math.Sin(fromLat) + b * Math.Sin(toLat), Math.Sqrt(x * x + y * y));
            double longitude = Math.Atan2(y, x);

            return new LatLng(radiansToDegrees(latiTude), radiansToDegrees(longitude));
        }

        /// <summary>
        /// Haversine central angle in radians; for example, two points on the equator 1 degree of
        /// longitude apart give about 0.01745 rad.
        /// </summary>
        private double computeAngleBetween(double fromLat, double fromLng, double toLat, double toLng)
        {
            double dLat = fromLat - toLat;
            double dLon = fromLng - toLng;
            return 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(fromLat) * Math.Cos(toLat) * Math.Pow(Math.Sin(dLon / 2), 2)));
        }

        /// <summary>
        /// Initial compass bearing from the first point to the second, in degrees from 0 to 360.
        /// Due north gives 0 and due east gives 90; due west gives -90, which is shifted to 270.
        /// </summary>
        private float GetAngleFromLocation(LatLng fromLoc, LatLng toLoc)
        {
            float calAngle = 0;
            try
            {
                float lat1 = (float)degreesToRadians(fromLoc.Latitude);
                float long1 = (float)degreesToRadians(fromLoc.Longitude);
                float lat2 = (float)degreesToRadians(toLoc.Latitude);
                float long2 = (float)degreesToRadians(toLoc.Longitude);

                double calBearing = radiansToDegrees(Math.Atan2(Math.Sin(long2 - long1) * Math.Cos(lat2),
                            Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1)
                                    * Math.Cos(lat2) * Math.Cos(long2 - long1)));

                if (calBearing >= 0)
                { calAngle = (float)calBearing; }
                else
                {
                    calAngle = (float)(360 + calBearing);
                }
            }
            catch(Exception ex)
            {

            }
            return calAngle;
        }
        #endregion
    }
}
