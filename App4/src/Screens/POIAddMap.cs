/*
 * Lets the user pick a point on a Google map and a radius around it, then returns latitude,
 * longitude, radius and place name as string extras in the activity result. Typing in the search
 * box queries the Places autocomplete service and remembers each suggestion's place id; choosing a
 * suggestion fetches that place's coordinates. A draggable centre marker, a circle, a draggable
 * handle on the circle's edge and a rendered distance label are kept together through the shared
 * lat, lon, radius and pre_loc fields. MarkOnMap must run before DrawCircle, and the drag handlers
 * rebuild these shapes as markers move. The file also holds a date-picker dialog fragment limited
 * to the last six months.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Net.Http;
using static Android.Gms.Maps.GoogleMap;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Newtonsoft.Json;
using System.Text;
using Android.Text;
using App4.AVLViewShared.Model;
using Result = Android.App.Result;
using System.Threading.Tasks;
using Android.Support.Design.Widget;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Java.Util;
using Android.Views;
using Android.Graphics;
using Android;
using System.Linq;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V4.Content;

namespace App4.Screens
{
    /// <summary>
    /// Portrait-only activity that ends by calling SetResult; callers read EXTRA_LAT, EXTRA_LON,
    /// EXTRA_RAD and EXTRA_PLACE, and sometimes EXTRA_ORIGIN.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class POIAddMap : AppCompatActivity, IOnMapReadyCallback
    {
        private GoogleMap map;
        /// <summary>
        /// lat and lon hold the current circle centre. radius is the circle radius in metres; it
        /// starts at 30 from InitControls, and handle drags cannot push it past 100.
        /// </summary>
        Double lat, lon, radius;
        string gp_origin;
        string place;

        AutoCompleteTextView txtSearch;
        LinearLayout ll_back_arrow;
        FloatingActionButton fabDone;

        /// <summary>
        /// Centre chosen by search, drag or intent; FabDone prefers it over lat and lon when it is
        /// set.
        /// </summary>
        LatLng Position;
        MapFragment mapFrag;

        private const string strGoogleApiKey = "YOUR_GOOGLE_API_KEY";
        private const string strAutoCompleteGoogleApi = "https://maps.googleapis.com/maps/api/place/details/json?";

        GoogleMapPlaceClass objMapClass;
        GeoCodeJSONClass objGeoCodeJSONClass;

        /// <summary>
        /// Maps each suggestion description to its place id. Entries from every search accumulate,
        /// and a repeated description overwrites the earlier id.
        /// </summary>
        Java.Util.HashMap hash_map = new Java.Util.HashMap();

        string autoCompleteOptions;
        string[] strPredictiveText;
        int index;

        Android.Widget.ArrayAdapter<string> adapter;

        Circle circle, circle2;

        /// <summary>
        /// rad_icon is the draggable edge handle and txt_icon is the distance label; both are
        /// removed and added again rather than moved.
        /// </summary>
        Marker rad_icon, txt_icon;
        LatLng latlongval2;

        /// <summary>
        /// Option templates created by MarkOnMap and positioned by DrawCircle; if MarkOnMap has not
        /// run first, DrawCircle dereferences null here.
        /// </summary>
        MarkerOptions marker_r, marker_txt;

        /// <summary>
        /// Marker layout inflated into map_track in OnMapReady; SetCustomMarker renders it to a
        /// bitmap, so it must exist before any label is drawn.
        /// </summary>
        View view;
        TextView txt_distance;

        ViewGroup map_track;

        /// <summary>
        /// Last accepted handle position; a handle drag beyond the limit snaps the handle back
        /// here.
        /// </summary>
        LatLng pre_loc;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {

                SetContentView(Resource.Layout.activity_poiaddmap);
                // InitControls runs before InitMapFragment because OnMapReady, called back after
                // GetMapAsync, uses txtSearch and map_track.
                InitControls();
                InitMapFragment();

                // Every text change sends a new autocomplete request, including changes made by
                // code such as setting place or clearing via the x icon. Whichever response
                // completes last replaces the adapter.
                txtSearch.TextChanged += async delegate
                {

                    try
                    {
                        // A null box text is sent as an empty input parameter.
                        autoCompleteOptions = await fnDownloadString("https://maps.googleapis.com/maps/api/place/autocomplete/json?input=" + Uri.EscapeDataString(txtSearch.Text ?? "") + "&key=" + strGoogleApiKey + "");

                        if (autoCompleteOptions == "Exception")
                        {
                            Toast.MakeText(this, "Unable to connect to server!!!", ToastLength.Short).Show();
                            return;
                        }

                        objMapClass = JsonConvert.DeserializeObject<GoogleMapPlaceClass>(autoCompleteOptions);

                        // Suggestions are copied in response order, so adapter position n is
                        // prediction n.
                        strPredictiveText = new string[objMapClass.predictions.Count];

                        index = 0;
                        foreach (Prediction result in objMapClass.predictions)
                        {
                            strPredictiveText[index] = result.description;
                            hash_map.Put(result.description, result.place_id);
                            index++;
                        }

                        adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, strPredictiveText);
                        txtSearch.Adapter = adapter;
                        adapter.NotifyDataSetChanged();


                    }
                    catch (Exception ex)
                    {
                        // Network errors thrown by fnDownloadString, a null deserialization result
                        // or a null predictions list all end here with a toast.
                        Toast.MakeText(this, "Unable to process at this moment!!!", ToastLength.Short).Show();

                    }

                };
            }
            catch
            {

            }
        }

        /// <summary>
        /// With EXTRA_ORIGIN equal to MAPPOI, restores place and centre from string extras and
        /// draws the marker and circle. Otherwise it only inflates the marker layout and waits for
        /// a search.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            try
            {
                this.map = googleMap;

                if (map != null)
                {
                    map.MapType = GoogleMap.MapTypeNormal;
                    map.UiSettings.TiltGesturesEnabled = false;

                    Intent iActivity = this.Intent;
                    if (iActivity.GetStringExtra("EXTRA_ORIGIN") == "MAPPOI")
                    {
                        place = iActivity.GetStringExtra("EXTRA_PLACE");
                        string strLat = iActivity.GetStringExtra("EXTRA_LAT");
                        lat = Convert.ToDouble(strLat);
                        string strLon = iActivity.GetStringExtra("EXTRA_LON");
                        lon = Convert.ToDouble(strLon);

                        // Handed back unchanged as EXTRA_ORIGIN by the done and back-arrow paths.
                        gp_origin = iActivity.GetStringExtra("GP_ORIGIN");

                        Position = new LatLng(lat, lon);

                        if (Position != null)
                        {
                            txtSearch.Text = place;
                            if (place != null)
                            {
                                // Shows the clear icon on the right; TxtSearch_Touch treats taps
                                // on it as a request to clear the text.
                                txtSearch.SetCompoundDrawablesWithIntrinsicBounds(null, null, this.Resources.GetDrawable(Resource.Drawable.x_icon), null);
                            }

                            if (map != null)
                            {
                                // attachToRoot true places the layout inside map_track.
                                // SetCustomMarker renders it using the view's width and height, so
                                // it needs to be laid out.
                                view = LayoutInflater.Inflate(Resource.Layout.Custom_marker_poi, map_track, true);

                                // MarkOnMap and DrawCircle render the label from view, whose Width
                                // and Height stay zero until a layout pass; the pause lets that
                                // pass run first.
                                await Task.Delay(500);
                                MarkOnMap(@"My location", new LatLng(lat, lon));
                                DrawCircle(new LatLng(lat, lon));

                            }
                        }
                    }
                    else
                    {
                        // Inflated here as well so that a later search can render the distance
                        // label.
                        view = LayoutInflater.Inflate(Resource.Layout.Custom_marker_poi, map_track, true);
                    }
                }



            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Adds a circle at latlong with the current radius and places the handle and label on its
        /// edge via LocationByRadius. Callers first remove the old circle and markers, or rely on
        /// the map.Clear in MarkOnMap.
        /// </summary>
        public void DrawCircle(LatLng latlong)
        {
            CircleOptions circleOptions = new CircleOptions();
            circleOptions.InvokeCenter(latlong);
            circleOptions.InvokeRadius(radius);
            circleOptions.InvokeStrokeWidth(4);
            circleOptions.InvokeStrokeColor(Android.Graphics.Color.ParseColor("#e6d9534f"));

            // An alpha of 34 out of 255 keeps the fill about 13 percent opaque.
            circleOptions.InvokeFillColor(Android.Graphics.Color.Argb(34, 209, 72, 54));
            circleOptions.Clickable(true);

            circle = map.AddCircle(circleOptions);

            latlongval2 = LocationByRadius(latlong);

            marker_r.SetPosition(latlongval2);

            marker_txt.SetPosition(latlongval2);

            // The new edge point becomes the fallback position for rejected handle drags.
            pre_loc = latlongval2;

            txt_icon = map.AddMarker(marker_txt);
            rad_icon = map.AddMarker(marker_r);
        }

        /// <summary>
        /// Spherical destination-point formula. R is the angular distance, radius divided by the
        /// earth radius in metres, and the start is moved that far along brng, which Math.Sin and
        /// Math.Cos take in radians. With radius 30, R is about 4.7e-6 rad, so the result lies
        /// about 30 m from latlong. The method also stores its result in latlongval2.
        /// </summary>
        LatLng LocationByRadius(LatLng latlong)
        {
            var R = radius / 6372797.6; // radius of earth  
            var brng = 90.5;
            var lat1 = (latlong.Latitude * Math.PI) / 180;
            var lon1 = (latlong.Longitude * Math.PI) / 180;
            var lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(R) + Math.Cos(lat1) * Math.Sin(R) * Math.Cos(brng));
            var lon2 = lon1 + Math.Atan2(Math.Sin(brng) * Math.Sin(R) * Math.Cos(lat1), Math.Cos(R) - Math.Sin(lat1) * Math.Sin(lat2));

            lat2 = (lat2 * 180) / Math.PI;
            lon2 = (lon2 * 180) / Math.PI;

            latlongval2 = new LatLng(lat2, lon2);
            return latlongval2;
        }

        /// <summary>
        /// Haversine distance in metres, using the same earth radius as LocationByRadius. Example:
        /// for points 0.001 degree of latitude apart, dLat is about 1.745e-5 rad and c is about the
        /// same, so d is about 111.2 m, which Map_MarkerDrag rejects as over 100. The result passes
        /// through float, so it has single precision.
        /// </summary>
        double distance(LatLng latlon1, LatLng latlon2)
        {
            double R = 6372797.6; // radius of earth  

            double dLat = deg2rad((latlon2.Latitude - latlon1.Latitude));  // deg2rad below  
            double dLon = deg2rad((latlon2.Longitude - latlon1.Longitude));
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(deg2rad(latlon1.Latitude)) * Math.Cos(deg2rad(latlon2.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double d = R * c; // Distance in metres  
            return (float)d;
        }

        double deg2rad(double deg)
        {
            return deg * (Math.PI / 180);
        }

        double rad2deg(double rad)
        {
            return rad * 180 / Math.PI;
        }

        /// <summary>
        /// Fires repeatedly while a marker moves. Dragging the centre redraws the circle, handle
        /// and label around it and updates lat, lon and Position; dragging any other marker treats
        /// it as the radius handle.
        /// </summary>
        private void Map_MarkerDrag(object sender, MarkerDragEventArgs e)
        {
            // Only the centre marker has a title. Handle and label markers have none, so they take
            // the else branch.
            if (e.Marker.Title == "My location")
            {
                if (circle != null)
                {
                    circle.Remove();
                }

                if (rad_icon != null)
                {
                    rad_icon.Remove();
                }

                if (txt_icon != null)
                {
                    txt_icon.Remove();
                }

                lat = e.Marker.Position.Latitude;
                lon = e.Marker.Position.Longitude;
                Position = new LatLng(lat, lon);

                DrawCircle(e.Marker.Position);

            }
            else
            {
                latlongval2 = e.Marker.Position;

                // The new radius is the handle's distance from the centre stored in lat and lon.
                radius = distance(new LatLng(lat, lon), e.Marker.Position);

                // Over 100 m the drag is refused: radius reverts to the circle's current radius
                // and the handle is re-created at pre_loc. Example: dragging the handle of a 60 m
                // circle out to 120 m leaves the radius at 60.
                if (radius > 100)
                {
                    radius = circle.Radius;
                    if (rad_icon != null)
                    {
                        rad_icon.Remove();
                    }

                    marker_r = new MarkerOptions();
                    marker_r.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.POI_thumb));
                    marker_r.Draggable(true);
                    marker_r.SetPosition(pre_loc);
                    rad_icon = map.AddMarker(marker_r);


                }
                else
                {
                    // Accepted drag: the circle is resized in place and the label is redrawn at
                    // the handle with the new radius, for example 45.6712 shown as 45.67 mtr.
                    pre_loc = latlongval2;
                    circle.Radius = radius;


                    if (txt_icon != null)
                    {
                        txt_icon.Remove();
                    }
                    marker_txt = new MarkerOptions();
                    var bitmapDescriptor = SetCustomMarker();
                    marker_txt.SetIcon(bitmapDescriptor);
                    marker_txt.SetPosition(latlongval2);
                    txt_icon = map.AddMarker(marker_txt);

                }
            }
        }

        public double radiansToDegrees(double radiansToDegrees)
        {
            return (180.0 * radiansToDegrees) / Math.PI;
        }

        public double degreesToRadians(double degreesToRadians)
        {
            return (Math.PI * degreesToRadians) / 180.0;
        }

        /// <summary>
        /// Reports Canceled with an empty intent, so the caller receives none of the location
        /// extras.
        /// </summary>
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent iData = new Intent();
            this.SetResult(Result.Canceled, iData);
            this.Finish();
        }

        private void InitControls()
        {
            // Default circle radius in metres, kept until the handle is dragged.
            this.radius = 30;

            map_track = FindViewById<LinearLayout>(Resource.Id.map_track);

            txtSearch = FindViewById<AutoCompleteTextView>(Resource.Id.searchTxt);
            txtSearch.Focusable = true;
            txtSearch.RequestFocus();

            // Picking a suggestion fetches coordinates for it in AutoCompleteOption_Click.
            txtSearch.ItemClick += AutoCompleteOption_Click;

            ll_back_arrow = FindViewById<LinearLayout>(Resource.Id.llback);
            ll_back_arrow.Click += Ll_Back_Arrow_Click;

            fabDone = FindViewById<FloatingActionButton>(Resource.Id.fab_done);
            fabDone.Click += FabDone_Click;

            txtSearch.Touch += TxtSearch_Touch;
        }

        /// <summary>
        /// Reuses a map fragment found by the tag map_track, so a fragment restored with the
        /// activity is not added a second time; GetMapAsync then calls OnMapReady.
        /// </summary>
        private void InitMapFragment()
        {

            mapFrag = this.FragmentManager.FindFragmentByTag("map_track") as MapFragment;

            if (mapFrag == null)
            {
                GoogleMapOptions mapOptions = new GoogleMapOptions();
                mapOptions.InvokeMapType(GoogleMap.MapTypeNormal)
                .InvokeZoomControlsEnabled(false)
                .InvokeCompassEnabled(false);

                Android.App.FragmentTransaction fragTx = this.FragmentManager.BeginTransaction();
                mapFrag = MapFragment.NewInstance(mapOptions);

                fragTx.Add(Resource.Id.map_track, mapFrag, "map_track");
                fragTx.Commit();
            }

            mapFrag.GetMapAsync(this);
        }

        /// <summary>
        /// Index 2 of the compound drawables is the right-hand one, the clear icon. A touch whose x
        /// position lies within that icon's width of the box's right edge clears the text; any
        /// other touch shows the soft keyboard.
        /// </summary>
        private void TxtSearch_Touch(object sender, View.TouchEventArgs e)
        {
            if (txtSearch.GetCompoundDrawables()[2] != null)
            {
                if (e.Event.RawX >= (txtSearch.Right - txtSearch.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    txtSearch.Text = "";
                }
                else
                {
                    InputMethodManager inputmanager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                    inputmanager.ShowSoftInput(txtSearch, ShowFlags.Implicit);
                }
            }
            else
            {
                InputMethodManager inputmanager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                inputmanager.ShowSoftInput(txtSearch, ShowFlags.Implicit);
            }
        }

        /// <summary>
        /// Returns Ok. When Position is set, lat, lon and place are refreshed from it and from the
        /// search text; otherwise the fields keep whatever OnMapReady or drags left, which is zero
        /// if nothing set them.
        /// </summary>
        private void FabDone_Click(object sender, EventArgs e)
        {
            if (Position != null)
            {
                lat = Position.Latitude;
                lon = Position.Longitude;
                place = txtSearch.Text;
            }

            // Reuses the launching intent, so the extras it arrived with, such as GP_ORIGIN, go
            // back as well.
            Intent iData = this.Intent;
            // Coordinates and radius are returned as strings in the current culture format, on
            // every path.
            iData.PutExtra("EXTRA_LAT", lat.ToString());
            iData.PutExtra("EXTRA_LON", lon.ToString());
            iData.PutExtra("EXTRA_RAD", radius.ToString());
            iData.PutExtra("EXTRA_PLACE", place);
            iData.PutExtra("EXTRA_ORIGIN", gp_origin);
            this.SetResult(Result.Ok, iData);
            this.Finish();
        }

        /// <summary>
        /// Gives the same result as the done button but reads neither Position nor the search text,
        /// so place stays as received in the intent or as last set.
        /// </summary>
        private void Ll_Back_Arrow_Click(object sender, EventArgs e)
        {
            Intent iData = this.Intent;
            iData.PutExtra("EXTRA_LAT", lat.ToString());
            iData.PutExtra("EXTRA_LON", lon.ToString());
            iData.PutExtra("EXTRA_RAD", radius.ToString());
            iData.PutExtra("EXTRA_PLACE", place);
            iData.PutExtra("EXTRA_ORIGIN", gp_origin);
            this.SetResult(Result.Ok, iData);
            this.Finish();
        }

        /// <summary>
        /// System back also returns Ok with the current field values.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent iData = this.Intent;
            iData.PutExtra("EXTRA_LAT", lat.ToString());
            iData.PutExtra("EXTRA_LON", lon.ToString());
            iData.PutExtra("EXTRA_RAD", radius.ToString());
            // This path returns no EXTRA_ORIGIN, unlike the done and arrow paths, but it still
            // reports Result.Ok.
            iData.PutExtra("EXTRA_PLACE", place);
            this.SetResult(Result.Ok, iData);
            this.Finish();
        }

        /// <summary>
        /// Looks up the place id of the picked suggestion in hash_map by the box text, requests
        /// place details and moves the centre there. map.Clear removes any previous circle and
        /// markers before MarkOnMap and DrawCircle add new ones.
        /// </summary>
        private async void AutoCompleteOption_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(this.txtSearch.WindowToken, HideSoftInputFlags.NotAlways);
                map.Clear();

                if (txtSearch.Text != string.Empty)
                {
                    txtSearch.SetCompoundDrawablesWithIntrinsicBounds(null, null, this.Resources.GetDrawable(Resource.Drawable.x_icon), null);

                    var strBuilder = new StringBuilder();
                    strBuilder.Append(strAutoCompleteGoogleApi);
                    // If the text is not a key, Get yields null and ToString throws; the catch
                    // below swallows this, and the map stays cleared.
                    var query = hash_map.Get(txtSearch.Text).ToString();
                    strBuilder.Append("placeid=" + query + "");
                    string returnData = await fnDownloadString(strBuilder.ToString() + "&sensor=true" + "&key=" + strGoogleApiKey + "");

                    if (returnData == "Exception")
                    {
                        Toast.MakeText(this, "Unable to connect to server!!!", ToastLength.Short).Show();
                    }

                    // After a failed request returnData is empty, so deserialization gives null
                    // and the next line throws into the same catch.
                    ResponsePlace objPlace = JsonConvert.DeserializeObject<ResponsePlace>(returnData);

                    double latitude = objPlace.Result.geometry.location.lat;
                    double longitude = objPlace.Result.geometry.location.lng;

                    Position = new LatLng(latitude, longitude);
                    lat = latitude;
                    lon = longitude;

                    UpdateCameraPosition(Position);
                    MarkOnMap("My location", Position);
                    DrawCircle(Position);

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears the map, adds the draggable centre marker and centres the camera on it, then
        /// prepares fresh handle and label options for DrawCircle. The drag handlers recognise the
        /// centre by its title, so callers pass My location.
        /// </summary>
        private void MarkOnMap(string title, LatLng pos)
        {
            MarkerOptions markerOp = new MarkerOptions();

            map.Clear();

            markerOp.SetTitle(title);
            markerOp.SetPosition(pos);
            markerOp.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.Selrotorcloud_mark));
            markerOp.Draggable(true);

            map.AddMarker(markerOp);

            UpdateCameraPosition(pos);


            marker_r = new MarkerOptions();
            marker_r.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.POI_thumb));
            marker_r.Draggable(true);

            marker_txt = new MarkerOptions();
            // The label cannot be dragged, so only the centre and the handle raise drag events.
            marker_txt.Draggable(false);
            var bitmapDescriptor = SetCustomMarker();
            marker_txt.SetIcon(bitmapDescriptor);

            map.MarkerDrag += Map_MarkerDrag;
            map.MarkerDragEnd += Map_MarkerDragEnd;
        }

        /// <summary>
        /// On release, the centre case redraws everything at the final point. The handle case
        /// re-creates the handle at pre_loc, which is the release point after an accepted drag and
        /// the last accepted point after a refused one.
        /// </summary>
        private void Map_MarkerDragEnd(object sender, MarkerDragEndEventArgs e)
        {
            if (e.Marker.Title == "My location")
            {
                if (circle != null)
                {
                    circle.Remove();
                }

                if (txt_icon != null)
                {
                    txt_icon.Remove();
                }

                if (rad_icon != null)
                {
                    rad_icon.Remove();
                }

                DrawCircle(e.Marker.Position);


            }
            else
            {
                if (rad_icon != null)
                {
                    rad_icon.Remove();
                }

                marker_r = new MarkerOptions();
                marker_r.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.POI_thumb));
                marker_r.Draggable(true);
                marker_r.SetPosition(pre_loc);
                rad_icon = map.AddMarker(marker_r);
            }
        }

        /// <summary>
        /// Writes the current radius, rounded to two decimals and followed by mtr, into the
        /// inflated layout and snapshots it as a marker icon; any failure returns null, which
        /// SetIcon then receives.
        /// </summary>
        private BitmapDescriptor SetCustomMarker()
        {
            BitmapDescriptor bitmap = null;
            try
            {
                var layout = (LinearLayout)view.FindViewById(Resource.Id.marker_linearlayout);
                txt_distance = ((TextView)view.FindViewById(Resource.Id.distance));
                txt_distance.Text = Math.Round(radius, 2) + " mtr";

                bitmap = BitmapDescriptorFactory.FromBitmap(getBitmapFromView(layout));
            }
            catch (Exception ex)
            {
            }

            return bitmap;
        }

        /// <summary>
        /// Draws view into a new ARGB bitmap of its current size. A zero width or height makes
        /// CreateBitmap throw, leaving returnedBitmap null when the Canvas is built.
        /// </summary>
        private Bitmap getBitmapFromView(View view)
        {
            Bitmap returnedBitmap = null;
            try
            {
                returnedBitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);

            }
            catch (System.Exception ex)
            {

            }
            Canvas canvas = new Canvas(returnedBitmap);
            canvas.DrawColor(Color.Transparent);
            view.Draw(canvas);
            return returnedBitmap;
        }

        /// <summary>
        /// Animates the camera to position at zoom 18, with the map rotated 45 degrees.
        /// </summary>
        private void UpdateCameraPosition(LatLng position)
        {
            CameraPosition.Builder builder = CameraPosition.InvokeBuilder();

            builder.Target(position);
            builder.Zoom(18);
            builder.Bearing(45);

            var cameraPosition = builder.Build();

            var cameraUpdate = CameraUpdateFactory.NewCameraPosition(cameraPosition);

            map.AnimateCamera(cameraUpdate);
        }

        /// <summary>
        /// Sends a GET and returns the trimmed body on a success status, or an empty string on any
        /// other status; connection errors are thrown to the caller. The two headers carry the
        /// package name and signing certificate that Google checks for Android-restricted API keys.
        /// Each call creates its own HttpClient.
        /// </summary>
        public async Task<string> fnDownloadString(string strUri)
        {
            string strResultData = "";
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, strUri);
            request.Headers.Add("X-Android-Package", this.PackageName);
            request.Headers.Add("X-Android-Cert", "YOUR_APP_CERT_SHA1");
            HttpResponseMessage response = await client.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                strResultData = (await response.Content.ReadAsStringAsync()).Trim();
            }
            return strResultData;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.nav_menu_vehicle, menu);
            return true;
        }

        /// <summary>
        /// The search-done item returns Ok only when lat and lon are both non-zero, so a coordinate
        /// of exactly 0.0 on either axis counts as unset and cancels. This path sends the search
        /// text as place, plus whatever extras the intent already holds.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (Convert.ToInt32(item.ItemId) == Resource.Id.nav_searchdone)
            {
                if (lat != 0.0 && lon != 0.0)
                {
                    Intent iData = this.Intent;
                    iData.PutExtra("EXTRA_PLACE", this.txtSearch.Text);
                    iData.PutExtra("EXTRA_LAT", lat.ToString());
                    iData.PutExtra("EXTRA_LON", lon.ToString());
                    iData.PutExtra("EXTRA_RAD", radius.ToString());

                    this.SetResult(Result.Ok, iData);
                    this.Finish();
                }
                else
                {
                    Intent iData = new Intent();
                    this.SetResult(Result.Canceled, iData);
                    this.Finish();
                }
            }
            return base.OnOptionsItemSelected(item);
        }

    }

    /// <summary>
    /// Matches the Place Details JSON. Newtonsoft.Json matches property names case-insensitively by
    /// default, so Result binds to the result field.
    /// </summary>
    public class ResponsePlace
    {
        public ResponseResult Result { get; set; }
    }

    public class ResponseResult
    {
        public Geometry geometry { get; set; }

    }

    /// <summary>
    /// Date dialog that allows dates from six months before today up to now and reports the pick
    /// through the supplied callback.
    /// </summary>
    public class DatePickerFragmentHistory : Android.App.DialogFragment,
                        Android.App.DatePickerDialog.IOnDateSetListener
    {
        public static readonly string TAG = "DatePickerHistory";
        /// <summary>
        /// The no-op default ensures a fragment built with the parameterless constructor, which
        /// Android uses when it re-creates the fragment, never holds a null handler.
        /// </summary>
        Action<DateTime> dateSelectedHandler = delegate { };

        public DatePickerFragmentHistory()
        {
        }

        public DatePickerFragmentHistory(Action<DateTime> onDateSelected)
        {
            dateSelectedHandler = onDateSelected;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            // Java months are zero-based, hence Month - 1; OnDateSet adds the 1 back, so picking
            // March gives month 2 and a DateTime month of 3.
            DatePickerDialog dialog = new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);
            dialog.DatePicker.MaxDate = new Java.Util.Date().Time;
            DateTime _6monthsago = DateTime.Today.AddMonths(-6);
            // This Java Date constructor counts years from 1900 and months from zero, so the .NET
            // values are shifted on both.
            dialog.DatePicker.MinDate = new Java.Util.Date(_6monthsago.Year - 1900, _6monthsago.Month - 1, _6monthsago.Day).Time;

            return dialog;
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            DateTime selectedDate = new DateTime(year, month + 1, dayOfMonth);
            dateSelectedHandler(selectedDate);
        }
    }

}
