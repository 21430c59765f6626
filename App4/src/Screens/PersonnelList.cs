/*
 * Fetches the tracked people through TrackViewServiceManager, using the stored "userinfo" and
 * "userId" preferences, and binds them through PersonnelListAdapter. A tap sends that person's
 * coordinates and id to PersonInMapScreen and closes this list. The personnel field is shared by
 * loading and tapping, and the click handler indexes it by list position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Support.V7.App;
using Android.Widget;
using App4.ModelAdapter;
using TrackViewShared.Data;

namespace App4.Screens
{
    /// <summary>
    /// The people the user tracks, from the service. Tapping one shows where the person is on
    /// PersonInMapScreen, which comes back here through its Up button.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class PersonnelList : AppCompatActivity
    {
        private ListView lvPersonnel;
        private List<TrackViewShared.Model.PersonnelList> personnel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.personnel_list);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            lvPersonnel = FindViewById<ListView>(Resource.Id.lvPersonnel);
            lvPersonnel.ItemClick += LvPersonnel_ItemClick;
            FillList();
        }

        private async void FillList()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
            TrackViewServiceManager manager = new TrackViewServiceManager(new TrackViewRestService());
            // "userinfo" is passed whole as Login wrote it ("username~password", or "" if absent),
            // and userId falls back to 0 when it was never stored.
            personnel = await manager.GetPersonnel(prefs.GetString("userinfo", ""), prefs.GetLong("userId", 0));
            lvPersonnel.Adapter = new PersonnelListAdapter(personnel, this);
        }

        private void LvPersonnel_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            TrackViewShared.Model.PersonnelList person = personnel[e.Position];
            Intent intent = new Intent(this, typeof(PersonInMapScreen));
            // Invariant culture keeps the number format independent of the app's language setting,
            // so a latitude of 25.5 is always sent as "25.5".
            intent.PutExtra("EXTRA_LAT", person.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
            intent.PutExtra("EXTRA_LON", person.lon.ToString(System.Globalization.CultureInfo.InvariantCulture));
            intent.PutExtra("EXTRA_PERSON_ID", person.personId.ToString());
            intent.PutExtra("EXTRA_ORIGIN", "PERSON_LIST");
            // This list is closed, so coming back means creating it again, and OnCreate then loads
            // the people from the service anew.
            Finish();
            StartActivity(intent);
        }
    }
}
