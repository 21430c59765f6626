// Stand-in for Android.OS.IParcelable: objects an Intent can carry as extras.
namespace Android.OS
{
    public interface IParcelable
    {
    }
}
