// Stand-in for Android.Runtime.ResourceIdManager, which the generated Resource designers call.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Fixes up library resource ids on Android; the stand-in's ids are final as generated.</summary>
        public static void UpdateIdValues() { }
    }
}
