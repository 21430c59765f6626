/*
 * Lets the user pick a map location, radius and category for a named place and saves it as a point
 * of interest. OnCreate checks the fine-location permission. It then builds a Google API client,
 * reads the caller's extras and starts a map fragment, with OnRequestPermissionsResult resuming
 * the same sequence after a first-time grant. The location comes from the fused provider
 * (OnConnected, or OnLocationChanged for a single update), from the caller's extras, or from the
 * POIAddMap result. Each of these routes stores lat and lon and redraws the pin, radius circle and
 * label through MarkOnMap. SubmitData validates the fields, opening POItypes when no category is
 * set, and posts the place with its radius.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Graphics;
using Android.Support.V7.Widget;
using Newtonsoft.Json.Linq;

namespace App4.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Label = "")]
    public class AddPlace : Android.Support.V7.App.AppCompatActivity, IOnMapReadyCallback, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, global::Android.Gms.Location.ILocationListener
    {
        EditText edt_poiname;
        EditText edt_poiname_addr;
        EditText edt_poiCategory;
        Button btn_updateLoc;
        FloatingActionButton fabDone;
        /// <summary>
        /// Copy of the address field's text, taken just before POIAddMap is opened.
        /// </summary>
        public string poiLocationName = "";
        LinearLayout ll_map_locator;
        ImageView img_maplocator;
        ProgressDialog mProgressDialog;
        /// <summary>
        /// origin is the caller's "EXTRA_ORIGIN" extra; "INFOVIEW" means the caller expects a
        /// result, and any other value sends the user to FenceList. gparent is passed through to
        /// FenceList as "EXTRA_GP".
        /// </summary>
        string origin;string gparent;
        /// <summary>
        /// lat and lon stay 0 until a location arrives; SubmitData treats 0 in either one as no
        /// location chosen.
        /// </summary>
        double lat;
        double lon;
        string latstr;
        string lonstr;
        string place;
        string poitype_id;
        string poitype_name;
        GoogleMap map;
        Android.Locations.Location mCurrentLocation;
        GoogleApiClient googleApiClient;
        LatLng myLocation;
        bool allPermissionsGranted;
        readonly string[] PermissionSet = new[] { global::Android.Manifest.Permission.AccessFineLocation };
        LocationRequest mLocationRequest;
        /// <summary>
        /// Radius in metres. It is drawn as the circle, shown on the label marker and sent with the
        /// save; POIAddMap can replace it through "EXTRA_RAD".
        /// </summary>
        double radius = 30;
        const long INTERVAL = 10000; /* 10 Seg */
        const long FASTEST_INTERVAL = 5000; /* 5 Seg */
        /// <summary>
        /// view is the inflated cust_markerview layout, rendered into the radius label bitmap;
        /// map_track is the container that holds the map fragment.
        /// </summary>
        View view; ViewGroup map_track;
        global::Android.Gms.Maps.MapFragment mapFrag;
        /// <summary>
        /// Map objects from the last MarkOnMap call, kept so the next call can remove them before
        /// drawing new ones.
        /// </summary>
        Marker rad_icon;
        Marker txt_icon;
        Marker pin_icon;
        Circle rad_circle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.add_place);
                global::Android.Support.V7.Widget.Toolbar toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                toolbar.SetTitleTextColor(Color.Black);
                toolbar.SetNavigationIcon(Resource.Drawable.nav_icon);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.NavigationClick += Toolbar_NavigationClick;
               

                map_track = (LinearLayout)FindViewById(Resource.Id.map_track);

                // The request has to exist before any connection, because OnConnected may pass it
                // to RequestLocationUpdates.
                CreateLocationRequest();
                if (ContextCompat.CheckSelfPermission(this, PermissionSet[0]) == Permission.Granted)
                {
                    allPermissionsGranted = true;
                }

                if (!allPermissionsGranted)
                {
                    // Setup stops here when permission is missing; OnRequestPermissionsResult
                    // builds the client and runs the rest of the setup once the user answers.
                    ActivityCompat.RequestPermissions(this, PermissionSet, 0);
                    return;
                }
                // The client is built before GetLocation because the non-INFOVIEW path of
                // OnMapReady calls Connect on it.
                GetCurrentLocation(); 
                GetLocation();


                // The views are bound after the map fragment is requested; OnMapReady arrives
                // later as a callback and writes to edt_poiname_addr.
                InitControls();
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        /// <summary>
        /// Builds the location client only when the permission flag is set; connecting happens
        /// later, from OnMapReady or the locator tap.
        /// </summary>
        void GetCurrentLocation()
        {
            if (allPermissionsGranted)
            {
                googleApiClient = new GoogleApiClient.Builder(this).AddApi(Android.Gms.Location.LocationServices.API)
                   .AddConnectionCallbacks(this)
                   .AddOnConnectionFailedListener(this)
                   .Build();
            }
        }
        /// <summary>
        /// Asks for high-accuracy updates every 10 s, but no faster than every 5 s. The request is
        /// used only when no last known location exists.
        /// </summary>
        void CreateLocationRequest()
        {
            mLocationRequest = new LocationRequest();
            mLocationRequest.SetInterval(INTERVAL);
            mLocationRequest.SetFastestInterval(FASTEST_INTERVAL);
            mLocationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
        }

        void SetUpMapWithPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, PermissionSet[0]) == Permission.Granted)
            {
                allPermissionsGranted = true;
            }

            if (!allPermissionsGranted)
            {
                ActivityCompat.RequestPermissions(this, PermissionSet, 0);
                return;
            }
        }
        public async void OnConnected(Bundle connectionHint)
        {
            try
            {
                // GetLastLocation returns null when the provider has no cached fix. Location
                // updates are then requested and OnLocationChanged draws the marker.
                mCurrentLocation = global::Android.Gms.Location.LocationServices.FusedLocationApi.GetLastLocation(googleApiClient);
                if (mCurrentLocation == null)
                {
                    LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, mLocationRequest, this);
                    return;
                }
                // The fix is kept both as a LatLng for drawing and as lat and lon for the save and
                // the reverse-geocoding call.
                myLocation = new LatLng(mCurrentLocation.Latitude, mCurrentLocation.Longitude);
                lat = mCurrentLocation.Latitude;
                lon = mCurrentLocation.Longitude;
                MarkOnMap("My location", myLocation);
                // Reverse-geocodes the fix and puts the place name in the address field; the
                // coordinates are formatted with the current culture.
                edt_poiname_addr.Text = await AVLViewShared.Service.VehicleAPI.getGoogleLocationNameOld(lat.ToString(), lon.ToString());
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
        /// <summary>
        /// Toolbar up arrow. It does the same as the back button, but reads origin from the intent
        /// again first.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, global::Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent intent = this.Intent;
            origin = intent.GetStringExtra("EXTRA_ORIGIN");
            if (origin == "INFOVIEW")
            {
                // Returns the launching intent unchanged with Result.Ok, so the caller's
                // OnActivityResult runs.
                SetResult(Result.Ok, intent);
                this.Finish();
            }
            else
            {
                Intent intent1 = new Intent(this, typeof(FenceList));
                intent1.PutExtra("EXTRA_GP", gparent);
                Finish();
                StartActivity(intent1);
            }
        }       

        public override void OnBackPressed()
        {
            // The result is set before base.OnBackPressed finishes the activity. origin is only set once GetLocation
            // or the toolbar handler has run, so before that it is null and the FenceList branch
            // runs.
            if (origin == "INFOVIEW")
            {
                Intent intent = this.Intent;
                SetResult(Result.Ok, intent);
                this.Finish();
            }
            else
            {
                Intent intent1 = new Intent(this, typeof(FenceList));
                intent1.PutExtra("EXTRA_GP", gparent);
                Finish();
                StartActivity(intent1);
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Binds the form views. The address field and the update button share one handler, and so
        /// do the locator layout and its image; both pairs go through the paths described at those
        /// handlers.
        /// </summary>
        private void InitControls()
        {
            try
            {
                edt_poiname = (EditText)FindViewById(Resource.Id.edt_poiname);
                edt_poiname_addr = (EditText)FindViewById(Resource.Id.edt_poiname_addr);
                edt_poiCategory = (EditText)FindViewById(Resource.Id.edt_poiCategory);
                fabDone = (FloatingActionButton)FindViewById(Resource.Id.fabDone);
                btn_updateLoc = (Button)FindViewById(Resource.Id.btn_updateLoc);
                ll_map_locator = (LinearLayout)FindViewById(Resource.Id.ll_map_locator);
                img_maplocator = (ImageView)FindViewById(Resource.Id.img_maplocator);
                edt_poiCategory.Click += Edt_PoiCategory_Click;
                edt_poiname_addr.Click += Edt_Poiname_Addr_Click;
                fabDone.Click += FabDone_Click;
                btn_updateLoc.Click += Edt_Poiname_Addr_Click;
                ll_map_locator.Click += Ll_Map_Locator_Click;
                img_maplocator.Click += Ll_Map_Locator_Click;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reconnects the location client, which leads to OnConnected re-reading the last fix and
        /// redrawing the pin. Pausing or stopping the activity disconnects the client, so the user
        /// needs this tap to fetch a new position.
        /// </summary>
        async void Ll_Map_Locator_Click(object sender, System.EventArgs e)
        {
            if ((int)Build.VERSION.SdkInt < 23)
            {
                if (!googleApiClient.IsConnected || !googleApiClient.IsConnecting)
                {
                    googleApiClient.Connect();
                }
            }
            else
            {
                googleApiClient.Connect();             
            }
        }

        async void GetLocation()
        {
            Intent intent = this.Intent;
            origin = intent.GetStringExtra("EXTRA_ORIGIN");
            gparent = intent.GetStringExtra("EXTRA_GP");
            if (origin == "INFOVIEW")
            {
                latstr = intent.GetStringExtra("EXTRA_LAT");
                lat = Convert.ToDouble(latstr);
                lonstr = intent.GetStringExtra("EXTRA_LON");
                lon = Convert.ToDouble(lonstr);
                place = await AVLViewShared.Service.VehicleAPI.getGoogleLocationNameOld(latstr, lonstr);              
            }          
            InitMapFragment(); 
        }
        /// <summary>
        /// Reuses a fragment already tagged "map_track", for example after the activity is
        /// recreated, so that a second map is not added. Otherwise it adds a normal-type map
        /// without zoom controls or compass. GetMapAsync then calls OnMapReady.
        /// </summary>
        void InitMapFragment()
        {
            mapFrag = FragmentManager.FindFragmentByTag("map_track") as global::Android.Gms.Maps.MapFragment;
            if (mapFrag == null)
            {
                GoogleMapOptions mapOptions = new GoogleMapOptions()
                                                .InvokeMapType(GoogleMap.MapTypeNormal)
                                                .InvokeZoomControlsEnabled(false)
                                                .InvokeCompassEnabled(false);
                Android.App.FragmentTransaction fragTx = FragmentManager.BeginTransaction();
                mapFrag = global::Android.Gms.Maps.MapFragment.NewInstance(mapOptions);
                fragTx.Add(Resource.Id.map_track, mapFrag, "map_track");
                fragTx.Commit();
            }
            mapFrag.GetMapAsync(this);
        }

        /// <summary>
        /// Takes only the first map it receives. Scroll and zoom gestures are turned off, so the
        /// map is a fixed preview and the location is changed through POIAddMap. The marker layout
        /// is inflated and attached to map_track here, because SetCustomMarker draws from it.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            if (map == null)
            {
                map = googleMap;
                map.MapType = GoogleMap.MapTypeNormal;
                map.UiSettings.ScrollGesturesEnabled = false;
                map.UiSettings.ZoomGesturesEnabled = false;
                view = LayoutInflater.Inflate(Resource.Layout.cust_markerview, map_track, true);
                if(origin == "INFOVIEW")
                {
                    // An "INFOVIEW" caller's point is drawn only when its place-name lookup
                    // returned text; with no name, the map stays empty.
                    if (!String.IsNullOrEmpty(place))
                    {
                        edt_poiname_addr.Text = place;
                        if (map != null)
                        {
                            MarkOnMap("My location", new LatLng(lat, lon));

                        }
                    }

                }
                else
                {
                    // For other callers, connecting the client leads to OnConnected, which
                    // supplies the current device location.
                    if (!googleApiClient.IsConnected || !googleApiClient.IsConnecting)
                    {
                        googleApiClient.Connect();                                           
                    }
                }
                                          
            }

        }
        /// <summary>
        /// Draws the place. The draggable pin and circle are centred on pos, and a marker with the
        /// radius label sits at a point about radius metres away from the centre. The camera is
        /// animated to pos as well.
        /// </summary>
        private async void MarkOnMap(String title, LatLng pos)
        {
            var markerOpt = new MarkerOptions();
            markerOpt.SetTitle(title);
            markerOpt.SetPosition(pos);
            markerOpt.SetIcon(global::Android.Gms.Maps.Model.BitmapDescriptorFactory.FromResource(Resource.Drawable.vehicle_pinhead_privpoi));
            markerOpt.Draggable(true);
            // Each call replaces the earlier pin and circle, as well as the radius and label
            // markers.
            pin_icon?.Remove();
            pin_icon = map.AddMarker(markerOpt);

            UpdateCameraPosition(pos);
            var circleOpt = new CircleOptions();
            circleOpt.InvokeCenter(pos);
            circleOpt.InvokeRadius(radius);
            circleOpt.InvokeStrokeWidth(1);
            circleOpt.InvokeStrokeColor((int)Color.ParseColor("#8C5882FA"));
            circleOpt.InvokeFillColor((int)Color.ParseColor("#8C5882FA"));
            rad_circle?.Remove();
            rad_circle = map.AddCircle(circleOpt);
            if (rad_icon != null)
            {
                rad_icon.Remove();
            }
            if (txt_icon != null)
            {
                txt_icon.Remove();
            }
            var markerOpt2 = new MarkerOptions();
            markerOpt2.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.fulldropstand));
            markerOpt2.Draggable(false);
            // Puts the radius marker and the text label at the same point, computed from the
            // centre and the radius.
            LatLng latlongval2 = LocationByRadius(pos, radius);
            markerOpt2.SetPosition(latlongval2);
            rad_icon = map.AddMarker(markerOpt2);
            // Waits half a second before rendering the label bitmap from the inflated layout; the
            // pin and circle are already on the map at that point.
            await Task.Delay(500);
            var txtMarkerOpt = new MarkerOptions();
            BitmapDescriptor bitmap = this.SetCustomMarker(radius);
            txtMarkerOpt.SetIcon(bitmap);
            txtMarkerOpt.SetPosition(latlongval2);
            txt_icon = map.AddMarker(txtMarkerOpt);

        }
        /// <summary>
        /// Writes the radius, rounded to two decimals, into the label TextView and turns the
        /// marker_view layout into a map icon. For example, 30 shows as "30 mtr" and 12.3456 as
        /// "12.35 mtr". It returns null if finding or rendering the view throws.
        /// </summary>
        private BitmapDescriptor SetCustomMarker(double radius)
        {
            BitmapDescriptor bitmap = null;
            try
            {
                LinearLayout customMarkerView = (LinearLayout)view.FindViewById(Resource.Id.marker_view);
                TextView tvLeftContent = (TextView)view.FindViewById(Resource.Id.lbl_Textview);
                tvLeftContent.Text = Math.Round(radius, 2) + " mtr";
                bitmap = BitmapDescriptorFactory.FromBitmap(getBitmapFromView(customMarkerView));
            }
            catch (Exception e)
            {

            }
            return bitmap;
        }
        /// <summary>
        /// Makes an ARGB_8888 bitmap the size of the view's current laid-out width and height,
        /// clears it to transparent, and draws the view into it.
        /// </summary>
        private Bitmap getBitmapFromView(View view)
        {
            Bitmap returnedBitmap = null;
            try
            {
                returnedBitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            }
            catch (Exception e)
            {
            }
            Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(returnedBitmap);
            canvas.DrawColor(Android.Graphics.Color.Transparent);
            view.Draw(canvas);
            return returnedBitmap;
        }
        /// <summary>
        /// Computes a destination point on a sphere: radius in metres divided by the earth radius
        /// in metres gives the angular distance. For 30 m that is 30 / 6372797.6 ≈ 4.71e-6 radians.
        /// The result is converted back to degrees.
        /// </summary>
        private LatLng LocationByRadius(LatLng latlong, double radius)
        {
            double radius1 = radius / 6372797.6;  //radius of the Earth

            // brng goes straight into Math.Sin and Math.Cos, which take radians.
            double brng = 90.5; //bearing
            double lat1 = latlong.Latitude * Math.PI / 180;
            double long1 = latlong.Longitude * Math.PI / 180; //Current lat point converted to radians

            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(radius1) +
                   Math.Cos(lat1) * Math.Sin(radius1) * Math.Cos(brng)); //lat2  

            double lon2 = long1 + Math.Atan2(Math.Sin(brng) * Math.Sin(radius1) * Math.Cos(lat1),
                        Math.Cos(radius1) - Math.Sin(lat1) * Math.Sin(lat2));   //lon2  

            lat2 = lat2 * 180 / Math.PI;
            lon2 = lon2 * 180 / Math.PI;
            return new LatLng(lat2, lon2);
        }
        /// <summary>
        /// Animates to pos at zoom 15, with bearing 45 and tilt 90.
        /// </summary>
        private void UpdateCameraPosition(LatLng pos)
        {
            var camera_position = new CameraPosition.Builder()
                           .Target(pos)
                           .Zoom(15).Bearing(45).Tilt(90);
            CameraUpdate camera = CameraUpdateFactory.NewCameraPosition(camera_position.Build());
            map.AnimateCamera(camera);
        }

        /// <summary>
        /// Checks run in order: a non-empty name, then nonzero lat and lon, then a category. With
        /// no category it opens POItypes (request code 2) and returns, so the user taps done again
        /// once a category is chosen. Only then is the save posted.
        /// </summary>
        private async void SubmitData()
        {
            try
            {
                if (String.IsNullOrEmpty(edt_poiname.Text))
                {
                    App4.Utils.GeneralUtil.ShowAlertDialogOnError(base.Resources.GetString(Resource.String.error), base.Resources.GetString(Resource.String.enter_place_name), base.Resources.GetString(Resource.String.str_ok), this);
                    return;
                }
                else if (lat == 0 || lon == 0)
                {
                    App4.Utils.GeneralUtil.ShowAlertDialogOnError(base.Resources.GetString(Resource.String.error), base.Resources.GetString(Resource.String.select_location), base.Resources.GetString(Resource.String.str_ok), this);
                    return;
                }
                else if (String.IsNullOrEmpty(poitype_id))
                {
                    Intent intent1 = new Intent(this, typeof(POItypes));
                    intent1.PutExtra("EXTRA_ORIGIN", "POIADD");
                    this.StartActivityForResult(intent1, 2);
                    return;
                }
                string vr_name = edt_poiname.Text;
                // Names longer than 30 characters are cut to their first 29.
                if (vr_name.Length > 30)
                {
                    vr_name = vr_name.Substring(0, 29);
                }

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.proc_req));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // lat and lon are formatted with the invariant culture so the decimal separator is
                // always '.', whatever the device locale is.
                String saveval = await AVLViewShared.Service.VehicleAPI.saveAsPOI(vr_name, lat.ToString(System.Globalization.CultureInfo.InvariantCulture), lon.ToString(System.Globalization.CultureInfo.InvariantCulture), poitype_id,radius);
                mProgressDialog.Dismiss();
                // The reply is matched against three strings: a duplicate name, "E" for a failed
                // save, and "S" for success. Any other reply only closes the progress dialog.
                if (saveval == "way_point_exists")
                {
                    App4.Utils.GeneralUtil.ShowAlertDialogOnError(base.Resources.GetString(Resource.String.error), base.Resources.GetString(Resource.String.place_name_already_exists), base.Resources.GetString(Resource.String.str_ok), this);
                    return;
                }
                else if (saveval == "E")
                {
                    App4.Utils.GeneralUtil.ShowAlertDialogOnError(base.Resources.GetString(Resource.String.error), base.Resources.GetString(Resource.String.poi_not_saved), base.Resources.GetString(Resource.String.str_ok), this);
                    return;
                }
                else if (saveval == "S")
                {
                    // After a successful save the screen closes the same way the back button does:
                    // a result goes to an "INFOVIEW" caller, and any other caller's user is sent
                    // to FenceList.
                    if (origin == "INFOVIEW")
                    {
                        Intent intent = this.Intent;                      
                        SetResult(Result.Ok, intent);
                        this.Finish();
                    }
                    else
                    {
                        this.Finish();
                        Intent intent5 = new Intent(this, typeof(FenceList));
                        intent5.PutExtra("EXTRA_GP", gparent);
                        StartActivity(intent5);
                    }
                }
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

     
       
        /// <summary>
        /// Stores the address text and opens POIAddMap with request code 3, passing no extras.
        /// </summary>
        void Map_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            try
            {
                poiLocationName = edt_poiname_addr.Text;
                Intent intent1 = new Intent(this, typeof(POIAddMap));
                this.StartActivityForResult(intent1, 3);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Request code 2 comes from POItypes. Ok stores the chosen name and id. Any other
                // result puts the previous category name back in the field.
                if (requestCode == 2)
                {
                    // info got from POItypes activity
                    if (resultCode == Result.Ok)
                    {
                        poitype_name = data.GetStringExtra("EXTRA_TYPENAME");
                        poitype_id = data.GetStringExtra("EXTRA_TYPEID");
                        edt_poiCategory.Text = poitype_name;
                    }
                    else
                    {
                        edt_poiCategory.Text = poitype_name;
                    }
                }
                else if (requestCode == 3)
                {
                    // Request code 3 comes from POIAddMap. Ok replaces lat, lon and radius, but
                    // the map is redrawn only when the returned place name is non-empty and the
                    // map exists.
                    if (resultCode == Result.Ok)
                    {
                        place = data.GetStringExtra("EXTRA_PLACE");
                        string latval = data.GetStringExtra("EXTRA_LAT");
                        string lonval = data.GetStringExtra("EXTRA_LON");
                        string radval = data.GetStringExtra("EXTRA_RAD");
                        lat = Convert.ToDouble(latval);
                        lon = Convert.ToDouble(lonval);
                        // The returned radius takes effect both on the redraw and in the next
                        // save.
                        radius = Convert.ToDouble(radval);
                        if (!String.IsNullOrEmpty(place))
                        {
                            edt_poiname_addr.Text = place;
                            if (map != null)
                            {
                                MarkOnMap("My location", new LatLng(lat, lon));
                                UpdateCameraPosition(new LatLng(lat, lon));

                            }
                        }
                    }
                    else if (resultCode == Result.Canceled)
                    {
                        // On cancel the previous place name is put back in the address field.
                        if (!String.IsNullOrEmpty(place))
                        {
                            edt_poiname_addr.Text = place;
                        }
                    }
                }
            }
            catch (Exception ex) { edt_poiCategory.Text = poitype_name; }
        }
        /// <summary>
        /// Starts SubmitData, which handles its own errors.
        /// </summary>
        private void FabDone_Click(object sender, EventArgs e)
        {
            try
            {
                SubmitData();               
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Opens POIAddMap with request code 3, passing the current lat, lon (0 before any fix) and
        /// place name. The result comes back through OnActivityResult.
        /// </summary>
        private void Edt_Poiname_Addr_Click(object sender, EventArgs e)
        {
            try
            {
                poiLocationName = edt_poiname_addr.Text;

                Intent intent1 = new Intent(this, typeof(POIAddMap));
                intent1.PutExtra("EXTRA_ORIGIN", "MAPPOI");
                intent1.PutExtra("GP_ORIGIN", "INFOVIEW");
                intent1.PutExtra("EXTRA_LAT", lat.ToString());
                intent1.PutExtra("EXTRA_LON", lon.ToString());
                intent1.PutExtra("EXTRA_PLACE", place);
                this.StartActivityForResult(intent1, 3);

            }
            catch (Exception se) { Console.WriteLine(se.Message); }
        }

        private void Edt_PoiCategory_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(POItypes));
                intent.PutExtra("EXTRA_ORIGIN", "POIADD");
                this.StartActivityForResult(intent, 2);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }

        /// <summary>
        /// Ignores grantResults and checks the permission again directly; if it is denied, the
        /// activity closes.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            if (ContextCompat.CheckSelfPermission(this, PermissionSet[0]) == Permission.Granted)
            {
                // allPermissionsGranted stays false on this path, so GetCurrentLocation builds
                // nothing and the client built here is the one used.
                googleApiClient = new GoogleApiClient.Builder(this).AddApi(Android.Gms.Location.LocationServices.API)
                   .AddConnectionCallbacks(this)
                   .AddOnConnectionFailedListener(this)
                   .Build();
                GetCurrentLocation();
                GetLocation();
                InitControls(); 
           
            }
            else
            {
                Finish();
            }
        }

        protected override void OnStop()
        {
            try
            {
                base.OnStop();
                StopLocationUpdates();
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// Both OnPause and OnStop stop updates and disconnect the client. A tap on the map locator
        /// connects it again.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            StopLocationUpdates();
        }
        public void OnConnectionSuspended(int cause)
        {

        }
        /// <summary>
        /// On a failed connection, updates are stopped if the client is connected.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult result)
        {
            try
            {
                StopLocationUpdates();
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// Acts as a single update: it unregisters right away, then does what OnConnected does with
        /// a fix, drawing the pin and filling the address.
        /// </summary>
        public async void OnLocationChanged(global::Android.Locations.Location location)
        {
            mCurrentLocation = location;
            try
            {
                LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
                myLocation = new LatLng(location.Latitude, location.Longitude);
                lat = location.Latitude;
                lon = location.Longitude;
                MarkOnMap("My location", myLocation);
                edt_poiname_addr.Text = await AVLViewShared.Service.VehicleAPI.getGoogleLocationNameOld(lat.ToString(), lon.ToString());
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        /// <summary>
        /// Acts only on a connected client. It removes the updates registered for this activity,
        /// then disconnects.
        /// </summary>
        async void StopLocationUpdates()
        {
            try
            {
                if (googleApiClient != null && googleApiClient.IsConnected)
                {
                    await LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
                    googleApiClient.Disconnect();
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
    }
}
