/*
 * Lists the periodic rates held in SharedUtilityFunctions.gObjectPaymentRates and lets the user
 * pick one. A tap writes the rate id, rate and conversion factor into the shared mypayments state,
 * then returns Ok with the period in EXTRA_PERIOD. The back arrow returns Canceled, and the
 * activity finishes in both cases, so the result goes to whichever activity started it for a
 * result.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Service;
using App4.ModelAdapter;
using App4.Utils;
using Result = Android.App.Result;

namespace App4.Screens
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class RateList : AppCompatActivity
    {
        ListView lvRateList;
        RateListAdapter adapter;
        /// <summary>
        /// InitControls must run before PopulateListView because it assigns lvRateList, which
        /// PopulateListView sets the adapter on.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ratelist);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_ratelist);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);

                // The icon is set after SetSupportActionBar.
                toolbar.SetNavigationIcon(Resource.Drawable.backdis);

                toolbar.NavigationClick += toolbar_NavigationClick;

                InitControls();
                PopulateListView();
            }catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Back returns Canceled, so the caller keeps its previous rate.
            Intent setIntent = new Intent();
            this.SetResult(Result.Canceled, setIntent);
            Finish();
        }

      
       


        void PopulateListView()
        {
            try
            {
                // When no rates are loaded, the list is left without an adapter and shows nothing.
                if (SharedUtilityFunctions.gObjectPaymentRates != null)
                {

                    adapter = new RateListAdapter(this, SharedUtilityFunctions.gObjectPaymentRates);
                    lvRateList.Adapter = adapter;

                  
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
       

        void InitControls()
        {
            try {
                lvRateList = FindViewById<ListView>(Resource.Id.lvRateList);
                lvRateList.Divider = null;
                lvRateList.ItemClick += lvRateList_ItemClick;
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

      
        void lvRateList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                string period = "";

                // The adapter position maps straight to the clicked rate object, so no index into
                // gObjectPaymentRates is needed.
                PeriodicRate pr = e.Parent.GetItemAtPosition(e.Position).Cast<PeriodicRate>();
                if (pr != null)
                {
                    // The rate fields are written straight to the shared mypayments state; a null
                    // period is sent as an empty string.
                    period = pr.period == null ? "" : pr.period;
                    mypayments.rateId = pr.id;
                    mypayments.rate = pr.rate;
                    mypayments.convFactor = pr.conversionfactor;
                }

                // Result.Ok is returned even when the item is not a PeriodicRate, in which case
                // the period is empty and the rate is unchanged.
                Intent setIntent = new Intent(this, typeof(DisCoupon));
                setIntent.PutExtra("EXTRA_PERIOD", period);
                this.SetResult(Result.Ok, setIntent);
                Finish();
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
