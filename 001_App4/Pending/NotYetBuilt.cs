// Placeholders, for the build only, of screens that the sign-in screens open but that are not compiled yet
// (later work brings each real file in and deletes its line here); Dashboard, Vehicle_Info_Init and
// RegisterUser are missing from the first commit. Each opens as an empty screen.
using Android.App;
using Android.Support.V7.App;

namespace App4.Screens
{
    [Activity] public class RegisterUser : AppCompatActivity { }
}
