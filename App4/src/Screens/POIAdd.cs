/*
 * Lets the user create a point of interest from a name, a category picked in POItypes and a
 * location picked in POIAddMap, then saves it through VehicleAPI.saveAsPOI. When started with
 * origin "INFOVIEW", it takes lat and lon from the extras, looks up a place name and shows the map
 * with a pin. For other origins the coordinates stay 0 until a map pick returns. Results from the
 * two child screens arrive in OnActivityResult under request codes 2 (category) and 3 (location).
 * After a successful save, an INFOVIEW caller gets Result.Ok back, and every other caller is
 * replaced by FenceList carrying the EXTRA_GP value.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using App4;
using App4.AVLViewShared.Service;
using App4.Utils;

namespace App4.Screens
{
	[Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class POIAdd : Android.Support.V7.App.AppCompatActivity, IOnMapReadyCallback, IJavaObject, IDisposable
	{
		private EditText edt_poiname;

		private EditText edt_poiname_addr;

		private EditText edt_poiCategory;

		private string poitype_name;

		private string poitype_id;

		/// <summary>
		/// Null until the map callback fires. MarkOnMap and UpdateCameraPosition dereference it, so
		/// their callers check map first.
		/// </summary>
		private GoogleMap map;

		/// <summary>
		/// The single pin currently shown; MarkOnMap removes it before adding a new one.
		/// </summary>
		private Marker pin_icon;

		/// <summary>
		/// Both stay 0 until a location is known, and SubmitData treats a 0 in either one as no
		/// location.
		/// </summary>
		private double lat;

		private double lon;

		private string place;

		private ProgressDialog mProgressDialog;

		private string origin;

		private string gparent;

		public string poiLocationName = "";

		private FloatingActionButton fabDone;

		private string latstr;

		private string lonstr;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(2131427455);
				Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(2131231444);
				toolbar.SetTitleTextColor((int)Android.Graphics.Color.Black);
				toolbar.SetNavigationIcon(2131165498);
				SetSupportActionBar(toolbar);
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetDisplayShowHomeEnabled(true);
				InitControls();
				toolbar.NavigationClick += Toolbar_NavigationClick;
				GetLocation();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private async void GetLocation()
		{
			Intent intent = Intent;
			origin = intent.GetStringExtra("EXTRA_ORIGIN");
			gparent = intent.GetStringExtra("EXTRA_GP");
			if (origin == "INFOVIEW")
			{
				latstr = intent.GetStringExtra("EXTRA_LAT");
				lat = Convert.ToDouble(latstr);
				lonstr = intent.GetStringExtra("EXTRA_LON");
				lon = Convert.ToDouble(lonstr);
				place = await VehicleAPI.getGoogleLocationNameOld(latstr, lonstr);
				SetUpMap();
			}
		}

		/// <summary>
		/// Returns false when a map is already attached, so a second call does not request another.
		/// Otherwise it asks the map fragment for its map and returns true at once, before the map
		/// exists. The delegate receives the map, attaches the click handler and, for INFOVIEW with
		/// a known place, fills the address field and drops the pin.
		/// </summary>
		public bool SetUpMap()
		{
			if (map != null)
			{
				return false;
			}
			MapFragment mapFragment = FragmentManager.FindFragmentById<MapFragment>(2131231225);
			OnMapReadyClass onMapReady = new OnMapReadyClass();
			onMapReady.MapReadyAction += delegate (GoogleMap googleMap)
			{
				map = googleMap;
				if (map != null)
				{
					map.MapType = 1;
					map.MapClick += Map_MapClick;
					if (origin == "INFOVIEW" && !string.IsNullOrEmpty(place))
					{
						edt_poiname_addr.Text = place;
						if (map != null)
						{
							MarkOnMap("My location", new LatLng(lat, lon));
						}
					}
				}
			};
			mapFragment.GetMapAsync(onMapReady);
			return true;
		}

		/// <summary>
		/// Remembers the current address text, then opens POIAddMap under request code 3 with no
		/// extras, unlike the address field's handler.
		/// </summary>
		private void Map_MapClick(object sender, GoogleMap.MapClickEventArgs e)
		{
			try
			{
				poiLocationName = edt_poiname_addr.Text;
				Intent intent = new Intent(this, typeof(POIAddMap));
				StartActivityForResult(intent, 3);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void InitControls()
		{
			try
			{
				edt_poiname = FindViewById<EditText>(2131230909);
				edt_poiname_addr = FindViewById<EditText>(2131230910);
				edt_poiCategory = FindViewById<EditText>(2131230908);
				fabDone = FindViewById<FloatingActionButton>(2131230940);
				edt_poiCategory.Click += edt_poiCategory_Click;
				edt_poiname_addr.Click += edt_poiname_addr_Click;
				fabDone.Click += fabDone_Click;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void fabDone_Click(object sender, EventArgs e)
		{
			try
			{
				SubmitData();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Passes the current lat, lon and place so POIAddMap can start from them; its reply comes
		/// back under request code 3.
		/// </summary>
		private void edt_poiname_addr_Click(object sender, EventArgs e)
		{
			try
			{
				poiLocationName = edt_poiname_addr.Text;
				Intent intent = new Intent(this, typeof(POIAddMap));
				intent.PutExtra("EXTRA_ORIGIN", "MAPPOI");
				intent.PutExtra("EXTRA_LAT", lat.ToString());
				intent.PutExtra("EXTRA_LON", lon.ToString());
				intent.PutExtra("EXTRA_PLACE", place);
				StartActivityForResult(intent, 3);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void edt_poiCategory_Click(object sender, EventArgs e)
		{
			try
			{
				Intent intent = new Intent(this, typeof(POItypes));
				intent.PutExtra("EXTRA_ORIGIN", "POIADD");
				StartActivityForResult(intent, 2);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Code 2 is the category picker: on Ok, both name and id are replaced; on any other
		/// result, the previous name is written back. Code 3 is the location picker: on Ok, place
		/// and coordinates are replaced, and the pin and camera move only when place is non-empty
		/// and the map exists. On cancel, the field is reset to the last place. Any exception
		/// restores the category text.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			try
			{
				if (requestCode == 2)
				{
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
					if (resultCode == Result.Ok)
					{
						place = data.GetStringExtra("EXTRA_PLACE");
						lat = Convert.ToDouble(data.GetStringExtra("EXTRA_LAT"));
						lon = Convert.ToDouble(data.GetStringExtra("EXTRA_LON"));
						if (!string.IsNullOrEmpty(place))
						{
							edt_poiname_addr.Text = place;
							if (map != null)
							{
								MarkOnMap("My location", new LatLng(lat, lon));
								UpdateCameraPosition(new LatLng(lat, lon));
							}
						}
					}
					else if (resultCode == Result.Canceled && !string.IsNullOrEmpty(place))
					{
						edt_poiname_addr.Text = place;
					}
				}
			}
			catch (Exception)
			{
				edt_poiCategory.Text = poitype_name;
			}
		}

		/// <summary>
		/// Removing the old marker first keeps at most one pin on the map; the camera then animates
		/// to the new position.
		/// </summary>
		private void MarkOnMap(string title, LatLng pos)
		{
			MarkerOptions markerOptions = new MarkerOptions();
			markerOptions.SetTitle(title);
			markerOptions.SetPosition(pos);
			BitmapDescriptor icon = BitmapDescriptorFactory.FromResource(2131165517);
			markerOptions.SetIcon(icon);
			markerOptions.Draggable(true);
			pin_icon?.Remove();
			pin_icon = map.AddMarker(markerOptions);
			UpdateCameraPosition(pos);
		}

		/// <summary>
		/// Centres on pos at zoom 15 with a 45-degree bearing, animated rather than jumped.
		/// </summary>
		private void UpdateCameraPosition(LatLng pos)
		{
			CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
			builder.Target(pos);
			builder.Zoom(15f);
			builder.Bearing(45f);
			CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(builder.Build());
			map.AnimateCamera(cameraUpdate);
		}

		/// <summary>
		/// Checks run in this order: empty name, then a 0 latitude or longitude, then a missing
		/// category. A missing category opens the picker instead of showing an error, so the user
		/// taps done again after choosing.
		/// </summary>
		private async void SubmitData()
		{
			try
			{
				if (string.IsNullOrEmpty(edt_poiname.Text))
				{
					GeneralUtil.ShowAlertDialogOnError(Resources.GetString(2131558841), Resources.GetString(2131558755), Resources.GetString(2131558871), this);
				}
				else if (lat == 0.0 || lon == 0.0)
				{
					GeneralUtil.ShowAlertDialogOnError(Resources.GetString(2131558841), Resources.GetString(2131558914), Resources.GetString(2131558871), this);
				}
				else if (string.IsNullOrEmpty(poitype_id))
				{
					Intent intent = new Intent(this, typeof(POItypes));
					intent.PutExtra("EXTRA_ORIGIN", "POIADD");
					StartActivityForResult(intent, 2);
				}
				else
				{
					string poiName = edt_poiname.Text;
					// A name longer than 30 characters is cut to its first 29. A 35-character name
					// becomes 29 characters, while a 30-character name is sent as is.
					if (poiName.Length > 30)
					{
						poiName = poiName.Substring(0, 29);
					}
					// Not cancelable, so the user waits for the save call; it is dismissed before
					// the reply is examined.
					mProgressDialog = new ProgressDialog(this);
					mProgressDialog.SetMessage(Resources.GetString(2131559135));
					mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
					mProgressDialog.SetCancelable(false);
					mProgressDialog.Show();
					// Coordinates go out with a '.' decimal separator, whatever the device's locale.
					string response = await VehicleAPI.saveAsPOI(poiName, lat.ToString(System.Globalization.CultureInfo.InvariantCulture), lon.ToString(System.Globalization.CultureInfo.InvariantCulture), poitype_id, 0.0);
					mProgressDialog.Dismiss();
					// "way_point_exists" and "E" each show their own dialog and keep the screen
					// open. Only "S" leaves the screen, and any other reply does nothing further.
					if (response == "way_point_exists")
					{
						GeneralUtil.ShowAlertDialogOnError(Resources.GetString(2131558841), Resources.GetString(2131558758), Resources.GetString(2131558871), this);
					}
					else if (response == "E")
					{
						GeneralUtil.ShowAlertDialogOnError(Resources.GetString(2131558841), Resources.GetString(2131558759), Resources.GetString(2131558871), this);
					}
					else if (response == "S")
					{
						if (origin == "INFOVIEW")
						{
							Intent intent2 = Intent;
							SetResult(Result.Ok, intent2);
							Finish();
						}
						else
						{
							Intent intent3 = new Intent(this, typeof(FenceList));
							intent3.PutExtra("EXTRA_GP", gparent);
							Finish();
							StartActivity(intent3);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Re-reads origin from the launching intent rather than relying on the field, then follows
		/// the same routing as OnBackPressed.
		/// </summary>
		private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
		{
			Intent intent = Intent;
			origin = intent.GetStringExtra("EXTRA_ORIGIN");
			if (origin == "INFOVIEW")
			{
				SetResult(Result.Ok, intent);
				Finish();
				return;
			}
			Intent fenceIntent = new Intent(this, typeof(FenceList));
			fenceIntent.PutExtra("EXTRA_GP", gparent);
			Finish();
			StartActivity(fenceIntent);
		}

		public override void OnBackPressed()
		{
			// The result is set before base.OnBackPressed finishes the activity.
			if (origin == "INFOVIEW")
			{
				Intent intent = Intent;
				SetResult(Result.Ok, intent);
				Finish();
			}
			else
			{
				Intent fenceIntent = new Intent(this, typeof(FenceList));
				fenceIntent.PutExtra("EXTRA_GP", gparent);
				Finish();
				StartActivity(fenceIntent);
			}
			base.OnBackPressed();
		}

		/// <summary>
		/// Keeps the first map it receives; a later call only resets the map type.
		/// </summary>
		public void OnMapReady(GoogleMap googleMap)
		{
			if (map == null)
			{
				map = googleMap;
			}
			map.MapType = 1;
		}
	}
}
