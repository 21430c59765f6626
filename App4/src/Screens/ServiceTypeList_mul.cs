/*
 * Shows service types as a multi-select, searchable list and hands the chosen types back to the
 * calling activity. OnCreate reads the origin and the comma-separated preselected ids from the
 * intent. PopulateListView then fetches the types through ServiceController, sets IsChecked on
 * those whose id is in that list, and binds them to a ServTypeListAdapter_mul. Typing in the
 * search box rebinds the list to a filtered subset of pList. Submit joins the adapter's selected
 * ids and names into comma-separated strings and returns them with Result.Ok, while the toolbar
 * back arrow returns Result.Canceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Content.PM;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using Android.Support.V7.Widget;
using App4.ModelAdapter;
using App4.Utils;
using Result = Android.App.Result;
using Newtonsoft.Json;
using App4.AVLViewShared.Services;
using Android.Support.V4.View;

namespace App4.Screens
{
    [Activity(Label = "Service type", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ServiceTypeList_mul : AppCompatActivity
    {
        ListView listView;
        ServTypeListAdapter_mul listAdapter;
        /// <summary>
        /// Full list from the server; search filters always start from this list, not from the last
        /// filtered one.
        /// </summary>
        List<PeriodicService> pList = null;
        /// <summary>
        /// Latest filtered subset, bound to the list after a query change.
        /// </summary>
        List<PeriodicService> searchList = null;
        ProgressDialog mProgressDialog;
        Button btnSubmit;
        /// <summary>
        /// origin decides in ListView_ItemClick whether interval details are returned along with
        /// the description and id.
        /// </summary>
        string origin = "";
        string sid = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.layout_periodic_service_mul);

                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.back);

                listView = FindViewById<ListView>(Resource.Id.lvServiceTypes);

                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

                listView.SetScrollContainer(true);
                listView.Divider = null;
                listView.DividerHeight = 0;
                listView.SetBackgroundColor(Android.Graphics.Color.White);

                var intent1 = this.Intent;
                origin = intent1.GetStringExtra("EXTRA_ORIGIN") as string;
                // Comma-separated ids of service types already chosen by the caller, used to
                // pre-check rows.
                sid = intent1.GetStringExtra("EXTRA_SERTYPE_IDS") as string;

                // Runs asynchronously, so the handlers below are attached before the fetch
                // finishes.
                PopulateListView();

                toolbar.NavigationClick += Toolbar_NavigationClick;
                // The lowercase btnSubmit_Click is the handler attached to the submit button.
                btnSubmit.Click += btnSubmit_Click;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        private void BtnSubmit_Click(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// Returns a single service type to the caller: always the description and id, and for
        /// origin "SERV_REMNDR_ADD" also the frequency and interval values as strings. Null
        /// frequencies become empty strings. The extras are written onto the intent this activity
        /// was started with, which is then passed back through SetResult.
        /// </summary>
        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {                
                // first cast to your list item model type
                var post = listView.GetItemAtPosition(e.Position).Cast<PeriodicService>();

                String s_desc = "";
                String s_id = "";
                String s_time_based_freq = "";
                String s_timeunit = "";
                String s_distance_based_freq = "";
                String s_engine_based_freq = "";
                String s_timeInt = "";
                String s_distanceInt = "";
                String s_engHrInt = "";

                if (post.periodicServiceDesc != null)
                {
                    s_desc = post.periodicServiceDesc;
                }


                s_id = post.periodicServiceId.ToString();

                var intent = this.Intent;
                intent.PutExtra("EXTRA_DESC", s_desc);
                intent.PutExtra("EXTRA_ID", s_id);

                if (origin == "SERV_REMNDR_ADD")
                {
                    if (post.time_based_frequency != null)
                    {
                        s_time_based_freq = post.time_based_frequency.ToString();
                    }
                    if (post.timeUnit != null)
                    {
                        s_timeunit = post.timeUnit.ToString();
                    }
                    if (post.mileage_based_frequency != null)
                    {
                        s_distance_based_freq = post.mileage_based_frequency.ToString();
                    }
                    if (post.engineHr_based_frequency != null)
                    {
                        s_engine_based_freq = post.engineHr_based_frequency.ToString();
                    }

                    s_timeInt = post.timeInterval.ToString();
                    s_distanceInt = post.distanceInterval.ToString();
                    s_engHrInt = post.engineHrInterval.ToString();

                    intent.PutExtra("TIME_BASD_FREQ", s_time_based_freq);
                    intent.PutExtra("TIME_UNIT", s_timeunit);
                    intent.PutExtra("MILEAGE_BASD_FREQ", s_distance_based_freq);
                    intent.PutExtra("ENGINE_HR_BASD_FREQ", s_engine_based_freq);
                    intent.PutExtra("TIME_INTERVAL", s_timeInt);
                    intent.PutExtra("DISTANCE_INTERVAL", s_distanceInt);
                    intent.PutExtra("ENGINE_HR_INTERVAL", s_engHrInt);
                }

                SetResult(Result.Ok, intent);
                Finish();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Binds the SearchView in the action_search item to this activity's searchable
        /// configuration and filters on every text change. Returning true shows the menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_service_search, menu);
            var searchView = (Android.Support.V7.Widget.SearchView)MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.action_search));//To implement search-view functionality
            SearchManager searchManager = (SearchManager)GetSystemService(Context.SearchService);
            searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
            searchView.Focusable = true;

            searchView.QueryTextChange += SearchView_QueryTextChange;

            return true;
        }
        /// <summary>
        /// Builds the result from the adapter currently on the list, which after a search is the
        /// filtered one.
        /// </summary>
        void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                ServTypeListAdapter_mul adap = (ServTypeListAdapter_mul)listView.Adapter;
                var data = adap.list;

                string ids = "";
                string names = "";
                if (adap != null)
                {
                    if (adap.SelectedServTypeIds != null && adap.SelectedServTypeIds.Count > 0)
                    {
                        foreach (var a in adap.SelectedServTypeIds)
                        {
                            // Each id gets a trailing comma, and the last one is then removed: ids
                            // 3 and 7 give "3,7," and then "3,7". With no selection, the string
                            // stays empty.
                            ids = ids + a.ToString() + ",";
                        }
                        ids = ids.Remove(ids.Length - 1);
                    }
                    if (adap.SelectedServiceTypeNames != null && adap.SelectedServiceTypeNames.Count > 0)
                    {
                        foreach (string a in adap.SelectedServiceTypeNames)
                        {
                            names = names + a + ",";
                        }
                        names = names.Remove(names.Length - 1);
                    }
                }
                if (string.IsNullOrEmpty(ids))
                {
                    ids = "";
                }
                if (string.IsNullOrEmpty(names))
                {
                    names = "";
                }

                // This intent only carries result extras back through SetResult; ServiceLogAdd is
                // not started from here.
                Intent intent = new Intent(this, typeof(ServiceLogAdd));
                intent.PutExtra("EXTRA_DESC", names);
                intent.PutExtra("EXTRA_ID", ids);
                SetResult(Result.Ok, intent);
                Finish();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Matches the trimmed query as a case-insensitive substring of each description, so "oil"
        /// matches "Oil Change". An empty query matches every item and restores the full list. A
        /// new adapter is created for each change.
        /// </summary>
        void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                if (pList == null)
                {
                    return;
                }
                searchList = pList.Where(x => x.periodicServiceDesc.ToLower().Contains(e.NewText.Trim().ToLower())).ToList();
                if(searchList != null)
                {
                    listAdapter = new ServTypeListAdapter_mul(this, searchList);
                    listView.Adapter = listAdapter;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The back arrow returns Result.Canceled with an empty intent, so the caller gets no
        /// selection.
        /// </summary>
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent intent = new Intent();
            SetResult(Result.Canceled, intent);
            Finish();
        }
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }
        /// <summary>
        /// The dialog is non-cancelable while the request runs. A null list leaves the ListView
        /// empty, and exceptions are swallowed.
        /// </summary>
        async void PopulateListView()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(this.Resources.GetString(Resource.String.progress_loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                pList = await new ServiceController().getServiceTypeList();
                mProgressDialog.Dismiss();
                if (pList != null)
                {
                    foreach(PeriodicService p in pList)
                    {
                        // sid " 3, 7" splits and trims to "3" and "7", so services with ids 3 and
                        // 7 are checked and every other one is unchecked. Ids are compared as
                        // strings.
                        if (sid.Split(',').Select(s => s.Trim()).Contains(p.periodicServiceId.ToString()))
                        {
                            p.IsChecked = true;
                        }
                        else
                        {
                            p.IsChecked = false;
                        }
                    }
                    listAdapter = new ServTypeListAdapter_mul(this, pList);
                    listView.Adapter = listAdapter;
                }
            }
            catch (System.Exception e)
            {
            }
        }
    }
}
