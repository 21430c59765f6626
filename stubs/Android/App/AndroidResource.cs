// Stand-in for Android.Resource: the framework's own resource ids the apps name.
namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            /// <summary>The action bar's Home/Up button.</summary>
            public const int Home = 16908332;
        }

        public static class Layout
        {
            /// <summary>A list row with one line of text.</summary>
            public const int SimpleListItem1 = 17367043;
        }
    }
}
