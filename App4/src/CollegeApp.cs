using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App4
{
	/// <summary>
	/// The college guide: the menu page with the home page as its detail.
	/// </summary>
	public class CollegeApp : Xamarin.Forms.Application
	{
		public CollegeApp()
		{
			MainPage = new Page1();
		}
	}

	[Activity(Label = "College Guide", MainLauncher = true)]
	public class CollegeActivity : FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Forms.Init(this, savedInstanceState);
			LoadApplication(new CollegeApp());
		}
	}
}
