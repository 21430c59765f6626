/*
 * Shows a fullscreen landscape splash, launches the Forms activity when started, and closes itself
 * eight seconds later.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using System.Threading.Tasks;

namespace App4.Droid
{
    [Activity(Label = "Zany's Hospital", MainLauncher = true, Icon = "@drawable/icon", HardwareAccelerated = false, Theme ="@style/SplashTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.SensorLandscape)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Hides the status and navigation bars before the splash becomes visible.
            SetFullScreenImmersive();
        }

        protected  override async void OnStart()
        {
            base.OnStart();
            Intent intent = new Intent(this, typeof(FormsActivity));
            intent.SetFlags(ActivityFlags.NoAnimation);
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            // Waits eight seconds without blocking the UI thread, then finishes the splash.
            await Task.Delay(8000);
            Finish();
        }

        public void SetFullScreenImmersive()
        {
            // SystemUiVisibility is typed as StatusBarVisibility, so the combined SystemUiFlags
            // must be cast; ImmersiveSticky lets a swipe show the bars only briefly.
            Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)(Android.Views.SystemUiFlags.HideNavigation | Android.Views.SystemUiFlags.Fullscreen | Android.Views.SystemUiFlags.ImmersiveSticky);
        }
    }
}
