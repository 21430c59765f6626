/*
 * Collects free-text feedback, sends it through AVLViewAPI.updateFeedback, and reports the outcome
 * in an alert dialog. OnCreate reads the EXTRA_ORIGIN extra into origin. Both the toolbar's
 * navigation button and the back key use it to pick the next screen: vehiclelist_alerts for
 * "ALERTS", MapInfoLive for "INFOVIEW", and Dashboard for anything else, including a missing
 * extra. InitControls has to run before the submit handler is wired, because it is what fills
 * btnSubmit.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4;
using App4.AVLViewShared.Services;
using App4.Utils;

namespace App4.Screens
{
	[Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class FeedBack : Android.Support.V7.App.AppCompatActivity
	{
		private EditText txtFeedback;

		private Button btnSubmit;

		private string origin;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(2131427399);
				Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(2131231433);
				if (toolbar != null)
				{
					SetSupportActionBar(toolbar);
					Android.Support.V7.App.ActionBar supportActionBar = base.SupportActionBar;
					supportActionBar.SetHomeAsUpIndicator(2131165534);
					base.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
					base.SupportActionBar.SetDisplayShowHomeEnabled(true);
					toolbar.SetNavigationIcon(2131165425);
					toolbar.NavigationClick += toolbar_NavigationClick;
				}
				origin = Intent.GetStringExtra("EXTRA_ORIGIN");
				InitControls();
				// Wired after InitControls because btnSubmit is null until then. If the view
				// lookup failed, this line throws and the catch below only logs it.
				btnSubmit.Click += btnSubmit_Click;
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
				txtFeedback = FindViewById<EditText>(2131231494);
				btnSubmit = FindViewById<Button>(2131230820);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Each branch finishes this activity before starting the target, so the feedback screen is
		/// not left on the back stack beneath it.
		/// </summary>
		private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
		{
			Intent intent;
			if (origin == "ALERTS")
			{
				intent = new Intent(this, typeof(vehiclelist_alerts));
				Finish();
				StartActivity(intent);
				return;
			}
			Intent intent2;
			if (origin == "INFOVIEW")
			{
				intent2 = new Intent(this, typeof(MapInfoLive));
				Finish();
				StartActivity(intent2);
				return;
			}
			Intent intent3 = new Intent(this, typeof(Dashboard));
			Finish();
			StartActivity(intent3);
		}

		/// <summary>
		/// Same routing as the toolbar handler. base.OnBackPressed runs first, and then the chosen
		/// screen is started.
		/// </summary>
		public override void OnBackPressed()
		{
			base.OnBackPressed();
			if (origin == "ALERTS")
			{
				Intent intent = new Intent(this, typeof(vehiclelist_alerts));
				Finish();
				StartActivity(intent);
			}
			else if (origin == "INFOVIEW")
			{
				Intent intent2 = new Intent(this, typeof(MapInfoLive));
				Finish();
				StartActivity(intent2);
			}
			else
			{
				Intent intent3 = new Intent(this, typeof(Dashboard));
				Finish();
				StartActivity(intent3);
			}
		}

		/// <summary>
		/// Adds no items; returning true only tells the framework the menu may be shown.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			_ = item.ItemId;
			return base.OnOptionsItemSelected(item);
		}

		private void btnSubmit_Click(object sender, EventArgs e)
		{
			SubmitData();
		}

		/// <summary>
		/// Being async void, this method returns to the click handler at the await, and any failure
		/// of the call lands in the catch below. A blank or whitespace-only entry shows the first
		/// dialog with no network call. Otherwise, only a reply equal to "S" picks the second
		/// dialog and clears the text box; any other reply picks the third.
		/// </summary>
		private async void SubmitData()
		{
			try
			{
				string text = txtFeedback.Text;
				if (string.IsNullOrWhiteSpace(text))
				{
					GeneralUtil.ShowAlertDialogOnError("", base.Resources.GetString(2131558751), base.Resources.GetString(2131558871), this);
				}
				else if ((await AVLViewAPI.updateFeedback(text)).Equals("S"))
				{
					GeneralUtil.ShowAlertDialogOnError("", base.Resources.GetString(2131558750), base.Resources.GetString(2131558871), this);
					txtFeedback.Text = "";
				}
				else
				{
					GeneralUtil.ShowAlertDialogOnError("", base.Resources.GetString(2131558749), base.Resources.GetString(2131558871), this);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
