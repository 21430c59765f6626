// Stand-in for Android.Content.ComponentName: an app component by package and class name.
namespace Android.Content
{
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }

        public string PackageName { get; }
        public string ClassName { get; }
    }
}
