// Stand-in for Android.Util (imported by the game's FormsApp; nothing in it is called yet).
namespace Android.Util
{
    public static class Log
    {
    }
}
