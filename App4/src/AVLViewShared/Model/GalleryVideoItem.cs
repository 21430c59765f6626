/*
 * Carries the same ten members as GalleryImageItem: file and thumbnail names, keys and paths, a
 * bitmap, date text, play mode and download flag.
 */
namespace App4.AVLViewShared.Model
{
    public class GalleryVideoItem
    {
        public string FileName { get; set; }

        public string FileThumbKey { get; set; }

        public Android.Graphics.Bitmap Image { get; set; }

        public string FileDate { get; set; }

        public string FileKey { get; set; }

        public string FilePath { get; set; }

        public string ThumbFileName { get; set; }

        public string ThumbPath { get; set; }

        public string PlayMode { get; set; }

        public bool StartDownload { get; set; }
    }
}
