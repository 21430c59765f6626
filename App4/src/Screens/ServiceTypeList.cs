/*
 * Lets the user pick a periodic service type and hands it back to the calling screen as an
 * activity result. OnCreate reads EXTRA_ORIGIN and starts PopulateListView, which fetches the
 * types asynchronously behind a spinner the user cannot cancel and binds them through
 * ServTypeListAdapter. The search box rebinds a filtered copy of the same list. A tap writes the
 * type's description and id into the launching intent, plus frequency and interval fields when the
 * caller is the reminder editor, and returns it with Result.Ok; the up arrow returns
 * Result.Canceled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using App4.ModelAdapter;
using App4.AVLViewShared.Data;
using Android.Content;
using App4.Utils;
using Result = Android.App.Result;
using App4.AVLViewShared.Model;
using Android.Views;
using System.Linq;
using Android.Support.V4.View;

namespace App4.Screens
{
    [Activity(Label = "Service type", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation =
        Android.Content.PM.ScreenOrientation.Portrait)]
    public class ServiceTypeList : AppCompatActivity
    {
        ListView listView;
        ServTypeListAdapter listAdapter;
        ServTypeListAdapter_mul listAdapter_mul;
        /// <summary>
        /// The fetched types are kept here so each search filters the full list. The field is null
        /// until the fetch returns, and stays null when the fetch returns null.
        /// </summary>
        List<PeriodicService> pList;
        List<PeriodicService> searchList;
        /// <summary>
        /// Caller tag from EXTRA_ORIGIN; the value SERV_REMNDR_ADD adds the frequency and interval
        /// extras to the result.
        /// </summary>
        private string origin = "";
        ProgressDialog mProgressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ServiceTypeList);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
                listView = FindViewById<ListView>(Resource.Id.serviceTypeListView);
                listView.SetScrollContainer(true);
                listView.Divider = null;
                listView.DividerHeight = 0;
                listView.SetBackgroundColor(Color.White);
                // The click handler is attached before the fetch starts, and the list has no rows
                // until the fetch completes.
                listView.ItemClick += ListView_ItemClick;
                Intent intent = this.Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                PopulateListView();
                toolbar.NavigationClick += Toolbar_NavigationClick;
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The position indexes whichever list is bound, so a tap works the same way on the
                // full list and on a filtered one.
                PeriodicService servObj = listView.GetItemAtPosition(e.Position).Cast<PeriodicService>();
                var selDesc = "";
                var selID = "";
                var selTimeBasedFreq = "";
                var selTimeUnit = "";
                var selMilebasedFreq = "";
                var selEngBasedFreq = "";
                var selTimeItvl = "";
                var selDistItvl = "";
                var selEngItvl = "";
                if (servObj.periodicServiceDesc != null)
                    selDesc = servObj.periodicServiceDesc;
                selID = servObj.periodicServiceId.ToString();
                // The result reuses the intent that launched this screen, so any extras the caller
                // sent are returned along with the new ones.
                Intent intent = this.Intent;
                intent.PutExtra("EXTRA_DESC", selDesc);
                intent.PutExtra("EXTRA_ID", selID);
                if (origin == "SERV_REMNDR_ADD")
                {
                    // Nullable frequency fields and the time unit become empty strings when null,
                    // while the three interval values are converted directly.
                    if (servObj.time_based_frequency != null)
                        selTimeBasedFreq = servObj.time_based_frequency.ToString();
                    if (servObj.timeUnit != null)
                        selTimeUnit = servObj.timeUnit.ToString();
                    if (servObj.mileage_based_frequency != null)
                        selMilebasedFreq = servObj.mileage_based_frequency.ToString();
                    if (servObj.engineHr_based_frequency != null)
                        selEngBasedFreq = servObj.engineHr_based_frequency.ToString();
                    selTimeItvl = servObj.timeInterval.ToString();
                    selDistItvl = servObj.distanceInterval.ToString();
                    selEngItvl = servObj.engineHrInterval.ToString();
                    intent.PutExtra("TIME_BASD_FREQ", selTimeBasedFreq);
                    intent.PutExtra("TIME_UNIT", selTimeUnit);
                    intent.PutExtra("MILEAGE_BASD_FREQ", selMilebasedFreq);
                    intent.PutExtra("ENGINE_HR_BASD_FREQ", selEngBasedFreq);
                    intent.PutExtra("TIME_INTERVAL", selTimeItvl);
                    intent.PutExtra("DISTANCE_INTERVAL", selDistItvl);
                    intent.PutExtra("ENGINE_HR_INTERVAL", selEngItvl);
                }                
                // The Ok result carries the filled intent, and Finish hands control back to the
                // caller's result handler.
                SetResult(Result.Ok, intent);
                this.Finish();
            }
            catch(Exception exception)
            {

            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_search, menu);
            Android.Support.V7.Widget.SearchView searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.searchButton)).JavaCast<Android.Support.V7.Widget.SearchView>();
            SearchManager searchManager = (SearchManager)GetSystemService(Context.SearchService);
            searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;
            searchView.QueryTextChange += SearchView_QueryTextChange;
            return true;
        }

        private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                if(pList == null)
                {
                    return;
                }
                // This is a case-insensitive substring match on the trimmed query, so an empty
                // query matches every type. A type with a null description throws inside the
                // filter; the catch ignores it, and the previous list stays bound.
                searchList = pList.Where(x => x.periodicServiceDesc.ToLower().Contains(e.NewText.Trim().ToLower())).ToList();
                if (searchList != null)
                {
                    // A new adapter is bound on every keystroke.
                    listAdapter = new ServTypeListAdapter(this, searchList);
                    listView.Adapter = listAdapter;
                }
            }
            catch(Exception exception)
            {

            }
        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // An empty intent with Result.Canceled tells the caller that nothing was chosen.
            Intent intent = new Intent();
            SetResult(Result.Canceled, intent);
            this.Finish();
        }

        public override void OnBackPressed()
        {
            // The base call finishes the activity without setting a result, so the caller receives
            // the default canceled result.
            base.OnBackPressed();
            this.Finish();
        }

        async void PopulateListView()
        {
            try
            {
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.AlertLoading));
                mProgressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                // The spinner cannot be dismissed by the user, so it blocks the screen until the
                // fetch completes.
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                ServiceController servController = new ServiceController();
                // The result is stored in pList so that later searches filter the full list and
                // not an earlier filtered copy.
                pList = await servController.getServiceTypeList();
                mProgressDialog.Dismiss();

                // A null reply leaves the list without rows and makes each search return early.
                if (pList != null)
                {
                    listAdapter = new ServTypeListAdapter(this, pList);
                    listView.Adapter = listAdapter;
                }
            }
            catch(Exception)
            {

            }
        }
    }
}
