namespace App4.Utils
{
    /// <summary>
    /// Image cache handed to the TrackView image downloads; no member of it is called.
    /// </summary>
    public class ImageManager
    {
    }
}
