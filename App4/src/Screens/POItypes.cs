/*
 * Shows the POI categories from VehicleAPI.getPOITypes and hands the one the user taps back to the
 * caller. OnCreate reads origin before fillList loads the list. A tap returns a result only when
 * origin is "POIADD", which is what POIAdd sends with request code 2. Each change to the search
 * query rebuilds the adapter from the full loaded list. The toolbar's back button ends the screen
 * with Result.Canceled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using App4;
using App4.AVLViewShared.Model;
using Result = Android.App.Result;
using App4.AVLViewShared.Service;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
	[Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class POItypes : Android.Support.V7.App.AppCompatActivity
	{
		private ListView lvPOITypeList;

		private string origin;

		private ProgressDialog mProgressDialog;

		private POITypesAdapter adapter;

		/// <summary>
		/// The full list as loaded. Search results are built from it and never written back, so
		/// clearing the query brings every entry back.
		/// </summary>
		private List<KeyValuePair> poiTypes;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(2131427458);
				Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(2131231456);
				SetSupportActionBar(toolbar);
				base.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				base.SupportActionBar.SetDisplayShowHomeEnabled(true);
				toolbar.SetNavigationIcon(2131165498);
				InitControls();
				toolbar.NavigationClick += Toolbar_NavigationClick;
				Intent intent = Intent;
				origin = intent.GetStringExtra("EXTRA_ORIGIN");
				fillList();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Started from OnCreate; the non-cancelable spinner covers the screen until the call
		/// returns. A null reply leaves the list without an adapter, and poiTypes stays null, which
		/// also turns search into a no-op.
		/// </summary>
		private async void fillList()
		{
			try
			{
				mProgressDialog = new ProgressDialog(this);
				mProgressDialog.SetMessage(base.Resources.GetString(2131558762));
				mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				mProgressDialog.SetCancelable(false);
				mProgressDialog.Show();
				poiTypes = await VehicleAPI.getPOITypes();
				mProgressDialog.Dismiss();
				if (poiTypes != null)
				{
					adapter = new POITypesAdapter(this, poiTypes);
					lvPOITypeList.Adapter = (IListAdapter)adapter;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Cancels with an empty intent; POIAdd then writes its previous category name back into
		/// the field.
		/// </summary>
		private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
		{
			Intent data = new Intent();
			SetResult(Result.Canceled, data);
			Finish();
		}

		private void InitControls()
		{
			try
			{
				lvPOITypeList = FindViewById<ListView>(2131231212);
				lvPOITypeList.ItemClick += lvPOITypeList_ItemClick;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// The item comes from whichever adapter is current, so a tap on a filtered list returns
		/// that filtered entry. The name and id are added to this screen's own launching intent,
		/// which is sent back as the result; a null name becomes an empty string.
		/// </summary>
		private void lvPOITypeList_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			try
			{
				KeyValuePair keyValuePair = ObjectTypeHelper.Cast<KeyValuePair>(lvPOITypeList.GetItemAtPosition(e.Position));
				if (keyValuePair != null && origin == "POIADD")
				{
					string value = ((keyValuePair.keyName == null) ? "" : keyValuePair.keyName);
					string value2 = keyValuePair.keyId.ToString();
					Intent intent = Intent;
					intent.PutExtra("EXTRA_TYPENAME", value);
					intent.PutExtra("EXTRA_TYPEID", value2);
					SetResult(Result.Ok, intent);
					Finish();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Inflates the menu holding the search item and hooks up its SearchView. The query handler
		/// is attached here because the view exists only after inflation.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(2131492874, menu);
			Android.Support.V7.Widget.SearchView searchView = (Android.Support.V7.Widget.SearchView)MenuItemCompat.GetActionView(menu.FindItem(2131231240));
			SearchManager searchManager = (SearchManager)GetSystemService("search");
			searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
			searchView.Focusable = true;
			searchView.QueryTextChange += SearchView_QueryTextChange;
			return true;
		}

		/// <summary>
		/// Matching is a case-insensitive substring test of keyName against the trimmed query; for
		/// example, "Fuel" matches " fu ". An empty query matches every entry. An entry whose
		/// keyName is null throws inside the filter; the catch logs it, and the previous list stays
		/// shown.
		/// </summary>
		private void SearchView_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
		{
			try
			{
				if (poiTypes != null)
				{
					List<KeyValuePair> list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(poiTypes, (KeyValuePair x) => x.keyName.ToLower().Contains(e.NewText.Trim().ToLower())));
					if (list != null)
					{
						adapter = new POITypesAdapter(this, list);
						lvPOITypeList.Adapter = (IListAdapter)adapter;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
