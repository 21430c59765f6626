/*
 * Hosts the Xamarin.Forms app in a landscape, full-screen Android activity, and registers the
 * platform services the app needs in TinyIoCContainer.Current before loading it. It also acts as
 * IApp4Interface and runs the microphone permission flow. A justification dialog leads to a
 * runtime request, and the stored result handler then picks a retry dialog or a settings hint.
 * OnRequestPermissionsResult passes each result to the single pending handler, so only one
 * microphone request is tracked at a time.
 */
using App4.Core;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;

using System;

using Millipede.Core;
using Millipede.Droid;

using TinyIoC;

namespace App4.Droid
{
    /// <summary>
    /// The listed configuration changes are handled in place instead of recreating the activity, so
    /// turning between the two landscape sides keeps the running app.
    /// </summary>
    [Activity(
        Label = "Zany's Hospital",
        ConfigurationChanges = ConfigChanges.KeyboardHidden |
                                ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        MainLauncher=false,
        Icon = "@drawable/icon",
        ScreenOrientation = ScreenOrientation.SensorLandscape,
        Theme = "@style/AppTheme.FullScreen",
        HardwareAccelerated = false
    )]
    public class FormsActivity : FormsAppCompatActivity, IApp4Interface
    {
        /// <summary>
        /// Kept so OnBackPressed can offer the back key to the app first; it stays null until
        /// OnCreate builds it.
        /// </summary>
        private FormsApp app;
        private readonly string[] MicrophonePermissions =
        {
            Android.Manifest.Permission.RecordAudio
        };

        const int RequestMicrophoneCode = 1;
        /// <summary>
        /// Callback for the one outstanding microphone request. Each RequestMicrophonePermission
        /// call replaces it, and the result handler clears it before invoking it.
        /// </summary>
        private PremissionRequestHandler OnRequestMicrophoneResult;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Window.DecorView.SetBackgroundColor(Android.Graphics.Color.DarkGray);
            SetFullScreenImmersive();
            
            // Forms must be initialised before FormsApp is constructed and before LoadApplication
            // runs.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            if(ActionBar != null) 
            {
                ActionBar.Hide();
            }

            app = new FormsApp();

            // Services go into the shared container before LoadApplication, so the app's code can
            // resolve them once it starts.
            var ioc = TinyIoCContainer.Current;
            ioc.Register<IHttpQueryFactory>(new HttpQueryFactory());
            ioc.Register<IAppInterface>(app);
            ioc.Register<TK421.ITK421ResourceLoader, TK421ResourceLoader>();
            ioc.Register<ISystemLimits>(new SystemLimits());

            var audioEngine = new AudioEngine();
            // The same AudioEngine instance is registered under both its interface and its
            // concrete type, so either lookup yields one shared engine.
            ioc.Register<IAudioEngine>(audioEngine);
            ioc.Register<AudioEngine>(audioEngine);

            ioc.Register<IApp4Interface>(this);
            ioc.Register<IMicrophone>(new Microphone());
            ioc.Register<IUserSettings>(new UserSettings());
            ioc.Register<Camera>(new Camera());

            #pragma warning disable CS0618
            // The justification dialog appears on each launch that lacks the permission.
            // LoadApplication still runs at once, because showing a dialog does not block.
            if (!this.HasMicriphonePermission())
            {
                ShowMicrophonePermissionsJustification();
            }

            LoadApplication(app);
        }

        protected override void OnResume() 
        {
            // Reapplied on every resume so the activity is full screen again whenever it returns
            // to the foreground.
            SetFullScreenImmersive();
            base.OnResume();
        }

        public void SetFullScreenImmersive()
        {
            // The three flags combine to 2 | 4 | 4096 = 4102. They hide the navigation and status
            // bars, while a swipe reveals them only briefly.
            Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility) (
                1 << 1 /* View.SYSTEM_UI_FLAG_HIDE_NAVIGATION */ | 
                1 << 2 /* View.SYSTEM_UI_FLAG_FULLSCREEN */ |
                1 << 12 /* View.SYSTEM_UI_FLAG_IMMERSIVE_STICKY */
            );
        }

        /// <summary>
        /// Whatever the request code, a media-scan broadcast is sent for Camera.file so the saved
        /// file can show up in the device's media index.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            var imgFileIntent = new Android.Content.Intent(Android.Content.Intent.ActionMediaScannerScanFile);
            imgFileIntent.SetData(Android.Net.Uri.FromFile(Camera.file));
            SendBroadcast(imgFileIntent);
        }

        public bool HasMicriphonePermission()
        {
            #pragma warning disable CS0618
            
            // Before API 23, permissions are granted at install time, so no runtime check is
            // needed.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
            {
                return true;
            }

            if(CheckSelfPermission(Android.Manifest.Permission.RecordAudio) == Permission.Granted)
            {
                return true;
            }

            return false;
        }
        
        public void PresentMicrophonePermissionInstructions()
        {
            ShowMicrophonePermissionInstructions();
        }

        public void ShowMicrophonePermissionsJustification()
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Allow microphone access");
            alert.SetMessage("This game requires microphone access to support a voice-changing feature.");
            alert.SetNeutralButton("Got it!", (senderAlert, args) => 
            {
                // Runs only after the system dialog returns. A denial leads to another plea while
                // the system still allows a rationale; otherwise it leads to the settings
                // instructions.
                var handler = new PremissionRequestHandler((bool result) => 
                {
                    if(!result)
                    {
                        if (this.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.RecordAudio))
                        {
                            ShowMicrophonePermissionsSecondChanceRequest();
                        }
                        else 
                        {
                            ShowMicrophonePermissionInstructions();
                        }
                    }
                });

                RequestMicrophonePermission(handler);
            });
            alert.Show();
        }

        public void ShowMicrophonePermissionsSecondChanceRequest() 
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Are you sure?");
            alert.SetMessage("Denying this permission will prevent the game's voice-changing feature from working. "+
                "You can grant this permission at any time in Settings."
            );
            alert.SetPositiveButton("Allow", (senderAlert, args) => 
            {
                // The result is not examined here; the next dialog depends only on whether a
                // rationale should still be shown.
                var handler = new PremissionRequestHandler((bool result) => 
                {
                    if (this.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.RecordAudio))
                    {
                        ShowMicrophonePermissionsSecondChanceRequest();
                    }
                    else 
                    {
                        ShowMicrophonePermissionInstructions();
                    }
                });

                RequestMicrophonePermission(handler);
            });
            alert.SetNegativeButton("Deny", (senderAlert, args) => 
            {
                //do nothing
            });

            alert.Show();
        }

        public void ShowMicrophonePermissionInstructions() 
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Microphone access required");
            alert.SetMessage("This game requires microphone permissions to support a voice-changing feature. "+
                "You can grant this permission at any time in Settings."
            );
            alert.SetNeutralButton("Got it!", (senderAlert, args) => 
            {
                var handler = new PremissionRequestHandler((bool result) => 
                {
                    //do nothing
                });
                RequestMicrophonePermission(handler);
            });
            alert.Show();
        }

        public void RequestMicrophonePermission(PremissionRequestHandler onResult)
        {
            OnRequestMicrophoneResult = onResult;
            RequestPermissions(MicrophonePermissions, RequestMicrophoneCode);
        }
        
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) 
        {
			switch(requestCode) 
            {
				case RequestMicrophoneCode: 
                    // Reading and clearing the handler before calling it lets the handler start a
                    // new request whose callback is stored without being wiped. An empty
                    // grantResults, as on a cancelled request, counts as denied.
                    var cb = OnRequestMicrophoneResult;
                    OnRequestMicrophoneResult = null;
                    cb?.Invoke(grantResults.Length > 0 && grantResults[0] == Permission.Granted);
                    break;
                        
				default: 
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
					break;
			}
		}

        public override void OnBackPressed()
        {
            // Unless the app consumes back, the task moves to the background instead of the
            // activity finishing.
            if(app == null || !app.HandleBackPressed())
            {
                MoveTaskToBack(true);
            }
        }
    }
}
