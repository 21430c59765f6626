// Stand-in for the Android support library's AppCompatActivity.
namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
