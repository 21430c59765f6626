/*
 * Holds one gallery image entry: file and thumbnail names, keys and paths, a loaded bitmap, date
 * text, play mode and a download-start flag.
 */
namespace App4.AVLViewShared.Model
{
    public class GalleryImageItem
    {
        public string FileName { get; set; }

        public Android.Graphics.Bitmap Image { get; set; }

        public string FileDate { get; set; }

        public string FileKey { get; set; }

        public string FilePath { get; set; }

        public string ThumbFileName { get; set; }

        public string ThumbPath { get; set; }

        public string PlayMode { get; set; }

        public bool StartDownload { get; set; }

        public string FileThumbKey { get; set; }
    }
}
