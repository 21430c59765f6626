/*
 * Shows one person's position as a pin on a Google map and lets the user refresh it from the
 * track-view service. OnCreate reads the coordinates, person id and origin from the intent, then
 * reads the "userinfo" string and user id from default shared preferences. SetUpMap then requests
 * the map asynchronously, and its callback centres the camera and adds the pin only when both
 * coordinates are non-zero. The refresh menu item runs RefreshPosition, which queries by person id
 * and moves or creates the pin through the shared map, marker and personMarker fields.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using static Android.Gms.Maps.GoogleMap;
using App4.TrackViewShared.Model;
using App4.Utils;
using TrackViewShared.Data;
using static Android.Resource;
using Android.Content.PM;
using Android.Net;
using Newtonsoft.Json;
using System.IO;
using Android.Graphics;
using Android.Runtime;

namespace App4.Screens
{
    [Activity(Label = "Mapview", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class PersonInMapScreen : AppCompatActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Read from the "userinfo" preference and passed to every service call; when it is empty
        /// the activity is finished.
        /// </summary>
        string dbUrl;
        long userId;
        GoogleMap map;
        /// <summary>
        /// The coordinates stay strings until SetUpMap converts them; "0" means no known position.
        /// </summary>
        string lat, lon, personId, source;
        /// <summary>
        /// The same options object is reused by RefreshPosition, so it keeps the icon and title set
        /// at start-up.
        /// </summary>
        MarkerOptions marker;
        /// <summary>
        /// The pin actually on the map; it is null until one is added.
        /// </summary>
        Marker personMarker;
        /// <summary>
        /// Static, so it is shared by all instances and replaced on every OnCreate.
        /// </summary>
        static TrackViewServiceManager trackViewServiceMgr;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any set-up exception is only written to the console, so the screen can stay open
            // without a map.
            try
            {
              
                SetContentView(Resource.Layout.activity_PersonMap);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.NavigationClick += Toolbar_NavigationClick;

                trackViewServiceMgr = new TrackViewServiceManager(new TrackViewRestService());

                Intent intent = Intent;
                lat = intent.GetStringExtra("EXTRA_LAT");
                lon = intent.GetStringExtra("EXTRA_LON");
                personId = intent.GetStringExtra("EXTRA_PERSON_ID");
                source = intent.GetStringExtra("EXTRA_ORIGIN");
                // Missing extras become "0" so the conversion in SetUpMap always gets a number.
                if (string.IsNullOrEmpty(lat))
                {
                    lat = "0";
                }
                if (string.IsNullOrEmpty(lon))
                {
                    lon = "0";
                }
                // Finish inside ReadPreferences only schedules closing, so SetUpMap still runs
                // afterwards.
                ReadPreferences();
                SetUpMap();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Records this screen in the shared static Constants.CurrentActivity.
            Constants.CurrentActivity = "PersonInMap";
        }

        private void ReadPreferences()
        {
            dbUrl = "1";
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            dbUrl = prefs.GetString("userinfo", "");
            // With no configuration a toast is shown and the activity finishes, but userId is
            // still read below.
            if (string.IsNullOrEmpty(dbUrl))
            {
                Toast.MakeText(this, "Configuration details error... Please contact Administrator", ToastLength.Short).Show();
                Finish();
            }
            userId = prefs.GetLong("userId", 0);
        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // When the screen was opened from the person list, a fresh PersonnelList is started
            // with origin PERSON_IN_MAP. The Finish after this block runs in both cases.
            if (!string.IsNullOrEmpty(source) && source == "PERSON_LIST")
            {
                Intent intent = new Intent(this, typeof(PersonnelList));
                intent.PutExtra("EXTRA_ORIGIN", "PERSON_IN_MAP");
                Finish();
                StartActivity(intent);
            }
            Finish();
        }

        public bool SetUpMap()
        {
            // Returns false once a map is held, so a second call does not request another map;
            // true means a request was made.
            if (map != null) { return false; }
            double latitude = Convert.ToDouble(lat);
            double longitude = Convert.ToDouble(lon);
            MapFragment mapFragment = FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map);
            // GetMapAsync is given this helper object, not the activity, so the callback below is
            // what receives the map.
            var objOnMapReadyClass = new OnMapReadyClass();
            objOnMapReadyClass.MapReadyAction += (googleMap) =>
            {
                map = googleMap;
                if (map != null)
                {
                    map.MapType = GoogleMap.MapTypeNormal;
                    // A zero coordinate means no position, so a person exactly on the equator or
                    // prime meridian gets no pin. For example, lat "0" from a missing extra leaves
                    // the default camera view with no marker.
                    if ((latitude != 0) && (longitude != 0))
                    {
                        var builder = CameraPosition.InvokeBuilder();
                        builder.Target(new LatLng(latitude, longitude));
                        builder.Zoom(15);
                        builder.Bearing(45);
                        builder.Tilt(90);

                        CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(builder.Build());
                        map.AnimateCamera(cameraUpdate);
                        marker = new MarkerOptions();
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.PersonPinElnetiaView));
                        marker.SetPosition(new LatLng(latitude, longitude));
                        marker.SetTitle("Person location");
                        // The returned Marker is kept so RefreshPosition can move it instead of
                        // adding a second pin.
                        personMarker = map.AddMarker(marker);

                    }
                }

            };
            mapFragment.GetMapAsync(objOnMapReadyClass);
            return true;
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            // Keeps a map already assigned by the SetUpMap callback and only fills the field when
            // none is set.
            if (map == null)
            {
                map = googleMap;
            }
            map.MapType = GoogleMap.MapTypeNormal;
        }

        private void BuildAlertDialogOnTaskError()
        {
            Android.Support.V7.App.AlertDialog.Builder alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle("");
            alert.SetMessage("You should accept the task before doing further");
            alert.SetNegativeButton("OK", (c, ev) =>
            {
                alert.Dispose();
            });
            alert.Create().Show();
        }
        /// <summary>
        /// Same as the task-error dialog but with a caller's message, and pressing OK also finishes
        /// the activity.
        /// </summary>
        private void BuildAlertDialogOnMessage(string message)
        {
            Android.Support.V7.App.AlertDialog.Builder alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle("");
            alert.SetMessage(message);
            alert.SetNegativeButton("OK", (c, ev) =>
            {
                alert.Dispose();
                Finish();

            });
            alert.Create().Show();
        }
        /// <summary>
        /// Like BuildAlertDialogOnMessage, but OK only closes the dialog and the screen stays open.
        /// </summary>
        private void BuildAlertDialogOnMessageLoc(string message)
        {
            Android.Support.V7.App.AlertDialog.Builder alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle("");
            alert.SetMessage(message);
            alert.SetNegativeButton("OK", (c, ev) =>
            {
                alert.Dispose();
            });
            alert.Create().Show();
        }


        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Finish is called again after the base back handling.
            Finish();
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.personmenu, menu);
            return true;
        }
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_config)
            {
                // Base handling still runs after the refresh, and its result is returned.
                RefreshPosition();
            }
            return base.OnOptionsItemSelected(item);
        }
        async void RefreshPosition()
        {
            // personId comes from the intent and is parsed with Convert.ToInt64. Only the first
            // returned entry is used, and a null or empty response changes nothing.
            List<App4.TrackViewShared.Model.PersonnelList> response = await trackViewServiceMgr.GetPersonnelByPersonId(Convert.ToInt64(personId), dbUrl);
            if (response != null && response.Count > 0)
            {
                double latitude = response[0].lat;
                double longitude = response[0].lon;
                // The pin is moved if one was added at start-up. If the intent brought no
                // position, the refresh creates the pin once the map is ready.
                if ((map != null) && (latitude != 0) && (longitude != 0))
                {
                    // The options are null when start-up had no position, so they are built here
                    // with the same icon and title.
                    if (marker == null)
                    {
                        marker = new MarkerOptions();
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.PersonPinElnetiaView));
                        marker.SetTitle("Person location");
                    }
                    marker.SetPosition(new LatLng(latitude, longitude));
                    if (personMarker == null)
                    {
                        // After a new pin is added, the position assignment below sets the same
                        // point again.
                        personMarker = map.AddMarker(marker);
                    }
                    if (personMarker != null)
                    {
                        personMarker.Position = new LatLng(latitude, longitude);
                    }
                }
            }
        }
    }
}
