/*
 * Shows a swipeable series of help images and then sends the user on to another screen. OnCreate
 * builds a HelpCatalog over eight built-in image resources, hands it to HelpPageAdapter for the
 * ViewPager, and stores the extras it was started with. Tapping the skip area, or scrolling while
 * the pager sits on index 7 (the last catalog entry), calls ShowDashBoard. That method picks the
 * next activity from origin and finishes this one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using App4;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
	[Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class HelpScreen : Android.Support.V7.App.AppCompatActivity
	{
		private HelpCatalog helpCatalog;

		private Android.Support.V4.View.ViewPager viewPager;

		private LinearLayout layoutSkip;

		private string userName;

		private string passWord;

		private string origin;

		private string dbUrl;

		/// <summary>
		/// Counts calls to ShowDashBoard. The scroll handler requires it to be zero, so repeated
		/// scroll events on the last page navigate only once.
		/// </summary>
		private int showDash;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(2131427407);
				viewPager = FindViewById<Android.Support.V4.View.ViewPager>(2131231713);
				layoutSkip = FindViewById<LinearLayout>(2131231047);
				helpCatalog = new HelpCatalog();
				viewPager.Adapter = new HelpPageAdapter(this, helpCatalog);
				viewPager.PageScrolled += ViewPager_PageScrolled;
				layoutSkip.Click += layoutSkip_Click;
				userName = Intent.GetStringExtra("EXTRA_USER_NAME");
				passWord = Intent.GetStringExtra("EXTRA_PASSWORD");
				dbUrl = Intent.GetStringExtra("EXTRA_DBURL");
				origin = Intent.GetStringExtra("EXTRA_ORIGIN");
			}
			catch (Exception)
			{
				Console.WriteLine("Exception occurred");
			}
		}

		private void layoutSkip_Click(object sender, EventArgs e)
		{
			ShowDashBoard();
		}

		/// <summary>
		/// Origins "DASHBOARD", "ALERTS" and "INFOVIEW" each reopen their own screen. Any other
		/// value, including null, goes to Launcher, with the user name, password, database URL and
		/// origin extras passed back unchanged.
		/// </summary>
		private void ShowDashBoard()
		{
			showDash++;
			if (origin == "DASHBOARD")
			{
				Intent intent = new Intent(this, typeof(Dashboard));
				Finish();
				StartActivity(intent);
			}
			else if (origin == "ALERTS")
			{
				Intent intent2 = new Intent(this, typeof(vehiclelist_alerts));
				Finish();
				StartActivity(intent2);
			}
			else if (origin == "INFOVIEW")
			{
				Intent intent3 = new Intent(this, typeof(MapInfoLive));
				Finish();
				StartActivity(intent3);
			}
			else
			{
				Intent intent4 = new Intent(this, typeof(Launcher));
				intent4.PutExtra("EXTRA_USER_NAME", userName);
				intent4.PutExtra("EXTRA_PASSWORD", passWord);
				intent4.PutExtra("EXTRA_DBURL", dbUrl);
				intent4.PutExtra("EXTRA_ORIGIN", origin);
				Finish();
				StartActivity(intent4);
			}
		}

		/// <summary>
		/// PageScrolled fires many times during a single swipe, which is why the showDash guard is
		/// needed here. The skip path does not check it.
		/// </summary>
		private void ViewPager_PageScrolled(object sender, Android.Support.V4.View.ViewPager.PageScrolledEventArgs e)
		{
			if (viewPager.CurrentItem == 7 && showDash == 0)
			{
				ShowDashBoard();
			}
		}
	}
	/// <summary>
	/// Holds one drawable resource id; ImageID is a read-only view of the public field.
	/// </summary>
	public class HelpPage
	{
		public int imageId;

		public int ImageID => imageId;
	}
	/// <summary>
	/// Every instance points at the one static array rather than a copy, so the indexer and NumHelp
	/// both read the same eight entries.
	/// </summary>
	public class HelpCatalog
	{
		private HelpPage[] helpPages;

		private static HelpPage[] HelpPageBuiltInCatalog = new HelpPage[8]
		{
			new HelpPage
			{
				imageId = 2131165713
			},
			new HelpPage
			{
				imageId = 2131165714
			},
			new HelpPage
			{
				imageId = 2131165715
			},
			new HelpPage
			{
				imageId = 2131165716
			},
			new HelpPage
			{
				imageId = 2131165717
			},
			new HelpPage
			{
				imageId = 2131165718
			},
			new HelpPage
			{
				imageId = 2131165719
			},
			new HelpPage
			{
				imageId = 2131165720
			}
		};

		public HelpPage this[int i] => helpPages[i];

		public int NumHelp => helpPages.Length;

		public HelpCatalog()
		{
			helpPages = HelpPageBuiltInCatalog;
		}
	}
}
