/*
 * Shows one selected vehicle live on a Google map under a sliding details panel. From this screen
 * the user can call the driver, update the odometer, toggle the park fence, immobilise the
 * vehicle, save the spot as a place, or open the alerts, fences, usage and trip screens. Two async
 * loops reschedule themselves. RefreshData pulls vehicle details into
 * SharedUtilityFunctions.gVehicleDetails about every 10 s and repaints the panel through
 * LoadVehicleInfo. GetMapLiveLocation, started from OnMapReady, pulls the position into
 * gVehicleLocator about every 5 s and moves the marker through SetPinLocation. Random tokens
 * (infoloadcount, timercount) let a newer refresh loop or collapse timer retire an older one, and
 * the currentActivity value "Mapview" keeps the location loop going only while the screen exists.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using App4.Utils;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using Result = Android.App.Result;
using OxyPlot;
using Android.Net;
using App4.AVLViewShared.Service;
using Android.Content.PM;
using System.Collections.Generic;
using App4.AVLViewShared.Services;
using App4.ModelAdapter;
using System.Linq;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Text;
using System.Globalization;
using Android.Graphics.Drawables;
using System.Threading;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Com.Sothree.Slidinguppanel;
using static Android.Support.V7.Widget.Toolbar;
using static Android.Gms.Maps.GoogleMap;
using Android.Views;
using System.Threading.Tasks;
using Android.Views.Animations;
using Android.Graphics;
using Android.Support.Design.Widget;

namespace App4.Screens
{
    /// <summary>
    /// Portrait-only activity that may shrink into picture-in-picture. It implements
    /// IOnMapReadyCallback, so the map fragment hands it the GoogleMap through OnMapReady.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, SupportsPictureInPicture = true)]
    public class MapInfoLive : AppCompatActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// The one runtime permission needed to place a call. CallDriverWithPermission checks index
        /// 0 and requests the whole set with request code 0, which OnRequestPermissionsResult
        /// matches.
        /// </summary>
        private readonly string[] PermissionSet =
        {
            Android.Manifest.Permission.CallPhone

        };

        /// <summary>
        /// Zoom level used when SetPinLocation first snaps the camera to the vehicle. A higher
        /// value is closer on the map's zoom scale.
        /// </summary>
        private float CITY_LEVEL_ZOOM = 17 ;
        /// <summary>
        /// Source of the generation tokens. Next(100, 1000) yields 100 to 999, so a token is never
        /// 0, which is the value OnDestroy writes into infoloadcount.
        /// </summary>
        readonly Random random = new Random();
        private MapFragment _mapFragment;
        /// <summary>
        /// Null until OnMapReady runs. Handlers that touch it before then throw and end in their
        /// catch blocks.
        /// </summary>
        private GoogleMap map;
        private SlidingUpPanelLayout mLayout;
        private TextView title_txt_veh_status,
            title_txt_veh_status_time, title_txt_lastSeen, txtvehiclename, txt_driverName,
            txt_drvr_idtype, txt_drvr_identity, txt_location_to, txt_save_as_poi,
            txt_location_frm, txt_trip_strtd_tme, lbl_trip_started_tme,
            txt_ign_status, txt_ign_time, txt_ign_locname,
            txt_parkfence, txt_plate_no, txt_ododec, txt_odo0, txt_odo1, txt_odo2, txt_odo3, txt_odo4,
            txt_odo5, txt_odo6, txt_odo7, txt_odo_last_updtd, txt_odo_updateNow, lbl_odo_manually_updtd, txt_tot_trips,
            txt_distance, txt_duration, txt_trip_viewDetails, txt_curspeed,
            txt_avg_speed, txt_violations, txt_curltrs, txt_tank_capacity,txt_fuel_viewDet,
            txt_imm_curstatus, txt_time, txt_immobilise, txt_alert_today,
            txt_alert_yest, txt_alert_viewDet, txt_poi_zones, txt_fen_poizones, txt_geofence_viewDet, txt_fuel_dist;
        private ImageView img_driver, img_ign_loc, img_close_odo_det, img_mappointer_to,img_close_fueldet;
        private ImageView btn_map_info1, btn_map_info2;
        private FrameLayout frm_mapinfo;
        private LinearLayout ll_current_loc_raw, ll_middle_raw, ll_start_det_raw, ll_phone, ll_odo5, ll_odo6, ll_odo7,
            ll_odo_reading, ll_ododetails, ll_trip, ll_speed, ll_fuel, ll_temperature, ll_immobilize, ll_alerts,
            ll_geofence, ll_odometer, ll_usages, ll_diagram, ll_infolive, ll_toolbar, ll_lastseen,ll_fueldetails;
        private ImageView btn_map_traffic;
        private ProgressBar pbSpinner;
        private FrameLayout ll_map_region;
        private LinearLayout ll_loc_det, ll_topmrgin;
        private Android.Support.V7.Widget.Toolbar toolbar;
        private FloatingActionButton fabDone_odo;
        private EditText edtOdo;
        /// <summary>
        /// Trip series from the server. Index 0 feeds CreateDistanceChart and index 1 feeds
        /// CreateFuelChart; each is a list of label/value pairs drawn as one column per pair.
        /// </summary>
        public List<List<KeyValuePair>> objTrips;
        /// <summary>
        /// Usage breakdown for the donut chart. CreateDonutChart reads only the first three
        /// entries.
        /// </summary>
        public List<KeyValuePair> objUsage;
        List<KeyValuePair> tempList;
        private RelativeLayout rl_mapview;
        private OxyPlot.Xamarin.Android.PlotView p_trip;
        private HorizontalScrollView hsv_vehdet;
        private LinearLayout ll_slider;
        List<LatLng> navPos;
        private bool isOnAutoRefresh = false;
        private List<VehicleLocator> lstVehicleLocators;
        private Android.Views.ViewGroup map_track;
        private ImageView img_marker;
        private TemperatureAdapter temp_adapter;
        private OxyPlot.Xamarin.Android.PlotView p_usages;
        private ListView lvTemp;
        private Android.Views.View view;
        IMenu menu_map;
        private LinearLayout ll_markerview;
        float previousZoom = 0;
        private static int resumeCount = 0;
        /// <summary>
        /// Map mode. Only "Live" lets the traffic toggle and directions button act and lets the
        /// location loop fetch; vehicleLongClick returns at once on "History".
        /// </summary>
        public string gMapBehaviour = "Live";
        private App4.Utils.ImageManager _imageManager;
        /// <summary>
        /// Park-fence state that SetVehicleImage derives from the last fix. "Y" means the fence is
        /// on, "N" means parked with ignition off and no fence, and "X" means no park-fence action
        /// applies (disconnected, moving, or idle with ignition on). InitControls sets "N" before
        /// the first fix.
        /// </summary>
        private string isParkEnabled;
        /// <summary>
        /// Direction of the next park-fence request: true sends "Y" and false sends "N".
        /// SetVehicleImage and vehicleLongClick set it from isParkEnabled, and it is flipped after
        /// each request.
        /// </summary>
        private bool setParkFence;
        /// <summary>
        /// The single vehicle marker. SetPinLocation creates it on the first fix and moves it
        /// afterwards; it is null until then, so directions and save-as-place need a fix to have
        /// arrived.
        /// </summary>
        Marker myVehicle;
        /// <summary>
        /// True only while RefreshData awaits the details call.
        /// </summary>
        bool isinfoLoading = false;
        /// <summary>
        /// Immobiliser code set by SetImmobalization. "I" or "M" is passed to the confirmation
        /// screen as the request to make. "I_P" or "M_P" means a request is pending, and
        /// Txt_Immobilise_Click then shows a wait message instead.
        /// </summary>
        private string action;
        /// <summary>
        /// Shared by every blocking operation. Each one creates a new dialog in this field, so a
        /// later Dismiss closes whichever dialog was created last.
        /// </summary>
        private ProgressDialog mProgressDialog;
        private bool allPermissionsGranted;
        /// <summary>
        /// Colour string that SetVehicleImage writes and SetCustomMarker reads right after it, to
        /// tint the marker background. SetVehicleImage has to run first or the previous colour is
        /// used.
        /// </summary>
        string strColor;
        /// <summary>
        /// Cancelled by OnPause, and before each replacement in RefreshData, RestartTimer and
        /// PanelStateChanged.
        /// </summary>
        CancellationTokenSource cts;
        /// <summary>
        /// When true, the next SetPinLocation snaps the camera to the marker at CITY_LEVEL_ZOOM and
        /// then clears it. OnMapReady sets it for the first fix.
        /// </summary>
        private bool needZoom = true;
        private bool first_load = true;
        /// <summary>
        /// Generation token for StartTimer. It is static, so every instance of this screen shares
        /// it. A timer collapses the panel only if this still holds the value the timer started
        /// with.
        /// </summary>
        public static int timercount = 0;
        /// <summary>
        /// Whether leaving the screen enters picture-in-picture. It is cleared before a child
        /// screen is opened so the navigation does not shrink the map, and OnActivityResult sets it
        /// back.
        /// </summary>
        private bool ispip = true;
        /// <summary>
        /// Saved traffic-layer choice ("Y" or "N" once toggled, empty before that). Read in
        /// OnCreate and applied in OnMapReady.
        /// </summary>
        private string trafficPrefs;
        /// <summary>
        /// Last bearing computed from marker movement, reused when a later fix reports an angle of
        /// 0.
        /// </summary>
        private double pre_angle;
        /// <summary>
        /// Previous and new panel states from the last PanelStateChanged event. SetPinLocation uses
        /// the pair to decide whether to lift the camera above an opened panel.
        /// </summary>
        private SlidingUpPanelLayout.PanelState vP1;
        private SlidingUpPanelLayout.PanelState vP2;
        /// <summary>
        /// Status code that SetPinLocation stores and SetVehicleImage compares against "M".
        /// </summary>
        private string pre_status = "";
        /// <summary>
        /// True until the second location fix. The first fix places the marker hidden and the loop
        /// waits 2 s instead of 5 s, so the marker appears on the next fix, about 2 s later.
        /// </summary>
        private bool isfirst = true;

        /// <summary>
        /// Builds the screen and starts the first details refresh. InitControls must run before the
        /// panel views below are written to, and RefreshData starts before the picture-in-picture
        /// branch adjusts the spinner it shows. If anything throws, the catch leaves the screen
        /// partly set up.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_mapinfo_live);
                mLayout = (SlidingUpPanelLayout)FindViewById(Resource.Id.sliding_layout);
                toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetTitleTextColor(Android.Graphics.Color.Black);
           
                // In picture-in-picture the toolbar gets no back icon and is not installed as the
                // action bar, which keeps the small window bare.
                if (!SharedUtilityFunctions.inPipMode)
                {
                    toolbar.SetNavigationIcon(Resource.Drawable.back_icn);
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                }
                // The back handler is attached in both modes; it clears the shared position and
                // opens the vehicle list.
                toolbar.NavigationClick += toolbar_NavigationClick;
                SharedUtilityFunctions.currentActivity = "Mapview";
                // With no vehicle chosen, the vehicle list is opened so that one can be picked.
                if (SharedUtilityFunctions.gCurrentVehicle == null)
                {
                    Intent intent = new Intent(this, typeof(VehicleList_new));
                    intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                    StartActivity(intent);
                }

                // Clears any marker and position left from an earlier instance, so the first fix
                // creates a fresh marker on this map.
                myVehicle = null;
                SharedUtilityFunctions.gVehicleLocator = null;   
                navPos = new List<LatLng>();
                // InitMapFragment asks for the map asynchronously. OnMapReady later uses
                // btn_map_traffic and map_track, which InitControls assigns on the next line.
                InitMapFragment();
                InitControls();
                lstVehicleLocators = new List<VehicleLocator>();
                Intent i = Intent;

                txtvehiclename.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                ll_fueldetails.Visibility = ViewStates.Gone;
                ll_ododetails.Visibility = ViewStates.Gone;
                // Fraction of the panel's travel at which it rests in the Anchored state.
                mLayout.AnchorPoint = 0.75f;
                ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                trafficPrefs = sharedPreferences.GetString("trafficEnabled", "");
                // A fresh token marks this refresh loop as current. An older loop compares its own
                // token with infoloadcount after each fetch and stops rescheduling when they
                // differ.
                SharedUtilityFunctions.infoloadcount = random.Next(100, 1000);
                RefreshData(SharedUtilityFunctions.infoloadcount);
        
                if (!SharedUtilityFunctions.inPipMode)
                {
                    PanelExpand();
                }
                if (SharedUtilityFunctions.inPipMode)
                {
                    ll_lastseen.Visibility = ViewStates.Gone;
                    btn_map_traffic.Visibility = ViewStates.Gone;
                    btn_map_info1.Visibility = ViewStates.Gone;
                    btn_map_info2.Visibility = ViewStates.Gone;
                    // RefreshData made the spinner visible before its first await. In
                    // picture-in-picture EndAnimation hides it after 5 s; otherwise the else
                    // branch hides it at once.
                    EndAnimation();
                }
                else
                {
                    pbSpinner.Visibility = ViewStates.Invisible;
                }
                
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Called when the user leaves by choice, for example with Home. If ispip is set, the
        /// screen shrinks to picture-in-picture instead of only going to the background.
        /// </summary>
        protected override void OnUserLeaveHint()
        {
            base.OnUserLeaveHint();
            if (ispip)
            {
                EnterPIPMode();
            }
        }

        /// <summary>
        /// Cancels the shared token source when the screen loses the foreground.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (cts != null)
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// Enters picture-in-picture unless already in it. It needs API 26 or later, so older
        /// devices skip the whole block.
        /// </summary>
        private void EnterPIPMode()
        {
            try
            {
                if (!SharedUtilityFunctions.inPipMode)
                {
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                    {
                        int wid = 5;
                        int ht = 7;
                            // The panel and toolbar are hidden first so the small window shows
                            // only the map, in a 5:7 portrait ratio.
                            mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Hidden);
                            ll_toolbar.Visibility = ViewStates.Gone;
                            toolbar.NavigationIcon = null;
                            toolbar.Visibility = ViewStates.Gone;                         
                            Android.Util.Rational ratio = new Android.Util.Rational(wid, ht);
                            PictureInPictureParams.Builder pip_Buidler = new PictureInPictureParams.Builder();
                            pip_Buidler.SetAspectRatio(ratio);
                            EnterPictureInPictureMode(pip_Buidler.Build());                        
                    }

                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Copies the mode into SharedUtilityFunctions.inPipMode. OnCreate reads it to choose the
        /// reduced layout, and GetMapLiveLocation resets it when the network is lost.
        /// </summary>
        public override void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Android.Content.Res.Configuration newConfig)
        {
            base.OnPictureInPictureModeChanged(isInPictureInPictureMode, newConfig);
            if (isInPictureInPictureMode)
            {
                SharedUtilityFunctions.inPipMode = true;
            }
            else
            {
                SharedUtilityFunctions.inPipMode = false;
             }
        }

        /// <summary>
        /// Expands the panel after 200 ms. Being async void, OnCreate carries on without waiting
        /// for it.
        /// </summary>
        private async void PanelExpand()
        {
            await Task.Delay(200);
            mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Expanded);
        }

        /// <summary>
        /// Places a call to the driver's number. On API 23 and later the permission is checked at
        /// run time: if granted, the call intent starts; if missing, it is requested and nothing
        /// else happens on this tap. An empty number shows the cautionmsg11 alert. This method only
        /// ever sets allPermissionsGranted to true; OnRequestPermissionsResult can set it back to
        /// false.
        /// </summary>
        private void CallDriverWithPermission(string mobno)
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    if (ContextCompat.CheckSelfPermission(this, PermissionSet[0]) == Android.Content.PM.Permission.Granted)
                    {
                        allPermissionsGranted = true;
                    }

                    // A missing grant only triggers the system prompt. The call itself waits for a
                    // later tap on the phone row.
                    if (!allPermissionsGranted)
                    {
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(this, PermissionSet, 0);
                    }
                    else if (!string.IsNullOrEmpty(mobno) && allPermissionsGranted)
                    {
                        // ActionCall dials without the dialer's confirmation step, which is why
                        // the CallPhone permission is required.
                        Android.Net.Uri uri = Android.Net.Uri.Parse("tel:" + mobno);
                        Intent intent = new Intent(Intent.ActionCall, uri);
                        StartActivity(intent);
                    }
                    else if (!allPermissionsGranted)
                    {
                        BuildAlertDialogue(Resources.GetString(Resource.String.cautionmsg19));
                    }
                    else if (string.IsNullOrEmpty(mobno))
                    {
                        BuildAlertDialogue(Resources.GetString(Resource.String.cautionmsg11));
                    }
                }
                else
                {
                        // Before API 23 the permission is granted at install time, so only the
                        // number decides between calling and the alert.
                        if (!string.IsNullOrEmpty(mobno))
                        {
                            Android.Net.Uri uri = Android.Net.Uri.Parse("tel:" + mobno);
                            Intent intent = new Intent(Intent.ActionCall, uri);
                            StartActivity(intent);
                        }
                        else
                        {
                            BuildAlertDialogue(Resources.GetString(Resource.String.cautionmsg11));
                        }
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Exception:CheckPermissions: " + e);
            }
        }

        /// <summary>
        /// Records the user's answer for request code 0; the call is placed when the phone row is
        /// tapped again. An empty grantResults array makes the indexer throw, and the catch leaves
        /// the flag unchanged.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, String[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                if (requestCode == 0)
                {
                    if ((int)grantResults[0] == (int)Android.Content.PM.Permission.Granted)
                    {
                        allPermissionsGranted = true;
                    }
                    else
                    {
                        allPermissionsGranted = false;
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Shows msg with an empty title and a single OK button. The button disposes the builder,
        /// and the dialog closes as usual.
        /// </summary>
        private void BuildAlertDialogue(string msg)
        {
            try
            {
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(msg);
                builder.SetNegativeButton("OK", (c, ev) =>
                {
                    builder.Dispose();
                });
                Dialog dialog = builder.Create();
                dialog.Show();
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Loads usage figures for the given period and draws the donut. When the list is null or
        /// empty, CreateDonutChart falls back to the grey ring; a null result also shows the
        /// network alert when offline.
        /// </summary>
        private async void getUsages(int period)
        {
            try
            {
                objUsage = await VehicleAPI.getVehicleUsage(period);

                if (objUsage == null)
                {
                    mProgressDialog.Dismiss();
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    }
                }
                
                p_usages.Model = CreateDonutChart();             
            }
            catch (System.Exception)
            {
                mProgressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Builds a ring chart from the first three usage entries, filled green, light blue and red
        /// in that order. With one or two entries the indexer throws, and the catch returns the
        /// model with no series.
        /// </summary>
        private PlotModel CreateDonutChart()
        {
            var model = new PlotModel();
            try
            {
                if (objUsage == null || objUsage.Count == 0)
                {
                    return CreateDefautChart();
                }

                // InnerDiameter 0.70 cuts a hole 70% as wide as the chart, turning the pie into a
                // ring. Null label formats switch the labels off, and each slice is pulled out by
                // 0.02 to leave gaps.
                var series = new OxyPlot.Series.PieSeries
                {
                    Diameter = 1.0,
                    InnerDiameter = 0.70,
                    StrokeThickness = 1.0,
                    AngleSpan = 360,
                    StartAngle = -90,
                    InsideLabelFormat = null,
                    OutsideLabelFormat = null,
                    ExplodedDistance = 0.02d,
                    Stroke = OxyColors.Transparent                    
                };
                // Slice order and colour follow the list order, so the server's ordering of the
                // three entries decides which value gets which colour.
                series.Slices.Add(new OxyPlot.Series.PieSlice(objUsage[0].keyName, objUsage[0].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#65c297") });
                series.Slices.Add(new OxyPlot.Series.PieSlice(objUsage[1].keyName, objUsage[1].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#5ccae6") });
                series.Slices.Add(new OxyPlot.Series.PieSlice(objUsage[2].keyName, objUsage[2].keyValue) { IsExploded = true, Fill = OxyColor.Parse("#ee534f") });
                model.Series.Add(series);
          
            }
            catch (System.Exception)
            {

            }

            return model;
        }

        /// <summary>
        /// Placeholder ring with a single grey slice worth 100, so it fills the whole circle. It is
        /// used when usage data is missing and by CreateDistanceChart when the distance series is
        /// empty.
        /// </summary>
        private PlotModel CreateDefautChart()
        {
            var model = new PlotModel();
            try
            {
                var series = new OxyPlot.Series.PieSeries
                {
                    Diameter = 1.0,
                    InnerDiameter = 0.70,
                    StrokeThickness = 1.0,
                    AngleSpan = 360,
                    StartAngle = -90,
                    InsideLabelFormat = null,
                    OutsideLabelFormat = null,
                    ExplodedDistance = 0.02d,
                    Stroke = OxyColors.Transparent
                };
                // Its label is not drawn because both label formats on the series are null.
                series.Slices.Add(new OxyPlot.Series.PieSlice("Disconnected", 100) { IsExploded = true, Fill = OxyColor.Parse("#a4a4a4") });
                model.Series.Add(series);
            }
            catch (System.Exception)
            {

            }
            return model;
        }

        /// <summary>
        /// Shows the History entry and hides the map-view entry, since this screen is the map view.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_mapview, menu);
            menu.FindItem(Resource.Id.nav_history).SetVisible(true);
            menu.FindItem(Resource.Id.nav_mapview).SetVisible(false);
            menu_map = menu;
            return true;
        }

        /// <summary>
        /// History opens only with the map-history privilege.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.nav_history)
            {
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapHistory, null, false))
                {
                    Intent intent = new Intent(this, typeof(TripHistoryOptions));
                    intent.PutExtra("EXTRA_ORIGIN", "MAPLIVE");
                    // This screen is finished before the next one starts, so Back from history
                    // does not return here.
                    this.Finish();
                    StartActivity(intent);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Same exit path as OnBackPressed: clear the shared position, finish, and open the vehicle
        /// list.
        /// </summary>
        private void toolbar_NavigationClick(object sender, NavigationClickEventArgs e)
        {
            try
            {
                SharedUtilityFunctions.gVehicleLocator = null;
                Intent intent = new Intent(this, typeof(VehicleList_new));
                intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                this.Finish();
                StartActivity(intent);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Decodes base64 text into a bitmap. Invalid base64 throws and gives null; bytes that are
        /// not an image make DecodeByteArray return null.
        /// </summary>
        public Android.Graphics.Bitmap StringToBitMap(string encodedString)
        {
            try
            {
                byte[] encodeByte = Android.Util.Base64.Decode(encodedString, Android.Util.Base64Flags.Default);
                Android.Graphics.Bitmap bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(encodeByte, 0, encodeByte.Length);
                return bitmap;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Clips the bitmap to a rounded rectangle whose corner radii are half its width and
        /// height, giving an oval, or a circle for a square image. A null input throws and the
        /// method returns null.
        /// </summary>
        public Android.Graphics.Bitmap GetRoundedRectBitmap(Android.Graphics.Bitmap bitmap, int pixels)
        {
               Bitmap result = null;
            try
            {
                  result = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(result);
                Paint paint = new Paint();
                Android.Graphics.Rect rect = new Android.Graphics.Rect(0, 0, bitmap.Width, bitmap.Height);
                RectF rectF = new RectF(rect);
                paint.AntiAlias = true;
                // Starts from a fully transparent canvas so pixels outside the shape stay clear.
                canvas.DrawARGB(0, 0, 0, 0);
                paint.Color = Android.Graphics.Color.Green;
                // The green fill only marks the shape; its colour does not appear in the result.
                canvas.DrawRoundRect(rectF, bitmap.Width / 2, bitmap.Height / 2, paint);
                // SrcIn keeps source pixels only where the shape was drawn, so the photo is cut to
                // the oval.
                paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
                canvas.DrawBitmap(bitmap, rect, rect, paint);

                System.GC.Collect();
            }
            catch (System.Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Fetches the driver's photo as a data URI in the "status" entry, strips the PNG prefix,
        /// then decodes and rounds it. A null response or an empty string shows the default
        /// picture. A missing "status" entry makes ToString throw, and the current image stays.
        /// </summary>
        public async void GetStaffImage(string staff_hrcode)
        {
            try
            {
                Dictionary<string, object> dic = await AVLViewAPI.GetStaffImage(staff_hrcode);
                if (dic != null)
                {
                    string image = dic.GetValueOrDefault("status").ToString().Replace("data:image/png;base64,", "");
                    if (!string.IsNullOrEmpty(image))
                    {
                        Android.Graphics.Bitmap bitmap = StringToBitMap(image);
                        Android.Graphics.Bitmap bitmap2 = GetRoundedRectBitmap(bitmap, 54);
                        img_driver.SetImageBitmap(bitmap2);
                    }
                    else
                    {
                        img_driver.SetImageResource(Resource.Drawable.driver_profile_pic);
                    }
               }
                else
                {
                    img_driver.SetImageResource(Resource.Drawable.driver_profile_pic);
                }
            }
            catch (System.Exception)
            {
                
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Copies the latest details from gVehicleDetails into the panel, then starts the photo
        /// fetch. Any exception, such as null details, stops the fill part way, and the fields
        /// already written keep their new values.
        /// </summary>
        public void LoadVehicleInfo()
        {
            try
            {
                txt_driverName.Text = SharedUtilityFunctions.gVehicleDetails.driver;


                // An empty identity, "NA", or "none" in any letter case shows the RFID label with
                // Not Available.
                if (string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.driverIdent) || SharedUtilityFunctions.gVehicleDetails.driverIdent == "NA" || SharedUtilityFunctions.gVehicleDetails.driverIdent.ToLower() =="none")
                {
                    txt_drvr_idtype.Text = Resources.GetString(Resource.String.rfidnumber);
                    txt_drvr_identity.Text = Resources.GetString(Resource.String.NotAvailable);
                }
                else
                {
                    if (SharedUtilityFunctions.gVehicleDetails.driverIdType == "rfid")
                    {
                        txt_drvr_idtype.Text = Resources.GetString(Resource.String.rfidnumber);
                    }
                    else if (SharedUtilityFunctions.gVehicleDetails.driverIdType == "ibutton")
                    {
                        txt_drvr_idtype.Text = Resources.GetString(Resource.String.menu_ibutton);
                    }
                    else
                    {
                        txt_drvr_idtype.Text = Resources.GetString(Resource.String.NotAvailable);
                    }
                    txt_drvr_identity.Text = SharedUtilityFunctions.gVehicleDetails.driverIdent;
                }


                // Status codes: "S" is idle, "R" and "D" are parked, "I" is inactive. Anything
                // else, including "M", keeps the moving text. The idle and parked texts end with a
                // space before the duration.
                string movingtxt = Resources.GetString(Resource.String.moving);
                if (SharedUtilityFunctions.gVehicleDetails.status == "S")
                {
                    movingtxt = Resources.GetString(Resource.String.idle) + " ";
                }
                else if (SharedUtilityFunctions.gVehicleDetails.status == "R")
                {
                    movingtxt = Resources.GetString(Resource.String.parked) + " ";
                }
                else if (SharedUtilityFunctions.gVehicleDetails.status == "D")
                {
                    movingtxt = Resources.GetString(Resource.String.parked) + " ";
                }
                else if (SharedUtilityFunctions.gVehicleDetails.status == "I")
                {
                    movingtxt = Resources.GetString(Resource.String.inactive) ?? "";
                }

                if (SharedUtilityFunctions.gVehicleDetails.movDur != null)
                {
                    if (SharedUtilityFunctions.gVehicleDetails.status == "M")
                    {
                        title_txt_veh_status.Text = movingtxt;
                    }
                    else
                    {
                        title_txt_veh_status.Text = movingtxt;
                    }
                }
                else
                {
                    // With no duration, the status shows as the text followed by " -".
                    title_txt_veh_status.Text = movingtxt + " -";
                }

                title_txt_veh_status_time.Text = SharedUtilityFunctions.gVehicleDetails.movDur;
                // Only idle durations get " ago" appended; for example, "5 min" becomes "5 min
                // ago".
                if (SharedUtilityFunctions.gVehicleDetails.status == "S") title_txt_veh_status_time.Text = title_txt_veh_status_time.Text + " ago";
                title_txt_lastSeen.Text = " " + SharedUtilityFunctions.gVehicleDetails.lastUpdate;
                // Trip start place, with Not Available when the server sends nothing.
                if (!string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.tripStartLoc)) {
                    txt_location_frm.Text = SharedUtilityFunctions.gVehicleDetails.tripStartLoc;
                }
                else {
                    txt_location_frm.Text = Resources.GetString(Resource.String.NotAvailable);
                }
                
                // The trip-started label is made invisible rather than gone when there is no start
                // time, so the layout keeps its space.
                if (!string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.tripStartTime))
                {
                    txt_trip_strtd_tme.Text = Resources.GetString(Resource.String.TripStarted) + " " + SharedUtilityFunctions.gVehicleDetails.tripStartTime;
                    lbl_trip_started_tme.Visibility = ViewStates.Visible;
                }
                else
                {
                    lbl_trip_started_tme.Visibility = ViewStates.Invisible;
                }

                txt_plate_no.Text = " (" + SharedUtilityFunctions.gVehicleDetails.plateNumber + ")";
                // A null ignition value shows the grey no-service text, "Y" shows online, and "N"
                // shows offline in red. Any other value leaves the previous text and colour.
                if (SharedUtilityFunctions.gVehicleDetails.ig == null)
                {
                    txt_ign_status.Text = " " + Resources.GetString(Resource.String.noserviceavailable);
                    txt_ign_status.SetTextColor(Android.Graphics.Color.Gray);
                }
                else if (SharedUtilityFunctions.gVehicleDetails.ig == "Y")
                {
                    txt_ign_status.Text = " " + Resources.GetString(Resource.String.online).ToUpper();
                    txt_ign_status.SetTextColor(Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.thirdpluswarningColorCode)));
                }
                else if (SharedUtilityFunctions.gVehicleDetails.ig == "N")
                {
                    txt_ign_status.Text = " " + Resources.GetString(Resource.String.offline).ToUpper();
                    txt_ign_status.SetTextColor(Android.Graphics.Color.Red);
                }

                txt_ign_time.Text = " " + SharedUtilityFunctions.gVehicleDetails.igDur;
                txt_ign_locname.Text = SharedUtilityFunctions.gVehicleDetails.ignStartLoc;
                // The pin beside the ignition place is shown only when a place name exists.
                if (string.IsNullOrEmpty(txt_ign_locname.Text))
                {
                    img_ign_loc.Visibility = ViewStates.Invisible;
                }
                else
                {
                    img_ign_loc.Visibility = ViewStates.Visible;
                }

                // The odometer is split at the invariant '.' into whole part and fraction. The
                // whole part is padded to eight digits and reversed, so index 0 holds the units
                // digit. Example for 12345.6: "12345" and "6", padded to "00012345", reversed to
                // 5,4,3,2,1,0,0,0. txt_odo0 shows 5, txt_odo4 shows 1, and with a length of 5 the
                // three top boxes stay hidden.
                SharedUtilityFunctions.gOdometer = SharedUtilityFunctions.gVehicleDetails.odometer_reading;
                string[] splitreading = SharedUtilityFunctions.gVehicleDetails.odometer_reading.ToString(CultureInfo.InvariantCulture).Split('.');
                // A whole number has no fraction part, so txt_ododec keeps its earlier text.
                if (splitreading.Length == 2)
                {
                    txt_ododec.Text = splitreading[1];
                }

                if (splitreading[0] != null)
                {
                    int length = splitreading[0].Length;
                    char[] readingArray = splitreading[0].PadLeft(8, '0').ToCharArray();
                    Array.Reverse(readingArray);
                    if (readingArray != null)
                    {
                        // Boxes 0 to 4 are filled on every pass and boxes 5 to 7 reset to hidden;
                        // the length checks below reopen them.
                        txt_odo0.Text = readingArray[0].ToString(); ;
                        txt_odo1.Text = readingArray[1].ToString(); ;
                        txt_odo2.Text = readingArray[2].ToString(); ;
                        txt_odo3.Text = readingArray[3].ToString(); ;
                        txt_odo4.Text = readingArray[4].ToString();
                        ll_odo5.Visibility = ViewStates.Gone;
                        ll_odo6.Visibility = ViewStates.Gone;
                        ll_odo7.Visibility = ViewStates.Gone;
                    }


                    // Boxes 5 to 7 open only as far as the digits reach: eight or more digits open
                    // all three, seven open two, six open one. Digits beyond the eighth have no
                    // box.
                    if (length >= 8)
                    {
                        txt_odo5.Text = readingArray[5].ToString();
                        txt_odo6.Text = readingArray[6].ToString();
                        txt_odo7.Text = readingArray[7].ToString();
                        ll_odo7.Visibility = ViewStates.Visible;
                        ll_odo6.Visibility = ViewStates.Visible;
                        ll_odo5.Visibility = ViewStates.Visible;
                    }

                    else if (length >= 7)
                    {
                        txt_odo5.Text = readingArray[5].ToString();
                        txt_odo6.Text = readingArray[6].ToString();
                        ll_odo7.Visibility = ViewStates.Gone;
                        ll_odo6.Visibility = ViewStates.Visible;
                        ll_odo5.Visibility = ViewStates.Visible;
                    }

                    else if (length >= 6)
                    {
                        txt_odo5.Text = readingArray[5].ToString();
                        ll_odo7.Visibility = ViewStates.Gone;
                        ll_odo6.Visibility = ViewStates.Gone;
                        ll_odo5.Visibility = ViewStates.Visible;
                    }
                }

                // An empty odoUpdated clears both labels. "due" shows the overdue warning without
                // a date. Any other value is shown as the last update date.
                if (string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.odoUpdated))
                {
                    lbl_odo_manually_updtd.Text = "";
                    txt_odo_last_updtd.Text = " ";
                }
                else if (SharedUtilityFunctions.gVehicleDetails.odoUpdated == "due")
                {
                    lbl_odo_manually_updtd.Text = Resources.GetString(Resource.String.DueforUpdate);
                    lbl_odo_manually_updtd.SetTextColor(Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.secondarywarningColorCode)));
                }
                else
                {
                    lbl_odo_manually_updtd.Text = Resources.GetString(Resource.String.rec_last_updated);
                    lbl_odo_manually_updtd.SetTextColor(Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.textdisabledColorCode)));
                    txt_odo_last_updtd.Text = " " + SharedUtilityFunctions.gVehicleDetails.odoUpdated;
                }
                
                // Counts and measures are shown with a leading space after their captions and the
                // unit words from resources.
                txt_tot_trips.Text = " " + SharedUtilityFunctions.gVehicleDetails.trips.ToString();
                txt_distance.Text = " " + SharedUtilityFunctions.gVehicleDetails.distance_covered.ToString() + " " + Resources.GetString(Resource.String.km);
                txt_duration.Text = " " + SharedUtilityFunctions.gVehicleDetails.tripDur;
                txt_curspeed.Text = " " + SharedUtilityFunctions.gVehicleDetails.speed.ToString() + " " + Resources.GetString(Resource.String.kmph);
                // French text drops the leading space before the average speed.
                if (SharedUtilityFunctions.lang == "fr") {
                    txt_avg_speed.Text = SharedUtilityFunctions.gVehicleDetails.avgSpeed.ToString() + " " + Resources.GetString(Resource.String.kmph);
                }
                else {
                    txt_avg_speed.Text = " " + SharedUtilityFunctions.gVehicleDetails.avgSpeed.ToString() + " " + Resources.GetString(Resource.String.kmph);
                }
                
                // Uses the singular word for exactly one violation and the plural otherwise,
                // including zero.
                if (SharedUtilityFunctions.gVehicleDetails.violation == 1)
                {
                    txt_violations.Text = " " + SharedUtilityFunctions.gVehicleDetails.violation.ToString() + " " + Resources.GetString(Resource.String.alert);
                }
                else
                {
                    txt_violations.Text = " " + SharedUtilityFunctions.gVehicleDetails.violation.ToString() + " " + Resources.GetString(Resource.String.alerts);
                }
                txt_curltrs.Text = " " + SharedUtilityFunctions.gVehicleDetails.fuel_reading.ToString() + " " + Resources.GetString(Resource.String.ltr);
                txt_tank_capacity.Text = " " + SharedUtilityFunctions.gVehicleDetails.tankCap.ToString() + " " + Resources.GetString(Resource.String.ltr);
                txt_alert_today.Text = SharedUtilityFunctions.gVehicleDetails.cnt.ToString();
                txt_alert_yest.Text = SharedUtilityFunctions.gVehicleDetails.yesterDayAlertCount.ToString();
                txt_poi_zones.Text = SharedUtilityFunctions.gVehicleDetails.poiZoneCount.ToString();
                txt_fen_poizones.Text = SharedUtilityFunctions.gVehicleDetails.fencedPoiZoneCount.ToString();

                // Runs without being awaited, so the photo arrives after the texts are filled.
                GetStaffImage(SharedUtilityFunctions.gVehicleDetails.driverHrCode);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Collapses the panel three minutes (180000 ms) after it starts, unless a newer timer has
        /// replaced timercount. Example: RestartTimer draws 512 and starts this timer; a tap one
        /// minute later draws 347. When the 512 timer wakes, 512 no longer matches 347, so it does
        /// nothing; the 347 timer collapses the panel three minutes after the tap.
        /// </summary>
        private async void StartTimer(int tmecount)
        {
            await Task.Delay(180000);
            if (tmecount == timercount)
            {
                mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Collapsed);
            }
        }

        /// <summary>
        /// Fills the current-location line. A name from the server is used first and cached under
        /// "location_curr". Without one, the cached name is used; without that, an address is
        /// looked up from the coordinates and cached. A name starting with '*' hides the
        /// save-as-place link, and every '*' is removed from the text shown.
        /// </summary>
        private async void getMapLiveLoction()
        {
            try
            {
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                ISharedPreferencesEditor editor = prefs.Edit();
                VehicleLocator vehicleLocator = await VehicleAPI.getVehicleLoc();
                if (vehicleLocator == null)
                {
                    // A failed fetch leaves the line and gVehicleLocator as they were.
                    return;
                }
                SharedUtilityFunctions.gVehicleLocator = vehicleLocator;
                if (SharedUtilityFunctions.gVehicleLocator.locationname != null && SharedUtilityFunctions.gVehicleLocator.locationname != "")
                {
                    // The name is known to be non-empty here, so its first character exists.
                    if(SharedUtilityFunctions.gVehicleLocator.locationname.Substring(0, 1) == "*")
                    {
                        txt_save_as_poi.Visibility = ViewStates.Invisible;
                    }
                    txt_location_to.Text = SharedUtilityFunctions.gVehicleLocator.locationname.Replace("*", "");
                    editor.PutString("location_curr", SharedUtilityFunctions.gVehicleLocator.locationname);
                    editor.Apply();
                }
                else
                {
                    // The cached name may come from an earlier vehicle or session, since the key
                    // does not depend on the vehicle.
                    string loc_curr = prefs.GetString("location_curr", "");
                    if (!string.IsNullOrEmpty(loc_curr))
                    {
                        if (loc_curr.Substring(0, 1) == "*")
                        {
                            txt_save_as_poi.Visibility = ViewStates.Invisible;
                        }
                        txt_location_to.Text = loc_curr.Replace("*", "");
                    }
                    else
                    {
                        string address = await VehicleAPI.getGoogleLocationNameOld(SharedUtilityFunctions.gVehicleLocator.latitude.ToString(), SharedUtilityFunctions.gVehicleLocator.longitude.ToString());

                        if (address != null)
                        {
                            txt_location_to.Text = address;
                            editor.PutString("location_curr", address);
                            editor.Apply();
                        }
                        else
                        {
                            txt_location_to.Text = Resources.GetString(Resource.String.notavailabel);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Resets each panel text to blank and each odometer box to "0", and restores the default
        /// driver picture, so the panel starts empty until details arrive.
        /// </summary>
        private void InitValues()
        {
            try
            {
                txtvehiclename.Text = "";
                title_txt_veh_status.Text = "";
                title_txt_veh_status_time.Text = "";
                title_txt_lastSeen.Text = "";
                txt_driverName.Text = "";
                txt_drvr_idtype.Text = "";
                txt_drvr_identity.Text = "";
                txt_location_to.Text = "";
                txt_location_frm.Text = "";
                txt_trip_strtd_tme.Text = "";
                txt_ign_status.Text = "";
                txt_ign_time.Text = "";
                txt_ign_locname.Text = "";
                txt_parkfence.Text = "";

                txt_ododec.Text = "0";
                txt_odo0.Text = "0";
                txt_odo1.Text = "0";
                txt_odo2.Text = "0";
                txt_odo3.Text = "0";
                txt_odo4.Text = "0";
                txt_odo5.Text = "0";
                txt_odo6.Text = "0";
                txt_odo7.Text = "0";
                txt_odo_last_updtd.Text = "";
                txt_tot_trips.Text = "";
                txt_distance.Text = "";
                txt_duration.Text = "";
                txt_curspeed.Text = "";
                txt_avg_speed.Text = "";
                txt_violations.Text = "";
                txt_curltrs.Text = "";
                txt_tank_capacity.Text = "";
                txt_imm_curstatus.Text = "";
                txt_time.Text = "";
                txt_immobilise.Text = "";
                txt_alert_today.Text = "";
                txt_alert_yest.Text = "";
                txt_poi_zones.Text = "";
                txt_fen_poizones.Text = "";
                txt_fuel_dist.Text = "";
                img_driver.SetImageResource(Resource.Drawable.driver_profile_pic);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Finds each view once and wires the handlers. InitValues runs after the lookups because
        /// it writes into those fields. In several pairs a row and its link share one handler, so
        /// tapping either does the same thing.
        /// </summary>
        private void InitControls()
        {
            try
            {
                frm_mapinfo = FindViewById<FrameLayout>(Resource.Id.frm_mapinfo);
                txtvehiclename = FindViewById<TextView>(Resource.Id.txtvehiclename);
                title_txt_veh_status = FindViewById<TextView>(Resource.Id.title_txt_veh_status);
                title_txt_veh_status_time = FindViewById<TextView>(Resource.Id.title_txt_veh_stats_time);
                title_txt_lastSeen = FindViewById<TextView>(Resource.Id.title_txt_lastSeen);
                img_driver = FindViewById<ImageView>(Resource.Id.img_driver);
                txt_driverName = FindViewById<TextView>(Resource.Id.txt_driverName);
                txt_drvr_idtype = FindViewById<TextView>(Resource.Id.txt_drvr_idtype);
                txt_drvr_identity = FindViewById<TextView>(Resource.Id.txt_drvr_identity);
                txt_location_to = FindViewById<TextView>(Resource.Id.txt_location_to);
                img_mappointer_to = FindViewById<ImageView>(Resource.Id.img_mappointer_to);
                txt_save_as_poi = FindViewById<TextView>(Resource.Id.txt_save_as_poi);
                txt_location_frm = FindViewById<TextView>(Resource.Id.txt_location_frm);
                txt_trip_strtd_tme = FindViewById<TextView>(Resource.Id.txt_trip_strtd_tme);
                lbl_trip_started_tme = FindViewById<TextView>(Resource.Id.lbl_trip_started_tme);
                txt_ign_status = FindViewById<TextView>(Resource.Id.txt_ign_status);
                txt_ign_time = FindViewById<TextView>(Resource.Id.txt_ign_time);
                txt_ign_locname = FindViewById<TextView>(Resource.Id.txt_ign_locname);
                img_ign_loc = FindViewById<ImageView>(Resource.Id.img_ign_loc);
                txt_parkfence = FindViewById<TextView>(Resource.Id.txt_parkfence);
                txt_plate_no = FindViewById<TextView>(Resource.Id.txt_plate_no);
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
                txt_odo_last_updtd = FindViewById<TextView>(Resource.Id.txt_odo_last_updtd);
                txt_odo_updateNow = FindViewById<TextView>(Resource.Id.txt_odo_updateNow);
                ll_odo_reading = FindViewById<LinearLayout>(Resource.Id.ll_odo_reading);
                ll_ododetails = FindViewById<LinearLayout>(Resource.Id.ll_ododetails);
                img_close_odo_det = FindViewById<ImageView>(Resource.Id.img_close_odo_det);
                edtOdo = FindViewById<EditText>(Resource.Id.edtOdo);
                fabDone_odo = FindViewById<FloatingActionButton>(Resource.Id.fabDone_odo);
                lbl_odo_manually_updtd = FindViewById<TextView>(Resource.Id.lbl_odo_manually_updtd);
                txt_tot_trips = FindViewById<TextView>(Resource.Id.txt_tot_trips);
                txt_distance = FindViewById<TextView>(Resource.Id.txt_distance);
                txt_duration = FindViewById<TextView>(Resource.Id.txt_duration);
                txt_trip_viewDetails = FindViewById<TextView>(Resource.Id.txt_trip_viewDetails);
                txt_curspeed = FindViewById<TextView>(Resource.Id.txt_curspeed);
                txt_avg_speed = FindViewById<TextView>(Resource.Id.txt_avg_speed);
                txt_violations = FindViewById<TextView>(Resource.Id.txt_violations);
                txt_curltrs = FindViewById<TextView>(Resource.Id.txt_curltrs);
                txt_tank_capacity = FindViewById<TextView>(Resource.Id.txt_tank_capacity);
                txt_fuel_viewDet = FindViewById<TextView>(Resource.Id.txt_fuel_viewDet);

                ll_fueldetails = FindViewById<LinearLayout>(Resource.Id.ll_fueldetails);
                img_close_fueldet = FindViewById<ImageView>(Resource.Id.img_close_fueldet);
                p_trip = FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.p_trip);
                ll_temperature = FindViewById<LinearLayout>(Resource.Id.ll_temperature);
                ll_immobilize = FindViewById<LinearLayout>(Resource.Id.ll_immobilize);
                txt_imm_curstatus = FindViewById<TextView>(Resource.Id.txt_imm_curstatus);
                txt_time = FindViewById<TextView>(Resource.Id.txt_time);
                txt_immobilise = FindViewById<TextView>(Resource.Id.txt_immobilise);
                ll_alerts = FindViewById<LinearLayout>(Resource.Id.ll_alerts);
                txt_alert_today = FindViewById<TextView>(Resource.Id.txt_alert_today);
                txt_alert_yest = FindViewById<TextView>(Resource.Id.txt_alert_yest);
                txt_alert_viewDet = FindViewById<TextView>(Resource.Id.txt_alert_viewDet);
                txt_poi_zones = FindViewById<TextView>(Resource.Id.txt_poi_zones);
                txt_fen_poizones = FindViewById<TextView>(Resource.Id.txt_fen_poizones);
                txt_geofence_viewDet = FindViewById<TextView>(Resource.Id.txt_geofence_viewDet);
                ll_usages = FindViewById<LinearLayout>(Resource.Id.ll_usages);
                ll_diagram = FindViewById<LinearLayout>(Resource.Id.ll_diagram);
                p_usages = FindViewById<OxyPlot.Xamarin.Android.PlotView>(Resource.Id.p_usages);
                lvTemp = FindViewById<ListView>(Resource.Id.lvTemp);
                ll_phone = FindViewById<LinearLayout>(Resource.Id.ll_phone);
                map_track = FindViewById<LinearLayout>(Resource.Id.map_track);

                txt_fuel_dist = FindViewById<TextView>(Resource.Id.txt_fuel_dist);
                btn_map_info1 = FindViewById<ImageView>(Resource.Id.btn_map_info1);
                btn_map_info2 = FindViewById<ImageView>(Resource.Id.btn_map_info2);
                btn_map_traffic = FindViewById<ImageView>(Resource.Id.btn_map_traffic);

                ll_infolive = FindViewById<LinearLayout>(Resource.Id.ll_infolive);
                pbSpinner = FindViewById<ProgressBar>(Resource.Id.pbSpinner);
                ll_map_region = FindViewById<FrameLayout>(Resource.Id.ll_map_region);

                ll_odometer = FindViewById<LinearLayout>(Resource.Id.ll_odometer);
                ll_trip = FindViewById<LinearLayout>(Resource.Id.ll_trip);
                ll_speed = FindViewById<LinearLayout>(Resource.Id.ll_speed);
                ll_fuel = FindViewById<LinearLayout>(Resource.Id.ll_fuel);
                ll_geofence = FindViewById<LinearLayout>(Resource.Id.ll_geofence);
                ll_loc_det = FindViewById<LinearLayout>(Resource.Id.ll_loc_det);
                hsv_vehdet = FindViewById<HorizontalScrollView>(Resource.Id.hsv_vehdet);
                ll_slider = FindViewById<LinearLayout>(Resource.Id.ll_slider);

                ll_current_loc_raw = FindViewById<LinearLayout>(Resource.Id.ll_current_loc_raw);
                ll_middle_raw = FindViewById<LinearLayout>(Resource.Id.ll_middle_raw);
                ll_start_det_raw = FindViewById<LinearLayout>(Resource.Id.ll_start_det_raw);
                ll_toolbar = FindViewById<LinearLayout>(Resource.Id.ll_toolbar);
                ll_lastseen = FindViewById<LinearLayout>(Resource.Id.ll_lastseen);               
                rl_mapview = FindViewById<RelativeLayout>(Resource.Id.rlt_mapview);
                pbSpinner.Visibility = ViewStates.Invisible;

                InitValues();

                // Park-fence state and the zoom record start at "N" and city zoom until the first
                // fix sets them.
                isParkEnabled = "N";
                previousZoom = CITY_LEVEL_ZOOM;
                lvTemp.Divider = null;
                ll_diagram.Click += Ll_Diagram_Click;
                ll_usages.Click += Ll_Diagram_Click;
                txt_save_as_poi.Click += Txt_Save_As_Poi_ClickAsync;
                ll_phone.Click += Ll_Phone_Click;
                txt_fuel_viewDet.Click += txt_fuel_viewDet_Click;
                ll_fuel.Click += txt_fuel_viewDet_Click;
                img_close_fueldet.Click += Img_Close_Fueldet_Click;
                txt_trip_viewDetails.Click += Txt_Trip_ViewDetails_Click;
                ll_trip.Click += Txt_Trip_ViewDetails_Click;
                txt_odo_updateNow.Click += Txt_Odo_UpdateNow_Click;
                ll_odometer.Click += Txt_Odo_UpdateNow_Click;
                img_close_odo_det.Click += Img_Close_Odo_Det_Click;
                txt_parkfence.Click += Txt_Parkfence_Click;
                ll_immobilize.Click += Txt_Immobilise_Click;
                txt_immobilise.Click += Txt_Immobilise_Click;
                ll_geofence.Click += Txt_Geofence_ViewDet_Click;
                txt_geofence_viewDet.Click += Txt_Geofence_ViewDet_Click;
                txt_alert_viewDet.Click += Txt_Alert_ViewDet_Click;
                ll_alerts.Click += Txt_Alert_ViewDet_Click;
                // Panel movements drive the refresh and collapse-timer logic in PanelStateChanged.
                mLayout.PanelStateChanged += PanelStateChanged;
                btn_map_info1.Click += btn_map_info1_Click;
                btn_map_info2.Click += btn_map_info2_Click;
                btn_map_traffic.Click += btn_map_traffic_Click;
                
                // Forces left-to-right so the odometer boxes keep their order under right-to-left
                // languages.
                ll_odo_reading.LayoutDirection = LayoutDirection.Ltr;
                fabDone_odo.Click += fabDone_odo_Click;
                edtOdo.TextChanged += edtOdo_TextChanged;
               
                // Taps on the location block and the details strip only restart the collapse
                // timer.
                ll_loc_det.Click += MLayout_Click;
                hsv_vehdet.Click += MLayout_Click;
                ll_slider.Click += Ll_Slider_Click;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Toggles the panel. Expanded or Anchored collapses it, and Collapsed expands it; Hidden
        /// and Dragging are ignored.
        /// </summary>
        private void Ll_Slider_Click(object sender, EventArgs e)
        {
            SlidingUpPanelLayout.PanelState state = mLayout.GetPanelState();
            if (state == SlidingUpPanelLayout.PanelState.Expanded || state == SlidingUpPanelLayout.PanelState.Anchored)
            {
                mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Collapsed);
            }
            else
            {
                if (state == SlidingUpPanelLayout.PanelState.Collapsed)
                {
                    mLayout.SetPanelState(SlidingUpPanelLayout.PanelState.Expanded);
                }
            }
        }

        /// <summary>
        /// Restarts the three-minute collapse countdown. The fresh timercount makes any running
        /// StartTimer find a mismatch and skip its collapse.
        /// </summary>
        private void RestartTimer()
        {
            if (cts != null)
            {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();
            timercount = random.Next(100, 1000);
            StartTimer(timercount);
            cts.Token.ThrowIfCancellationRequested();
        }

        private void MLayout_Click(object sender, EventArgs e)
        {
            RestartTimer();
        }

        /// <summary>
        /// Limits the odometer entry to at most seven whole digits and one decimal digit by
        /// removing the last typed character. Setting Text fires this handler again, and the
        /// shortened text then passes. Examples: "12345678" parses above 9999999 with no separator
        /// and becomes "1234567"; "123.45" in a '.' culture has two decimals and becomes "123.4".
        /// </summary>
        private void edtOdo_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (edtOdo.Text != "")
            {
                string runningText = edtOdo.Text;
                // The current culture's decimal separator, matching what the keyboard and
                // decimal.TryParse expect.
                char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                // The number is parsed in the current culture. A value that does not parse yet, such
                // as a lone separator or minus sign, is left as typed.
                if (decimal.TryParse(edtOdo.Text, out decimal odometer) && odometer > 9999999)
                {
                    // Above the limit, a value with a separator has only extra decimals trimmed,
                    // so "9999999.5" stays as typed.
                    if (runningText.Contains(decimalSeparator))
                    {
                        if (edtOdo.Text.Split(decimalSeparator)[1].Length > 1)
                        {
                            // Remove the end character
                            runningText = runningText.Remove(runningText.Length - 1);

                            edtOdo.Text = runningText;
                            // Bring the cursor to the end of the line
                            edtOdo.SetSelection(edtOdo.Text.Length);
                        }
                    }
                    else
                    {
                        // Remove the end character
                        runningText = runningText.Remove(runningText.Length - 1);

                        edtOdo.Text = runningText;
                        // Bring the cursor to the end of the line
                        edtOdo.SetSelection(edtOdo.Text.Length);
                    }

                }
                else
                {
                    // Within the limit, only a second decimal digit is removed.
                    if (runningText.Contains(decimalSeparator))
                    {
                        if (edtOdo.Text.Split(decimalSeparator)[1].Length > 1)
                        {
                            // Remove the end character
                            runningText = runningText.Remove(runningText.Length - 1);

                            edtOdo.Text = runningText;
                            // Bring the cursor to the end of the line
                            edtOdo.SetSelection(edtOdo.Text.Length);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The odometer submit runs without being awaited, and the collapse timer restarts at once.
        /// </summary>
        private void fabDone_odo_Click(object sender, EventArgs e)
        {
            try
            {
                Submit_odo_Data();
                RestartTimer();
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Sends the typed reading, with commas turned into dots so the server gets '.' as the
        /// separator. On status "S", the reading is stored in gOdometer and gCurrentVehicle, the
        /// editor is hidden and the digit boxes are repainted the same way as in LoadVehicleInfo.
        /// Any other reply shows the invalid-odometer alert.
        /// </summary>
        private async void Submit_odo_Data()
        {
            try
            {

                // Blank input is rejected before any dialog or request.
                if (string.IsNullOrWhiteSpace(edtOdo.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.invalidodo), Resources.GetString(Resource.String.err_msg_null_odo), 
                        Resources.GetString(Resource.String.btn_ok), this);
                    return;
                }

                // The dialog cannot be cancelled, so the user waits for the server reply.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                string statuscode = await VehicleAPI.updateOdometer(edtOdo.Text.Trim().Replace(",", "."));

                mProgressDialog.Dismiss();

                if (!string.IsNullOrWhiteSpace(statuscode) && statuscode.Trim().Equals("S"))
                {                   
                    // Parsed back with the current culture from the untrimmed-separator text,
                    // which matches the separator edtOdo_TextChanged works with.
                    SharedUtilityFunctions.gOdometer = Convert.ToDouble(edtOdo.Text.Trim());
                    SharedUtilityFunctions.gCurrentVehicle.odometer_reading = SharedUtilityFunctions.gOdometer;
                    ll_ododetails.Visibility = ViewStates.Gone;



                    // Same split as in LoadVehicleInfo, but from the value just saved.
                    string[] splitreading = SharedUtilityFunctions.gCurrentVehicle.odometer_reading.ToString(CultureInfo.InvariantCulture).Split('.');
                    if (splitreading.Length == 2)
                    {
                        txt_ododec.Text = splitreading[1];
                    }

                    if (splitreading[0] != null)
                    {
                        int length = splitreading[0].Length;
                        char[] readingArray = splitreading[0].PadLeft(8, '0').ToCharArray();
                        Array.Reverse(readingArray);
                        if (readingArray != null)
                        {

                            txt_odo0.Text = readingArray[0].ToString(); ;
                            txt_odo1.Text = readingArray[1].ToString(); ;
                            txt_odo2.Text = readingArray[2].ToString(); ;
                            txt_odo3.Text = readingArray[3].ToString(); ;
                            txt_odo4.Text = readingArray[4].ToString();
                            ll_odo5.Visibility = ViewStates.Gone;
                            ll_odo6.Visibility = ViewStates.Gone;
                            ll_odo7.Visibility = ViewStates.Gone;
                        }


                        if (length >= 8)
                        {
                            txt_odo5.Text = readingArray[5].ToString();
                            txt_odo6.Text = readingArray[6].ToString();
                            txt_odo7.Text = readingArray[7].ToString();
                            ll_odo7.Visibility = ViewStates.Visible;
                            ll_odo6.Visibility = ViewStates.Visible;
                            ll_odo5.Visibility = ViewStates.Visible;
                        }

                        else if (length >= 7)
                        {
                            txt_odo5.Text = readingArray[5].ToString();
                            txt_odo6.Text = readingArray[6].ToString();
                            ll_odo7.Visibility = ViewStates.Gone;
                            ll_odo6.Visibility = ViewStates.Visible;
                            ll_odo5.Visibility = ViewStates.Visible;
                        }

                        else if (length >= 6)
                        {
                            txt_odo5.Text = readingArray[5].ToString();
                            ll_odo7.Visibility = ViewStates.Gone;
                            ll_odo6.Visibility = ViewStates.Gone;
                            ll_odo5.Visibility = ViewStates.Visible;
                        }
                    }

                    // The date shown is odoUpdated from the last details refresh; the next
                    // RefreshData brings the server's new value.
                    txt_odo_last_updtd.Text = " " + SharedUtilityFunctions.gVehicleDetails.odoUpdated ;
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.odo_invalid), Resources.GetString(Resource.String.err_msg_odo), 
                        Resources.GetString(Resource.String.btn_ok), this);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void Img_Close_Odo_Det_Click(object sender, EventArgs e)
        {
            ll_ododetails.Visibility = ViewStates.Gone;
            RestartTimer();
        }

        /// <summary>
        /// Offers two map types. The order of itemsmap sets the Which index that ChangeMapType
        /// receives.
        /// </summary>
        private void btn_map_info1_Click(object sender, EventArgs e)
        {
            try
            {
                string[] itemsmap = { Resources.GetString(Resource.String.street), Resources.GetString(Resource.String.hybrid) };
                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetCancelable(true);
                builder.SetTitle(Resources.GetString(Resource.String.Map_Type));
                builder.SetPositiveButton(Resources.GetString(Resource.String.cancel_small), delegate
                {

                });
                builder.SetItems(itemsmap, ChangeMapType);
                builder.Show();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }

        /// <summary>
        /// Which 0 is street (normal) and 1 is hybrid. Any other value, such as the cancel
        /// button's, changes nothing.
        /// </summary>
        private void ChangeMapType(object sender, DialogClickEventArgs e)
        {
            try
            {
                if (e.Which == 0)
                {
                    this.map.MapType = GoogleMap.MapTypeNormal;
                }
                else if (e.Which == 1)
                {
                    this.map.MapType = GoogleMap.MapTypeHybrid;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Flips the traffic layer and saves "Y" or "N" under trafficEnabled so OnMapReady restores
        /// it next time. The icon follows the new state.
        /// </summary>
        private void btn_map_traffic_Click(object sender, EventArgs e)
        {
            try
            {
                if (gMapBehaviour == "Live" && map != null)
                {
                    bool isTrafficEnabled = map.TrafficEnabled;
                    map.TrafficEnabled = !isTrafficEnabled;
                    var prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit();
                    if (map.TrafficEnabled)
                    {
                        prefs.PutString("trafficEnabled", "Y");
                        prefs.Apply();
                        btn_map_traffic.SetImageResource(Resource.Drawable.traffic_enabled);
                    }
                    else
                    {
                        prefs.PutString("trafficEnabled", "N");
                        prefs.Apply();
                        btn_map_traffic.SetImageResource(Resource.Drawable.traffic_disabled);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Starts directions to the marker's current position. Before the first fix the marker is
        /// null, the call throws, and the tap does nothing.
        /// </summary>
        private void btn_map_info2_Click(object sender, EventArgs e)
        {
            try
            {
                if (gMapBehaviour == "Live")
                {
                    GoogleDirection(myVehicle.Position.Latitude, myVehicle.Position.Longitude);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Hands a maps directions address, with the destination set to lat,lon, to any app that
        /// handles ActionView. If no app can handle it, StartActivity throws and the catch drops
        /// the tap.
        /// </summary>
        private void GoogleDirection(double lat, double lon)
        {
            try
            {
                Intent googleMap = new Intent(Intent.ActionView,
                    Android.Net.Uri.Parse("http://maps.google.com/maps?daddr=" + lat + "," + lon));
                StartActivity(googleMap);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Opens the alerts screen with request code 1, after storing the vehicle's id and name in
        /// the shared alert fields. With no details loaded it only warns when offline.
        /// </summary>
        private void Txt_Alert_ViewDet_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                if (SharedUtilityFunctions.gVehicleDetails == null)
                {
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    return;
                }
                // The shared alert fields tell the alerts screen which vehicle to show.
                SharedUtilityFunctions.alertCurrentVehicleId = SharedUtilityFunctions.gVehicleDetails.vehicle_id.ToString();
                SharedUtilityFunctions.alertCurrentVehicleName = SharedUtilityFunctions.gVehicleDetails.vehicleName.ToString();

                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, true))
                {
                    ispip = false;
                    Intent intent = new Intent(this, typeof(Alerts_new));
                    intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                    StartActivityForResult(intent, 1);
                }
            }
            catch (System.Exception z)
            {
                Console.WriteLine(z.Message);
            }
        }

        /// <summary>
        /// Opens the fence list with request code 2 when the geofence privilege holds.
        /// </summary>
        private void Txt_Geofence_ViewDet_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, this, true))
                {
                    ispip = false;
                    Intent intent = new Intent(this, typeof(FenceList));
                    intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                    intent.PutExtra("EXTRA_GP", "INFOVIEW");
                    StartActivityForResult(intent, 2);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Offline, shows the network alert. For a pending request ("I_P" or "M_P") it shows a wait
        /// message. For "I" or "M" it opens the confirmation screen with request code 3. If no
        /// action has been computed yet, the tap does nothing.
        /// </summary>
        private void Txt_Immobilise_Click(object sender, EventArgs e)
        {
            try
            {

                RestartTimer();
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    return;
                }

                if (!string.IsNullOrEmpty(action))
                {
                    if (action.Equals("I_P"))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.vehicleisbeeingimmobilized), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    else if (action.Equals("M_P"))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.vehicleisbeeingmobilized), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    else

                    {
                        ispip = false;
                        // Today's date in dd/MM/yyyy; SetImmobalization appends it to the
                        // pending-request time text.
                        SharedUtilityFunctions.immobilizer_time = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                        Intent intent = new Intent(this, typeof(ImmobilizeConfirmNew));
                        intent.PutExtra("EXTRA_IMM_ACTION", action);
                        intent.PutExtra("EXTRA_VEH_NAME", SharedUtilityFunctions.gCurrentVehicle.vehicleName);
                        StartActivityForResult(intent, 3);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same toggle as the long-press menu: sends the direction held in setParkFence, relabels
        /// the link, then flips the flag for the next tap.
        /// </summary>
        private void Txt_Parkfence_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                if (setParkFence)
                {
                    SetParkFence("Y");
                    txt_parkfence.Text = Resources.GetString(Resource.String.Deactivate);
                }
                else
                {
                    SetParkFence("N");
                    txt_parkfence.Text = Resources.GetString(Resource.String.enabled);                    
                }
                setParkFence = !setParkFence;
            }
            catch (System.Exception)
            {

            }
          
        }

        /// <summary>
        /// Prefills the editor with the last known reading and shows it when the odometer-update
        /// privilege holds. With no details loaded it only warns when offline.
        /// </summary>
        private void Txt_Odo_UpdateNow_Click(object sender, EventArgs e)
        {
            try {
                RestartTimer();
                if (SharedUtilityFunctions.gVehicleDetails == null)
                {
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    return;
                }
   
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoOdoUpdate, this, true))
                {
                    edtOdo.Text = SharedUtilityFunctions.gOdometer.ToString();
                    ll_ododetails.Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception f)
            {
                Console.WriteLine(f.Message);
            }
        }

        /// <summary>
        /// Request codes: 1 alerts, 2 fences, 3 immobiliser confirmation, 4 usages, 5 add place.
        /// Each one re-enables picture-in-picture. Only code 3 with Ok acts further. A null data
        /// intent throws and is caught.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                string selectedImmobalizeAction = "";
                if (requestCode == 1)
                {
                    ispip = true;
                }
                else if (requestCode == 2)
                {
                    ispip = true;
                }
                else if (requestCode == 3)
                {
                    ispip = true;
                    // EXTRA_ACTION "I" immobilises and "M" mobilises. Any other value does
                    // nothing.
                    if (resultCode == Result.Ok)
                    {
                        selectedImmobalizeAction = data.GetStringExtra("EXTRA_ACTION");
                        if (selectedImmobalizeAction.Equals("I"))
                        {
                            ImmobalizeVehicle();
                        }
                        else if (selectedImmobalizeAction.Equals("M"))
                        {
                            MobalizeVehicle();
                        }
                    }
                }
                else if (requestCode == 4)
                {
                    ispip = true;
                }
                else if (requestCode == 5)
                {
                    ispip = true;                    
                }
            }
            catch (System.Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// Sends the immobilise request behind a blocking dialog. A non-null reply switches the
        /// panel to its pending texts. The action field itself changes only when the next
        /// SetImmobalization reads the server status.
        /// </summary>
        private async void ImmobalizeVehicle()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.sendingRequest));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                Dictionary<string, object> response = await VehicleAPI.ImmobiliseVehicle();

                mProgressDialog.Dismiss();
                if (response != null)
                {
                    txt_immobilise.Text = "";
                    txt_imm_curstatus.Text = Resources.GetString(Resource.String.vehicleligmmobilizingrequest);
                    txt_time.Text = Resources.GetString(Resource.String.lastimmissued);

                }
            }
            catch (System.Exception e)
            {
                mProgressDialog.Dismiss();
                string s = e.Message;
            }

        }

        /// <summary>
        /// Mobilise counterpart of ImmobalizeVehicle, setting the matching pending texts on a
        /// non-null reply.
        /// </summary>
        private async void MobalizeVehicle()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.sendingRequest));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();


                Dictionary<string, object> response = await VehicleAPI.MobiliseVehicle();

                mProgressDialog.Dismiss();
                if (response != null)
                {
                    txt_immobilise.Text = "";
                    txt_imm_curstatus.Text = Resources.GetString(Resource.String.vehicleisbeingmobilized);
                    txt_time.Text = Resources.GetString(Resource.String.lastmobbissued);
                }
            }
            catch (System.Exception)
            {
                mProgressDialog.Dismiss();
            }

        }

        /// <summary>
        /// Opens the chart overlay for distance. getTrips fetches and draws in the background while
        /// the header is set right away.
        /// </summary>
        private void Txt_Trip_ViewDetails_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                ll_fueldetails.Visibility = ViewStates.Visible;
                getTrips("dist");
                txt_fuel_dist.Text = Resources.GetString(Resource.String.distance);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Column chart of objTrips[0]. Every column equal to the largest value is drawn in the
        /// warning colour; for values 3, 7, 7, maxValue ends at 7 and both 7 columns are red. Empty
        /// data returns the grey ring from CreateDefautChart. A null objTrips throws to getTrips,
        /// whose catch closes the dialog.
        /// </summary>
        private PlotModel CreateDistanceChart()
        {
            if (objTrips[0].Count == 0)
            {
                return CreateDefautChart();
            }
            var html_red = Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.warningColorCode));

            var chartModel = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            var cs = new OxyPlot.Axes.CategoryAxis { Position = OxyPlot.Axes.AxisPosition.Bottom };
            var vs = new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, MinimumPadding = 0 };

            chartModel.Axes.Add(cs);
            chartModel.Axes.Add(vs);

            var barSeries = new OxyPlot.Series.ColumnSeries();
            barSeries.FillColor = OxyColors.LightGray;
            
            double maxValue = -1;
            for (int i = 0; i < objTrips[0].Count; i++)
            {
                if (maxValue < objTrips[0][i].keyValue)
                {
                    maxValue = objTrips[0][i].keyValue;
                  
                }
            }
            // Second pass over the same list: columns and labels are added in list order, so
            // labels line up with their columns.
            for (int i = 0; i < objTrips[0].Count; i++)
            {
                if (maxValue == objTrips[0][i].keyValue)
                {
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = objTrips[0][i].keyValue, Color = OxyColor.Parse(Resources.GetString(Resource.String.warningColorCode)) });
                }
                else
                {
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = objTrips[0][i].keyValue });
                }

                // One category label per column, taken from the pair's name.
                cs.Labels.Add(objTrips[0][i].keyName);
            }
           
            chartModel.Series.Add(barSeries);

            return chartModel;
        }

        /// <summary>
        /// Hides the chart overlay and restarts the collapse timer.
        /// </summary>
        private void Img_Close_Fueldet_Click(object sender, EventArgs e)
        {
            RestartTimer();
            ll_fueldetails.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Same overlay and fetch as the distance view, but drawing the fuel series.
        /// </summary>
        private void txt_fuel_viewDet_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                ll_fueldetails.Visibility = ViewStates.Visible;
                getTrips("fuel");
                txt_fuel_dist.Text = Resources.GetString(Resource.String.fuel);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// One fetch returns both series. isfueldist "fuel" draws index 1 and any other value draws
        /// index 0. A null result closes the dialog and warns when offline; exceptions from the
        /// chart builders also close it.
        /// </summary>
        private async void getTrips(string isfueldist)
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.sendingRequest));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                objTrips = await VehicleAPI.getVehicleTrips();

                if (objTrips == null)
                {
                    mProgressDialog.Dismiss();
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    return;
                }

                // Only the literal "fuel" picks the fuel chart.
                if (isfueldist == "fuel")
                {
                    p_trip.Model = CreateFuelChart();
                }
                else
                {
                    p_trip.Model = CreateDistanceChart();
                }
               
                mProgressDialog.Dismiss();
            }
            catch (System.Exception e)
            {
                mProgressDialog.Dismiss();
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Fuel counterpart of CreateDistanceChart, reading objTrips[1]. Empty data gives the empty
        /// bar chart from CreateDefautChartTripDet.
        /// </summary>
        private PlotModel CreateFuelChart()
        {
            if (objTrips[1].Count == 0)
            {
                return CreateDefautChartTripDet();
            }
            var html_red = Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.warningColorCode));

            var tripsModel = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            var cs = new OxyPlot.Axes.CategoryAxis { Position = OxyPlot.Axes.AxisPosition.Bottom };
            var vs = new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, MinimumPadding = 0 };

            tripsModel.Axes.Add(cs);
            tripsModel.Axes.Add(vs);

            var barSeries = new OxyPlot.Series.ColumnSeries();
            barSeries.FillColor = OxyColors.LightGray;
            
            double maxValue = -1;
            for (int i = 0; i < objTrips[1].Count; i++)
            {
                if (maxValue < objTrips[1][i].keyValue)
                {
                    maxValue = objTrips[1][i].keyValue;
                    
                }
            
            }
            for (int i = 0; i < objTrips[1].Count; i++)
            {
                if (maxValue == objTrips[1][i].keyValue)
                {
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = objTrips[1][i].keyValue, Color = OxyColor.Parse(Resources.GetString(Resource.String.warningColorCode)) });
                   
                }
                else
                {
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = objTrips[1][i].keyValue });
                    
                }

                cs.Labels.Add(objTrips[1][i].keyName);

            }

            tripsModel.Series.Add(barSeries);

            return tripsModel;
        }

        /// <summary>
        /// Empty bar chart: seven zero-height columns under seven blank labels, so the axes show
        /// seven empty slots.
        /// </summary>
        private PlotModel CreateDefautChartTripDet()
        {
            var html_red = Android.Graphics.Color.ParseColor(Resources.GetString(Resource.String.warningColorCode));

            var tripsModel = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.LightGray,
                TitleColor = OxyColors.LightGray,
                TextColor = OxyColors.Gray
            };

            var cs = new OxyPlot.Axes.CategoryAxis { Position = OxyPlot.Axes.AxisPosition.Bottom };
            var vs = new OxyPlot.Axes.LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, MinimumPadding = 0 };

            
            tripsModel.Axes.Add(cs);
            tripsModel.Axes.Add(vs);

            var barSeries = new OxyPlot.Series.ColumnSeries();
            barSeries.FillColor = OxyColors.LightGray;

            double maxValue = -1;
            for (int i = 0; i < 7; i++)
            {
                if (maxValue < 0)
                {
                    maxValue = 0;
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });
                    barSeries.Items.Add(new OxyPlot.Series.ColumnItem() { Value = 0 });

                }
            }
           

            // Blank labels keep the category axis at seven slots without visible text.
            cs.Labels.Add(" ") ;
            cs.Labels.Add(" "); 
            cs.Labels.Add(" ");
            cs.Labels.Add(" ");
            cs.Labels.Add(" ");
            cs.Labels.Add(" ");
            cs.Labels.Add(" ");

            tripsModel.Series.Add(barSeries);

            return tripsModel;
        }

        /// <summary>
        /// Calls the driver using gVehicleDetails.mobile. Null details throw, and the tap does
        /// nothing.
        /// </summary>
        private void Ll_Phone_Click(object sender, EventArgs e)
        {
            try
            {
                ispip = false;
                RestartTimer();
                string driver_mobno = SharedUtilityFunctions.gVehicleDetails.mobile;
                CallDriverWithPermission(driver_mobno);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Details loop. Each pass fetches details. On success it fills the panel, location line
        /// and immobiliser, then runs again after 10 s; on a null reply it retries after 5 s.
        /// Either repeat happens only while loadCount still equals infoloadcount. The comparison
        /// runs after each fetch and before the delay, so a loop replaced during its delay makes
        /// one more fetch and then stops. Offline, it shows an alert and the loop ends.
        /// </summary>
        private async void RefreshData(int loadCount)
        {
            try
            {

                if (cts != null)
                {
                    cts.Cancel();
                }
                cts = new CancellationTokenSource();
                // With no network the loop ends here; it starts again only when a new RefreshData
                // is called, for example when the panel is opened.
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.error_refresh), Resources.GetString(Resource.String.btn_ok), this); ;
                    return;
                }

                VehicleLite response = new VehicleLite();
                // The spinner stays visible from here until a successful reply hides it.
                pbSpinner.Visibility = ViewStates.Visible;
                isinfoLoading = true;
                StartAnimation();
                response = await VehicleAPI.getVehicleInfoLiteNew();
                isinfoLoading = false;

                // Section visibility is re-applied by privilege on every pass, whatever the reply.
                check_Userprivileges();

                if (response != null)
                {
                    // Stored before LoadVehicleInfo, getMapLiveLoction and SetImmobalization,
                    // which all read gVehicleDetails.
                    SharedUtilityFunctions.gVehicleDetails = response;
                    LoadVehicleInfo();
                    getMapLiveLoction();
                    SetImmobalization();
                    pbSpinner.Visibility = ViewStates.Invisible;
                }
                else
                {
                    first_load = false;
                    // Example: loop 417 gets null and retries after 5 s only if infoloadcount is
                    // still 417.
                    if (loadCount == SharedUtilityFunctions.infoloadcount)
                    {
                        await Task.Delay(5000);
                        RefreshData(loadCount);
                        return;
                    }
                }

                // isinfoLoading was cleared right after the fetch, so the token comparison decides
                // the 10 s repeat.
                if (!isinfoLoading && loadCount == SharedUtilityFunctions.infoloadcount)
                {
                    await Task.Delay(10000);
                    RefreshData(loadCount);
                }    

                cts.Token.ThrowIfCancellationRequested();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Opens the add-place screen with the marker's coordinates and request code 5. Before the
        /// first fix, or without the geofence privilege, nothing happens.
        /// </summary>
        private void Txt_Save_As_Poi_ClickAsync(object sender, EventArgs e)
        {
            try
            {
                if (myVehicle != null ) 
                {
                    if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, null, false))
                    {
                        ispip = false;
                        Intent intent = new Intent(this, typeof(AddPlace));
                        intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                        intent.PutExtra("EXTRA_LAT", myVehicle.Position.Latitude.ToString());
                        intent.PutExtra("EXTRA_LON", myVehicle.Position.Longitude.ToString());
                        StartActivityForResult(intent, 5);
                        
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows or hides each panel section. Usage is shown by privilege and starts a fetch behind
        /// the grey ring. Temperature is shown when details report temp "Y" and pname is "Pro" or
        /// "Pro-B". Fuel is shown when the sensor is enabled. Immobiliser, alerts, fences and trips
        /// follow their privileges. It runs on each RefreshData pass, so a new usage fetch starts
        /// each time.
        /// </summary>
        public void check_Userprivileges()
        {
            try
            {
                // The grey ring is drawn first so the chart is not blank while getUsages waits.
                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoUsage, this, false))
                {
                    ll_usages.Visibility = ViewStates.Visible;
                    p_usages.Model = CreateDefautChart();
                    getUsages(1);
                }
                else
                {
                    ll_usages.Visibility = ViewStates.Gone;
                }

                if (SharedUtilityFunctions.gVehicleDetails.temp == "Y")
                {
                    if (SharedUtilityFunctions.pname == "Pro" || SharedUtilityFunctions.pname == "Pro-B")
                    {
                        ll_temperature.Visibility = ViewStates.Visible;
                        fillTemperatureList();
                    }
                    else
                    {
                        ll_temperature.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    ll_temperature.Visibility = ViewStates.Gone;
                }
                if (SharedUtilityFunctions.gVehicleDetails.fuelSensorEnabled == "Y")
                {
                    ll_fuel.Visibility = ViewStates.Visible;

                }
                else
                {
                    ll_fuel.Visibility = ViewStates.Gone;
                }

                SetImmobalization();

                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.mAlerts, this, false))
                {
                    ll_alerts.Visibility = ViewStates.Gone;
                }
                else
                {
                    ll_alerts.Visibility = ViewStates.Visible;
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, this, false))
                {
                    ll_geofence.Visibility = ViewStates.Gone;
                }
                else
                {
                    ll_geofence.Visibility = ViewStates.Visible;
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoImmobize, this, false))
                {
                    ll_immobilize.Visibility = ViewStates.Gone;
                }
                else
                {
                    ll_immobilize.Visibility = ViewStates.Visible;
                }
                if (!SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoTripeDetails, this, false))
                {
                    ll_trip.Visibility = ViewStates.Gone;
                }
                else
                {
                    ll_trip.Visibility = ViewStates.Visible;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Binds the temperature list and scrolls the details strip back to its start. A null list
        /// leaves the old adapter in place.
        /// </summary>
        private async void fillTemperatureList()
        {
            try
            {
                tempList = await VehicleAPI.getTemperatureList();
                if (tempList != null)
                {
                    temp_adapter = new TemperatureAdapter(this, tempList);
                    lvTemp.Adapter = temp_adapter;
                    hsv_vehdet.ScrollTo(0, 0);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Maps the server status to action. Empty, "I_F" or "M_S" give "I"; "I_S" or "M_F" give
        /// "M"; "I_P" and "M_P" are kept; an unknown code leaves action as it was. For "I" and "M"
        /// the button is shown with its label; pending states hide it and show the matching label.
        /// This applies only for pname "Pro" or "Pro-B" on a device with support; otherwise the row
        /// is hidden.
        /// </summary>
        private void SetImmobalization()
        {
            try
            {
                if (SharedUtilityFunctions.pname == "Pro" || SharedUtilityFunctions.pname== "Pro-B")
                {
                    // A null or "N" support flag hides the row before any status is read.
                    if (SharedUtilityFunctions.gVehicleDetails.device_immobilise_supported == null || SharedUtilityFunctions.gVehicleDetails.device_immobilise_supported == "N")
                    {
                        ll_immobilize.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.immobalizationStatus))
                        {
                            action = "I";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("I_P"))
                        {
                            action = "I_P";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("I_S"))
                        {
                            action = "M";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("I_F"))
                        {
                            action = "I";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("M_P"))
                        {
                            action = "M_P";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("M_S"))
                        {
                            action = "I";
                        }
                        else if (SharedUtilityFunctions.gVehicleDetails.immobalizationStatus.Equals("M_F"))
                        {
                            action = "M";
                        }

                        // Each action gets its status line, its button text and, when pending, a
                        // time caption.
                        string btntext = "";
                        string imm_cur_status = "";
                        string timetext = "";
                        if (action == "I")
                        {
                            imm_cur_status = Resources.GetString(Resource.String.vehicleismoving);
                            btntext = Resources.GetString(Resource.String.vehicleisbeingmobilized);
                            txt_immobilise.Visibility = ViewStates.Visible;
                        }
                        else if (action == "M")
                        {
                            imm_cur_status = Resources.GetString(Resource.String.vehicleismobilized);
                            btntext = Resources.GetString(Resource.String.vehicleligmmobilizingrequest);
                            txt_immobilise.Visibility = ViewStates.Visible;
                        }
                        else if (action == "M_P")
                        {
                            imm_cur_status = "";
                            btntext = Resources.GetString(Resource.String.vehicleisbeingmobilized);
                            txt_immobilise.Visibility = ViewStates.Invisible;
                            timetext = Resources.GetString(Resource.String.lastmobbissued);
                        }
                        else if (action == "I_P")
                        {
                            imm_cur_status = "";
                            btntext = Resources.GetString(Resource.String.vehicleligmmobilizingrequest);
                            txt_immobilise.Visibility = ViewStates.Invisible;
                            timetext = Resources.GetString(Resource.String.lastimmissued);
                        }

                        txt_imm_curstatus.Text = btntext;
                        txt_immobilise.Text = imm_cur_status;

                        // Non-pending actions show the server's last-immobilise time when present;
                        // an empty value leaves txt_time unchanged.
                        if (string.IsNullOrEmpty(timetext))
                        {
                            if (!string.IsNullOrEmpty(SharedUtilityFunctions.gVehicleDetails.lastRemoteImmobilizeTimeDisplay))
                            {
                                txt_time.Text = SharedUtilityFunctions.gVehicleDetails.lastRemoteImmobilizeTimeDisplay;
                            }
                        }
                        else
                        {
                            // Pending states show the caption followed by the date stamped in
                            // Txt_Immobilise_Click; if no request was made in this process, the
                            // date part is empty.
                            timetext += " " + SharedUtilityFunctions.immobilizer_time;
                            txt_time.Text = timetext;
                        }                                                                      
                    }
                }
                else
                {
                    ll_immobilize.Visibility = ViewStates.Gone;
                }


            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Opens the usage screen with request code 4 when allowed. With no details loaded it only
        /// warns when offline.
        /// </summary>
        private void Ll_Diagram_Click(object sender, EventArgs e)
        {
            try
            {
                RestartTimer();
                if (SharedUtilityFunctions.gVehicleDetails == null)
                {
                    if (!GeneralUtil.IsNetWorkConnected(this))
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error_network_unavailable), Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                    }
                    return;
                }

                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoUsage, this, true))
                {
                    ispip = false;
                    Intent intent = new Intent(this, typeof(Usages));
                    intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                    StartActivityForResult(intent, 4);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Recentres the camera so the marker sits above the opened panel. The marker's screen
        /// point is moved down by slideformpadding pixels, and the map centre is animated there
        /// over 1 s, which lifts the marker by that amount. Example: density 3, a 2000 px screen,
        /// an 800 px panel and a 120 px navigation bar give (2000-800-120)/2 = 540 px. Nothing
        /// happens until a marker exists.
        /// </summary>
        private void ChangeCameraBounds()
        {
            try
            {
                if (myVehicle != null)
                {
                    Projection projection = map.Projection;
                    LatLng myVehLatLng = myVehicle.Position;
                    // Screen position of the marker, in pixels from the map view's top-left
                    // corner.
                    Android.Graphics.Point myPoint = projection.ToScreenLocation(myVehLatLng);

                    int actionBarHeight = toolbar.Top;
                    float density = Resources.DisplayMetrics.Density;

                    Android.Graphics.Point newPointMap;

                    int statusBarHeight = 0;
                    int navigation_height = 0;
                    // Bar heights are read from the platform's own dimension resources, and stay 0
                    // when a resource is absent.
                    int resourceId = Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
                    if (resourceId > 0)
                    {
                        navigation_height = Resources.GetDimensionPixelSize(resourceId);
                    }
                    resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
                    if (resourceId > 0)
                    {
                        statusBarHeight = Resources.GetDimensionPixelSize(resourceId);
                    }

                    Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
                    int slideformpadding = 0;

                    // Above density 2, the offset is half the height beside the panel minus the
                    // navigation bar. Otherwise it is half that height plus the status bar; for
                    // example, with a 2000 px screen, an 800 px panel and a 50 px status bar it is
                    // 650 px.
                    if (metrics.Density > 2)
                    {
                        slideformpadding = (metrics.HeightPixels - ll_infolive.Height - navigation_height) / 2;
                    }
                    else
                    {
                        slideformpadding = metrics.HeightPixels - ll_infolive.Height;
                        slideformpadding = ((int)(slideformpadding / 2) + statusBarHeight);
                    }
                  
                    // Same x, lower y: centring the camera on this point moves the marker up on
                    // screen.
                    newPointMap = new Android.Graphics.Point(myPoint.X, (myPoint.Y + (slideformpadding)));
                    LatLng newCenterMap = projection.FromScreenLocation(newPointMap);
                    map.AnimateCamera(CameraUpdateFactory.NewLatLng(newCenterMap), 1000, null);
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// P1 is the state being left and P2 the state entered. Opening the panel (Dragging to
        /// Expanded or Anchored, or Collapsed to Expanded) starts a new details loop and collapse
        /// timer with fresh tokens, then re-pins the marker, which also lifts the camera. Dragging
        /// to Collapsed only cancels the token source.
        /// </summary>
        private void PanelStateChanged(object sender, SlidingUpPanelLayout.PanelStateChangedEventArgs e)
        {
            try
            {
                vP1 = e.P1;
                vP2 = e.P2;
                // The pair is stored first, so the SetPinLocation call below sees this transition
                // and runs ChangeCameraBounds.
                if (e.P1 == SlidingUpPanelLayout.PanelState.Dragging && e.P2 == SlidingUpPanelLayout.PanelState.Expanded)
                {
                    if (cts != null)
                    {
                        cts.Cancel();
                    }
                    cts = new CancellationTokenSource();
                    SharedUtilityFunctions.infoloadcount = random.Next(100, 1000);
                    RefreshData(SharedUtilityFunctions.infoloadcount);
                    timercount = random.Next(100, 1000);
                    StartTimer(timercount);
                    cts.Token.ThrowIfCancellationRequested();
                    SetPinLocation();
                }

                if (e.P1 == SlidingUpPanelLayout.PanelState.Dragging && e.P2 == SlidingUpPanelLayout.PanelState.Anchored)
                {
                    if (cts != null)
                    {
                        cts.Cancel();
                    }
                    cts = new CancellationTokenSource();
                    SharedUtilityFunctions.infoloadcount = random.Next(100, 1000);
                    RefreshData(SharedUtilityFunctions.infoloadcount);
                    timercount = random.Next(100, 1000);
                    StartTimer(timercount);
                    cts.Token.ThrowIfCancellationRequested();
                    SetPinLocation();
                }

                if (e.P1 == SlidingUpPanelLayout.PanelState.Collapsed && e.P2 == SlidingUpPanelLayout.PanelState.Expanded)
                {
                    if (cts != null)
                    {
                        cts.Cancel();
                    }
                    cts = new CancellationTokenSource();
                    SharedUtilityFunctions.infoloadcount = random.Next(100, 1000);
                    RefreshData(SharedUtilityFunctions.infoloadcount);
                    timercount = random.Next(100, 1000);
                    StartTimer(timercount);
                    cts.Token.ThrowIfCancellationRequested();
                    SetPinLocation();
                }
                // Collapsing starts no new loop or timer; the running details loop keeps its
                // token.
                if (e.P1 == SlidingUpPanelLayout.PanelState.Dragging && e.P2 == SlidingUpPanelLayout.PanelState.Collapsed)
                {
                    if (cts != null)
                    {
                        cts.Cancel();
                    }
                }

            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reuses the fragment tagged "map_track" if the manager already holds it, such as after
        /// recreation, so no second map is added. Otherwise it adds one with the zoom buttons and
        /// compass turned off. GetMapAsync then calls OnMapReady.
        /// </summary>
        private void InitMapFragment()
        {
            try
            {
                _mapFragment = this.FragmentManager.FindFragmentByTag("map_track") as MapFragment;

                if (_mapFragment == null)
                {
                    GoogleMapOptions mapOptions = new GoogleMapOptions()
                       .InvokeMapType(GoogleMap.MapTypeNormal)
                       .InvokeZoomControlsEnabled(false)
                       .InvokeCompassEnabled(false);

                    Android.App.FragmentTransaction fragTx = this.FragmentManager.BeginTransaction();
                    _mapFragment = MapFragment.NewInstance(mapOptions);
                    fragTx.Add(Resource.Id.map_track, _mapFragment, "map_track");
                    fragTx.Commit();
                }
                // Called on both paths, so the reused fragment also delivers its map to this
                // instance.
                _mapFragment.GetMapAsync(this);
            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// Handles a long press anywhere on the map, in live mode with a fix. At speed 5 or below,
        /// when a park-fence action applies (isParkEnabled not "X"), the menu offers the fence
        /// toggle, preceded by save-as-place when the geofence privilege holds. Otherwise it offers
        /// only save-as-place, and only with that privilege.
        /// </summary>
        private void vehicleLongClick(object sender, EventArgs e)
        {
            try
            {
                if (gMapBehaviour == "History")
                {
                    return;
                }
                string[] itemsPOISetPark = null;
                    // With no fix yet, the press does nothing.
                    if (SharedUtilityFunctions.gVehicleLocator != null)
                    {
                        if (SharedUtilityFunctions.gVehicleLocator.speed <= 5)
                        {
                            // The label and setParkFence follow isParkEnabled: "Y" makes the next
                            // request send "N", and anything else makes it send "Y".
                            if (isParkEnabled != "X")
                            {
                                string parkingtype = Resources.GetString(Resource.String.deactivate_park_fence);
                                setParkFence = true;
                                if (isParkEnabled == "Y")
                                {
                                    parkingtype = Resources.GetString(Resource.String.enable_park_fence);
                                    setParkFence = false;
                                }
                                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, this, false))
                                {
                                    // With both items, Which 0 is save-as-place and Which 1 is the
                                    // fence toggle, as ChooseMapPOIOptions expects.
                                    itemsPOISetPark = new string[] { Resources.GetString(Resource.String.save_as_new_poi), parkingtype };
                                }
                                else
                                {
                                    itemsPOISetPark = new string[] { parkingtype };
                                }
                                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                                builder.SetCancelable(true);
                                builder.SetTitle(Resources.GetString(Resource.String.Select_option));
                                builder.SetPositiveButton(Resources.GetString(Resource.String.cancel_small), delegate
                                {

                                });
                                builder.SetItems(itemsPOISetPark, ChooseMapPOIOptions);
                                builder.Show();
                            }
                            else
                            {

                                // For "X", only save-as-place is offered, handled by
                                // ChooseMapPOIOptions2.
                                if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, this, false))
                                {
                                    itemsPOISetPark = new string[] { Resources.GetString(Resource.String.save_as_new_poi) };
                                    var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                                    builder.SetCancelable(true);
                                    builder.SetTitle(Resources.GetString(Resource.String.Select_option));
                                    builder.SetPositiveButton(Resources.GetString(Resource.String.cancel_small), delegate
                                    {

                                    });
                                    builder.SetItems(itemsPOISetPark, ChooseMapPOIOptions2);
                                    builder.Show();

                                }                               
                            }
                        }
                        else
                        {
                            // While moving above 5, the fence cannot be toggled, so only
                            // save-as-place is offered.
                            if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, this, false))
                            {
                                itemsPOISetPark = new string[] { Resources.GetString(Resource.String.save_as_new_poi) };
                            
                                var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                                builder.SetCancelable(true);
                                builder.SetTitle(Resources.GetString(Resource.String.Select_option));
                                builder.SetPositiveButton(Resources.GetString(Resource.String.cancel_small), delegate
                                {

                                });
                                builder.SetItems(itemsPOISetPark, ChooseMapPOIOptions2);
                                builder.Show();
                            }
                            
                        }
                    }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Exception occurred:" + ex);
            }
        }

        /// <summary>
        /// Sends the park-fence flag behind a blocking dialog and ignores the reply content. The
        /// caller has already changed the label before the request finishes.
        /// </summary>
        private async void SetParkFence(string status)
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.sendingRequest));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                await VehicleAPI.SetParkFenceEnable(status);

                mProgressDialog.Dismiss();
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Which 1 toggles the park fence the same way Txt_Parkfence_Click does. Any other index
        /// opens add-place at the marker's position with request code 5.
        /// </summary>
        private async void ChooseMapPOIOptions(object sender, DialogClickEventArgs e)
        {
            try
            {
                if (e.Which == 1)
                {
                    if (setParkFence)
                    {
                        SetParkFence("Y");
                        txt_parkfence.Text = Resources.GetString(Resource.String.Deactivate);
                    }
                    else
                    {
                        SetParkFence("N");
                        txt_parkfence.Text = Resources.GetString(Resource.String.enabled);
                    }
                    setParkFence = !setParkFence;
                }
                else
                {
                    if (myVehicle != null) 
                    {
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, null, false))
                        {
                            ispip = false;
                            Intent intent = new Intent(this, typeof(AddPlace));
                            intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                            intent.PutExtra("EXTRA_LAT", myVehicle.Position.Latitude.ToString());
                            intent.PutExtra("EXTRA_LON", myVehicle.Position.Longitude.ToString());
                            StartActivityForResult(intent, 5);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Single-item menu: Which 0 opens add-place at the marker's position.
        /// </summary>
        private void ChooseMapPOIOptions2(object sender, DialogClickEventArgs e)
        {
            try
            {
                if (e.Which == 0)
                {
                    if (myVehicle != null)
                    {
                        if (SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sMapGeoFence, null, false))
                        {
                            ispip = false;
                            Intent intent = new Intent(this, typeof(AddPlace));
                            intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
                            intent.PutExtra("EXTRA_LAT", myVehicle.Position.Latitude.ToString());
                            intent.PutExtra("EXTRA_LON", myVehicle.Position.Longitude.ToString());
                            StartActivityForResult(intent, 5);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Receives the map. It clears it, hooks the long press, applies the saved traffic choice,
        /// inflates the marker layout and starts the location loop with isInit true.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            try
            {
                map = googleMap;
                if (map != null)
                {
                    ClearMap();

                    map.MapLongClick += vehicleLongClick;

                    // An empty preference, meaning never toggled, counts as off.
                    if (trafficPrefs == "Y")
                    {
                        map.TrafficEnabled = true;
                        btn_map_traffic.SetImageResource(Resource.Drawable.traffic_enabled);
                    }
                    else
                    {
                        map.TrafficEnabled = false;
                        btn_map_traffic.SetImageResource(Resource.Drawable.traffic_disabled);
                    }

                    needZoom = true;
                    // With attachToRoot true, Inflate returns map_track itself, so view is that
                    // container, and SetCustomMarker finds ll_markerview and img_marker inside it.
                    view = this.LayoutInflater.Inflate(Resource.Layout.map_marker, map_track, true);
                    // First call: a blocking dialog stays up until the first fix, after which the
                    // loop keeps refreshing.
                    GetMapLiveLocation(true, true);
                    
                }
            }
            catch (System.Exception e)
            {
                string s = e.Message;
            }
        }

        /// <summary>
        /// The loops call this before each repeat. OnCreate sets currentActivity to "Mapview" and
        /// OnDestroy clears it, which ends the location loop after the screen is gone.
        /// </summary>
        private bool isValid()
        {
            bool isvalid = false;
            try
            {
                if (SharedUtilityFunctions.currentActivity == "Mapview")
                {
                    isvalid = true;
                }
            }
            catch (System.Exception)
            {

            }
            return isvalid;
        }

        private void StartAnimation()
        {
            RotateAnimation _rotateAnimation = new RotateAnimation(0, 180, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            _rotateAnimation.Interpolator = new Android.Views.Animations.LinearInterpolator();
            _rotateAnimation.RepeatCount = Animation.Infinite;
            _rotateAnimation.Duration = 1000;
        }

        /// <summary>
        /// StartProgress and EndProgress frame only the first location fetch from OnMapReady.
        /// </summary>
        private void StartProgress()
        {
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.sendingRequest));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            mProgressDialog.Show();
        }

        /// <summary>
        /// Hides the spinner after 5 s; OnCreate uses it in picture-in-picture.
        /// </summary>
        private async void EndAnimation()
        {
            await Task.Delay(5000);
            pbSpinner.Visibility = ViewStates.Invisible;
        }

        private void EndProgress()
        {
            mProgressDialog.Dismiss();
        }

        /// <summary>
        /// Location loop. isInit is true only for the call from OnMapReady, which shows the
        /// blocking dialog and closes it after the first fix. Later calls check isValid first and,
        /// outside live mode, wait 5 s and check again without fetching. A null fix retries after 5
        /// s when isRefresh is set. A good fix is stored in gVehicleLocator and pinned, and the
        /// next pass runs after 2 s the first time and 5 s afterwards. Each wait is bracketed by
        /// isValid checks.
        /// </summary>
        private async void GetMapLiveLocation(bool isRefresh, bool isInit)
        {
            try
            {
                
                // Repeat passes stop here once the screen is no longer current.
                if (!isInit)
                {
                    if (!isValid())
                    {
                        return;
                    }
                    // Outside live mode the loop idles: every 5 s it re-checks without touching
                    // the server.
                    if (!gMapBehaviour.Equals("Live"))
                    {
                        await Task.Delay(5000);
                        if (!isValid())
                        {
                            return;
                        }
                        GetMapLiveLocation(isRefresh, false);
                        return;
                    }
                    StartAnimation();
                    isOnAutoRefresh = true;
                }
                else
                {
                    StartProgress();
                    StartAnimation();
                    isOnAutoRefresh = true;
                }
                // With no network, the screen is finished and replaced by ConnectionLostPage.
                // inPipMode is reset first, because that page is shown full-size.
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    if (mProgressDialog != null)
                    {
                        mProgressDialog.Dismiss();
                    }

                    SharedUtilityFunctions.inPipMode = false;
                    Intent noInternet = new Intent(this, typeof(ConnectionLostPage));
                    this.Finish();                    
                    StartActivity(noInternet);

                    return;
                }
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                // Each pass fetches a fresh fix, independent of the details loop.
                VehicleLocator vehicleLocator = await VehicleAPI.getVehicleLoc();
                isOnAutoRefresh = false;

                // Without isRefresh a failed fetch just ends the pass.
                if (vehicleLocator == null)
                {
                    if (isRefresh)
                    {
                        if (!isValid())
                        {
                            return;
                        }
                        await Task.Delay(5000);
                        if (!isValid())
                        {
                            return;
                        }
                        GetMapLiveLocation(isRefresh, false);
                    }
                    return;
                }
                
                
                // Stored before the mode check, so gVehicleLocator holds the newest fix even when
                // this pass does not pin it.
                SharedUtilityFunctions.gVehicleLocator = vehicleLocator;

                if (!isInit)
                {
                    if (!gMapBehaviour.Equals("Live"))
                    {
                        await Task.Delay(5000);
                        if (!isValid())
                        {
                            return;
                        }
                        GetMapLiveLocation(isRefresh, false);
                        return;
                    }
                }
                else
                {
                    // The first successful fix closes the dialog opened by StartProgress.
                    EndProgress();
                }

                // Places or moves the marker for the fix just stored.
                SetPinLocation();

                string text = Resources.GetString(Resource.String.moving);
                string status = "";
                if (SharedUtilityFunctions.gVehicleLocator.disConnected == "Y")
                {
                    text = Resources.GetString(Resource.String.disconnected);
                }
                else if (SharedUtilityFunctions.gVehicleLocator.speed > 5)
                {
                    text = Resources.GetString(Resource.String.moving);
                }
                else
                {
                    status = "S";
                    text = Resources.GetString(Resource.String.stopped);
                }

                if (SharedUtilityFunctions.gVehicleLocator.igOn != null)
                {
                    if (SharedUtilityFunctions.gVehicleLocator.igOn == "Y")
                    {
                        if (status == "S")
                            text = Resources.GetString(Resource.String.idle);
                    }
                }

                if (isRefresh)
                {
                    if (!isValid())
                    {
                        return;
                    }
                    // The first wait is 2 s so the marker, hidden on the first fix, appears soon;
                    // after that the wait is 5 s.
                    if (isfirst)
                    {
                        await Task.Delay(2000);
                        isfirst = false;
                    }
                    else
                    {
                        await Task.Delay(5000);
                    }
                    if (!isValid())
                    {
                        return;
                    }
                    // From the second pass on, the camera no longer snaps back; it only follows
                    // when the marker leaves the view.
                    needZoom = false;
                    GetMapLiveLocation(isRefresh, false);
                }
            }
            catch (Android.OS.OperationCanceledException e)
            {
                System.Console.WriteLine("Cancel GetList ex {0}", e.Message);
            }
            catch (Exception e1)
            {
                System.Console.WriteLine("ex {0}", e1.Message);
            }
        }

        /// <summary>
        /// Renders the marker. SetVehicleImage picks the icon and sets strColor, which tints the
        /// layout's round background (that background must be a GradientDrawable). The icon is
        /// rotated about its centre by angle degrees through an image matrix, and the whole layout
        /// is drawn to a bitmap. Any failure returns a null descriptor.
        /// </summary>
        BitmapDescriptor SetCustomMarker(double angle)
        {
            BitmapDescriptor map_marker = null;
            try
            {
                try
                {
                    ll_markerview = (LinearLayout)view.FindViewById(Resource.Id.ll_markerview);

                        img_marker = (ImageView)view.FindViewById(Resource.Id.img_marker);
                        // Icon choice and colour come from the current fix in gVehicleLocator.
                        int vehicleimageid = SetVehicleImage(angle, SharedUtilityFunctions.gVehicleLocator.disConnected, SharedUtilityFunctions.gVehicleLocator.speed, SharedUtilityFunctions.gVehicleLocator.parkfence, SharedUtilityFunctions.gVehicleLocator.igOn);
                        ((GradientDrawable)ll_markerview.Background).SetColor(Android.Graphics.Color.ParseColor(strColor));
                        img_marker.SetImageResource(vehicleimageid);

                    Matrix matrix = new Matrix();
                    // Matrix scaling lets the matrix below rotate the drawable inside the view.
                    img_marker.SetScaleType(ImageView.ScaleType.Matrix);
                    float anglef = (float)angle;
                    matrix.PostRotate(anglef, img_marker.Drawable.Bounds.Width() / 2, img_marker.Drawable.Bounds.Height() / 2);
                    img_marker.ImageMatrix = matrix;
                    // The bitmap is built from the laid-out view, so the marker looks like the
                    // inflated layout at its current size.
                    map_marker = BitmapDescriptorFactory.FromBitmap(getBitmapFromView(ll_markerview));
                }
                catch (System.Exception)
                {

                 
                }
            }
            catch (System.Exception)
            {

            }
            return map_marker;
        }

        /// <summary>
        /// Draws a laid-out view into a new bitmap of the same size. A zero-sized view makes
        /// CreateBitmap throw; the canvas then cannot be created, and null is returned.
        /// </summary>
        private Bitmap getBitmapFromView(View view)
        {
            Bitmap returnedBitmap = null;
            try
            {
                try
                {
                   returnedBitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
                
                }
                catch (System.Exception)
                {
                }
                Canvas canvas = new Canvas(returnedBitmap);
                // The background is painted first, then the view and its children on top.
                Drawable bgDrawable = view.Background;
                if (bgDrawable != null)
                    bgDrawable.Draw(canvas);
                view.Draw(canvas);
            }
            catch (System.Exception)
            {

            }
            return returnedBitmap;
        }

        /// <summary>
        /// Chooses the marker state from the fix. The local _status becomes grey when disconnected
        /// ("Y"), green above speed 5, and otherwise pink with the park fence on, blue with
        /// ignition on, or red. Side effects: strColor, the pointer icon beside the location line,
        /// isParkEnabled, setParkFence and the park-fence link. Returns the drawable id for the
        /// vehicle type in gVehicleDetails, or arrow_vehicle when none matches; any exception
        /// returns 0.
        /// </summary>
        public int SetVehicleImage(double Angle, string _status, double _speed, string _parkfence, string igOn)
        {
            int vehiclegetId = 0;
            try
            {
                // Starts as "X"; only the fence-on and ignition-off branches below change it.
                isParkEnabled = "X";
                string drawableImgPath = "";
                strColor = Resources.GetString(Resource.String.ignitionoffColorCode);
                if (_status == "Y")
                {
                    _status = "grey";
                    strColor = Resources.GetString(Resource.String.disconnectedColorCode);
                    img_mappointer_to.SetBackgroundResource(Resource.Drawable.disconnected_marker);

                }
                else if (_speed > 5)
                {
                    _status = "green";
                    strColor = Resources.GetString(Resource.String.movingColorCode);
                    img_mappointer_to.SetBackgroundResource(Resource.Drawable.moving_marker);
                    
                }
                else
                {
                    // With the fence on, the pointer still shows idle or stopped depending on
                    // ignition.
                    if (_parkfence == "Y")
                    {
                        isParkEnabled = "Y";
                        _status = "pink";
                        strColor = Resources.GetString(Resource.String.secondarywarningColorCode);
                        if (igOn == "Y")
                        {
                            img_mappointer_to.SetBackgroundResource(Resource.Drawable.idle_marker);
                        }
                        else
                        {
                            img_mappointer_to.SetBackgroundResource(Resource.Drawable.stopped_marker);
                        }
                    }
                    else if (igOn == "Y")
                    {
                        _status = "blue";
                        strColor = Resources.GetString(Resource.String.onlineColorCode);
                        img_mappointer_to.SetBackgroundResource(Resource.Drawable.idle_marker);

                    }
                    else
                    {
                        isParkEnabled = "N";
                        _status = "red";
                        strColor = Resources.GetString(Resource.String.ignitionoffColorCode);
                        img_mappointer_to.SetBackgroundResource(Resource.Drawable.stopped_marker);

                    }
                }

                // SetPinLocation stores the current fix's status in pre_status before the icon is
                // built, so this tests whether the fix in hand reports "M" while in the blue
                // state; if so, the moving colour is kept.
                if(pre_status == "M" && _status == "blue")
                {
                    strColor = Resources.GetString(Resource.String.movingColorCode);
                }

                 // A park-fence action applies when stopped (speed 5 or below) and isParkEnabled
                 // is not "X". The label then depends on whether the fence is on, and setParkFence
                 // holds the request that would switch it the other way.
                 if (SharedUtilityFunctions.gVehicleLocator.speed <= 5 && isParkEnabled != "X")
                {
                    string parkingtype = Resources.GetString(Resource.String.deactivate_park_fence);
                    setParkFence = true;
                    if (isParkEnabled == "Y")
                    {
                        parkingtype = Resources.GetString(Resource.String.enable_park_fence);
                        setParkFence = false;
                    }
                    txt_parkfence.Text = parkingtype;                   
                    txt_parkfence.Visibility = ViewStates.Visible;
                }
                 else
                {
                    // Hidden while no park-fence action applies, and shown again once one does.
                    txt_parkfence.Visibility = ViewStates.Gone;
                }
                // Example: vType "Tow Truck" becomes "tow_truck_vehicle"; dashes also become
                // underscores.
                drawableImgPath = SharedUtilityFunctions.gVehicleDetails.vType.Replace(" ", "_").ToLower() + "_vehicle";
                drawableImgPath = drawableImgPath.Replace("-", "_");
                vehiclegetId = this.Resources.GetIdentifier(drawableImgPath, "drawable", this.PackageName);

                // GetIdentifier returns 0 when no drawable has that name, so the arrow icon is
                // used instead.
                if (vehiclegetId == 0)
                {
                    vehiclegetId = this.Resources.GetIdentifier("arrow_vehicle", "drawable", this.PackageName);
                }

            }
            catch (System.Exception)
            {

            }
            return vehiclegetId;
        }

        /// <summary>
        /// Places or moves the marker for gVehicleLocator. The first fix adds a flat marker. Later
        /// fixes glide it over 2 s, pan the camera when it leaves the view, and, for status "M",
        /// take the heading from the marker toward the new point. The icon is rebuilt each time and
        /// hidden on the very first fix; the camera snaps in once while needZoom is set. Finally
        /// the last panel transition is replayed to lift the camera above an opened panel.
        /// </summary>
        private async void SetPinLocation()
        {
            try
            {
                if (SharedUtilityFunctions.gVehicleLocator != null)
                {                    
                  
                    double angle = SharedUtilityFunctions.gVehicleLocator.angle;
                    if (myVehicle == null)
                    {
                        // A flat marker lies on the map surface, so its rotated icon keeps
                        // pointing along the road when the map is rotated or tilted.
                        myVehicle  = map.AddMarker(new MarkerOptions().SetPosition(new LatLng(SharedUtilityFunctions.gVehicleLocator.latitude,
                        SharedUtilityFunctions.gVehicleLocator.longitude)).Flat(true));
                        myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                        myVehicle.Snippet = SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                    }
                    else
                    {
                        myVehicle.Title = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                        myVehicle.Snippet = SharedUtilityFunctions.gCurrentVehicle.plateNumber;
                        LatLng latLng = new LatLng(SharedUtilityFunctions.gVehicleLocator.latitude,
                               SharedUtilityFunctions.gVehicleLocator.longitude);

                        // If the new point is off screen, the camera starts panning there over 3 s
                        // at the current zoom while the marker glides.
                        if (!map.Projection.VisibleRegion.LatLngBounds.Contains(latLng))
                        {
                            CameraPosition cameraPositionSL = new CameraPosition.Builder().Target(latLng).Zoom(map.CameraPosition.Zoom).Build();
                            map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPositionSL), 3000, null);
                        }

                        // Not awaited: the glide runs on while the icon is rebuilt below.
                        animateMarkerToGB(myVehicle, latLng);
                        // Stored before SetCustomMarker, where SetVehicleImage reads it.
                        pre_status = SharedUtilityFunctions.gVehicleLocator.status;
                        if(SharedUtilityFunctions.gVehicleLocator.status == "M" && latLng != null)
                        {
                            System.Console.WriteLine(myVehicle.Position + "," + latLng);
                            System.Console.WriteLine(pre_angle);
                            if(myVehicle.Position != latLng)
                            {
                                // Example: moving east along the equator from (0, 0) to (0, 0.001)
                                // gives 90, so the icon points east.
                                angle = GetAngleFromLocation(myVehicle.Position, latLng);
                                pre_angle = angle;
                            }
                        }                        
                    }
                    if (!myVehicle.Visible)
                    {
                        myVehicle.Visible = true;
                    }

                    try
                    {
                        // An angle of 0 is treated as no heading: the last computed bearing is
                        // used if there is one, otherwise the server's angle.
                        if (angle == 0)
                        {
                            if(pre_angle != 0)
                            {
                                angle = pre_angle;
                            }
                            else
                            {
                                angle = SharedUtilityFunctions.gVehicleLocator.angle;
                            }
                                                              
                        }
                        // A null descriptor from a failed render is passed to SetIcon as it is;
                        // the inner catch keeps the rest of the placement going.
                        BitmapDescriptor map_marker = SetCustomMarker(angle);
                        myVehicle.SetIcon(map_marker);

                    }
                    catch (System.Exception)
                    {
                        
                    }
                    // A high z-index keeps the vehicle above other markers, and the centre anchor
                    // makes the rotated icon turn about the vehicle's position.
                    myVehicle.ZIndex = 1000;
                    myVehicle.SetAnchor(0.5f, 0.5f);
                    // Hidden on the first fix so the marker does not appear before the icon and
                    // camera settle; the next fix shows it.
                    if (isfirst)
                    {
                        myVehicle.Visible = false;
                    }
                    else
                    {
                        myVehicle.Visible = true;
                    }
                    // One-time snap at city zoom without animation.
                    if (needZoom)
                    {
                        CameraUpdate location = CameraUpdateFactory.NewLatLngZoom(myVehicle.Position, CITY_LEVEL_ZOOM);
                        map.MoveCamera(location);
                        needZoom = false;
                    }
                    // A 3 s animated pan at the current zoom whenever the marker is outside the
                    // visible region.
                    if (!map.Projection.VisibleRegion.LatLngBounds.Contains(myVehicle.Position))
                    {
                        CameraPosition cameraPosition = new CameraPosition.Builder().Target(myVehicle.Position).Zoom(map.CameraPosition.Zoom).Build();
                        map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition), 3000, null);
                    }

                    // The three opening transitions match those that restart the loops in
                    // PanelStateChanged.
                    if(vP1 == SlidingUpPanelLayout.PanelState.Dragging && vP2 == SlidingUpPanelLayout.PanelState.Expanded)
                    {
                        ChangeCameraBounds();
                    }
                    if (vP1 == SlidingUpPanelLayout.PanelState.Dragging && vP2 == SlidingUpPanelLayout.PanelState.Anchored)
                    {
                        ChangeCameraBounds();
                    }
                    if (vP1 == SlidingUpPanelLayout.PanelState.Collapsed && vP2 == SlidingUpPanelLayout.PanelState.Expanded)
                    {
                        ChangeCameraBounds();
                    }


                }


            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Clearing currentActivity makes isValid fail, which ends the location loop at its next
        /// check.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            resumeCount = 0;
            SharedUtilityFunctions.currentActivity = "";
            // No RefreshData loop is current once the screen is gone.
            SharedUtilityFunctions.infoloadcount = 0;
        }

        /// <summary>
        /// Removes every marker and overlay from the map and empties the local lists. Before the
        /// map exists it does nothing.
        /// </summary>
        private void ClearMap()
        {
            if (map != null)
            {
                
                map.Clear();
                if (navPos != null)
                {
                    navPos.Clear();
                }
                if (lstVehicleLocators != null)
                {
                    lstVehicleLocators.Clear();
                }
            }
        }

        /// <summary>
        /// Back goes to the vehicle list with the shared position cleared, the same as the toolbar
        /// arrow.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            SharedUtilityFunctions.gVehicleLocator = null;
            Intent intent = new Intent(this, typeof(VehicleList_new));
            intent.PutExtra("EXTRA_ORIGIN", "INFOVIEW");
            this.Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Glides the marker over about 2 s, updating it every 16 ms (roughly 60 frames a second)
        /// with ease-in, ease-out timing. Positions come from interpolate along the great circle.
        /// Each step reads the real elapsed time, so a slow frame jumps ahead instead of stretching
        /// the animation.
        /// </summary>
        public async void animateMarkerToGB(Marker marker, LatLng finalPosition)
        {
            LatLng startPosition = marker.Position;

            Handler handler = new Handler();
            // Uptime keeps counting through clock changes, so the elapsed time cannot jump when
            // the wall clock is set.
            long start = SystemClock.UptimeMillis();
            AccelerateDecelerateInterpolator interpolator =
                    new AccelerateDecelerateInterpolator();
            float durationInMs = 2000;  // duration of one transition, in milliseconds
            float t = 0;
            while (t < 1)
            {
                long elapsed = SystemClock.UptimeMillis() - start;
                // Example: 1000 ms into the glide t is 0.5, and the accelerate-decelerate curve
                // also gives 0.5 at that midpoint.
                t = elapsed / durationInMs;
                float v = interpolator.GetInterpolation(t);
                marker.Position = interpolate(v, startPosition, finalPosition);

                // Yields the main thread between steps, so the map keeps drawing while the marker
                // moves.
                await Task.Delay(16);
            }
        }

        /// <summary>
        /// Degrees to radians; for example, 180 gives π.
        /// </summary>
        public double degreesToRadians(double degreesToRadians)
        {
            return degreesToRadians * System.Math.PI / 180.0;
        }

        /// <summary>
        /// Radians to degrees; for example, π/2 gives 90.
        /// </summary>
        public double radiansToDegrees(double radiansToDegrees)
        {
            return radiansToDegrees * 180.0 / System.Math.PI;
        }

        /// <summary>
        /// Spherical linear interpolation between two coordinates: fraction 0 gives from, and 1
        /// gives to. Both points become unit vectors, weighted by sin((1-f)θ)/sinθ and
        /// sin(fθ)/sinθ, where θ is the central angle, and the sum is converted back. Example:
        /// halfway from (0, 0) to (0, 10) gives (0, 5).
        /// </summary>
        public LatLng interpolate(float fraction, LatLng from, LatLng to)
        {
            double fromLat = degreesToRadians(from.Latitude);
            double fromLng = degreesToRadians(from.Longitude);
            double toLat = degreesToRadians(to.Latitude);
            double toLng = degreesToRadians(to.Longitude);

            double cosFromLat = System.Math.Cos(fromLat);
            double cosToLat = System.Math.Cos(toLat);

            // Computes Spherical interpolation coefficients.
            double angle = computeAngleBetween(fromLat, fromLng, toLat, toLng);

            double sinAngle = System.Math.Sin(angle);
            // Points closer than about 1e-6 radians return from unchanged, avoiding a division by
            // a near-zero sine for a marker that did not move.
            if (sinAngle < 1E-6)
            {
                return from;
            }

            // At fraction 0, a is 1 and b is 0; at fraction 1 they swap, so the ends are exact.
            double a = System.Math.Sin((1 - fraction) * angle) / sinAngle;
            double b = System.Math.Sin(fraction * angle) / sinAngle;

            // Converts from polar to vector and interpolate.
            double x = a * cosFromLat * System.Math.Cos(fromLng) + b * cosToLat * System.Math.Cos(toLng);
            double y = a * cosFromLat * System.Math.Sin(fromLng) + b * cosToLat * System.Math.Sin(toLng);
            double z = a * System.Math.Sin(fromLat) + b * System.Math.Sin(toLat);

            // Converts interpolated vector back to polar.
            double lat = System.Math.Atan2(z, System.Math.Sqrt(x * x + y * y));
            // Atan2 keeps longitude in -180..180, handling the wrap across the antimeridian.
            double lng = System.Math.Atan2(y, x);
            return new LatLng(radiansToDegrees(lat), radiansToDegrees(lng));
        }

        /// <summary>
        /// Haversine central angle, in radians, between two points given in radians; multiplied by
        /// the Earth's radius it gives a distance. Example: two equator points 10 degrees apart
        /// give about 0.1745.
        /// </summary>
        private double computeAngleBetween(double fromLat, double fromLng, double toLat, double toLng)
        {

            // http://pt.wikipedia.org/wiki/Great-circle_distance
            double dLat = fromLat - toLat;
            double dLon = fromLng - toLng;

            return 2 * System.Math.Asin(
                    System.Math.Sqrt(
                            System.Math.Pow(System.Math.Sin(dLat / 2), 2) + System.Math.Cos(fromLat) * System.Math.Cos(toLat) * System.Math.Pow(System.Math.Sin(dLon / 2), 2)
                    )
            );

        }

        /// <summary>
        /// Initial great-circle bearing from fromLoc to toLoc, in degrees clockwise from north.
        /// Example: (1, 0) to (0, 0) gives atan2(0, -sin 1°) = 180, due south. Equal points give
        /// atan2(0, 0) = 0.
        /// </summary>
        private float GetAngleFromLocation(LatLng fromLoc, LatLng toLoc)
        {
            float brng = 0;
            try
            {
               
                // Inputs are cut to float before the trig, so very short moves lose some precision
                // in the bearing.
                float lat1 = (float)degreesToRadians(fromLoc.Latitude);
                float long1 = (float)degreesToRadians(fromLoc.Longitude);
                float lat2 = (float)degreesToRadians(toLoc.Latitude);
                float long2 = (float)degreesToRadians(toLoc.Longitude);

                double bearing = radiansToDegrees(System.Math.Atan2(System.Math.Sin(long2 - long1) * System.Math.Cos(lat2), System.Math.Cos(lat1) * System.Math.Sin(lat2) - System.Math.Sin(lat1) * System.Math.Cos(lat2) * System.Math.Cos(long2 - long1)));
                // Atan2 returns -180..180; adding 360 to negative values maps them into 0..360, so
                // a westward step of -90 becomes 270.
                if (bearing >= 0)
                {
                    brng = (float)bearing;
                }
                else
                {
                    brng = (float)(360 + bearing);
                }
            }
            catch (System.Exception)
            {
                
            }
            return brng;
        }
    }
}
