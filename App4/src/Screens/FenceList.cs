/*
 * Loads the current vehicle's fence list from VehicleAPI and binds it through FenceListAdapter. A
 * tap flips the tapped fence's flag with the service and then reloads the whole list. The fences
 * field is shared by loading and tapping: the click handler indexes it by list position, so it
 * must be the same list the adapter shows.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Service;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
    /// <summary>
    /// The current vehicle's places, each ticked when the vehicle has a fence on it. Tapping a
    /// place turns its fence on or off with the service, then the list is read again.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class FenceList : AppCompatActivity
    {
        private ListView lvFenceList;
        /// <summary>
        /// Replaced on every FillList call; keyTag1 holds the "Y" flag for an active fence and
        /// keyId identifies the place to the service.
        /// </summary>
        private List<AVLViewShared.Model.KeyValuePair> fences;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.fence_list);
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            toolbar.NavigationClick += delegate { Finish(); };
            lvFenceList = FindViewById<ListView>(Resource.Id.lvFenceList);
            lvFenceList.ItemClick += LvFenceList_ItemClick;
            FillList();
        }

        private async void FillList()
        {
            fences = await VehicleAPI.getFenceList();
            lvFenceList.Adapter = new FenceListAdapter(this, fences);
        }

        private async void LvFenceList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            AVLViewShared.Model.KeyValuePair fence = fences[e.Position];
            // Sends the opposite of the current flag: "Y" sends "N", and any other value,
            // including null, sends "Y".
            string result = await VehicleAPI.setSpotFenceEnable(fence.keyTag1 == "Y" ? "N" : "Y", fence.keyId.ToString());
            // The service answers "E" on failure; the list is then left as it was, showing the
            // state before the tap.
            if (result == "E")
            {
                GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.error_network_unavailable_msg), Resources.GetString(Resource.String.btn_ok), this);
                return;
            }
            // Reloads from the service rather than flipping the tick locally, so the ticks show
            // what the server now holds.
            FillList();
        }
    }
}
