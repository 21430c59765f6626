// Stand-in for the device's picture plumbing: storage folders (the host's pictures folder), MediaStore, FileProvider, ContentResolver, EXIF orientation, Base64, StrictMode, and the camera and gallery requests the host answers with a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.StandIn;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>The shared folder of that type: the host user's pictures folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var pictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            if (string.IsNullOrEmpty(pictures)) pictures = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), type);
            return new Java.IO.File(pictures);
        }
    }

    /// <summary>No policy is checked on this device.</summary>
    public static class StrictMode
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public class VmPolicy : Java.Lang.Object
        {
            public class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        /// <summary>This device keeps no media index: the address names no table.</summary>
        public static class Images
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Files
        {
            public static class FileColumns
            {
                public const string Data = "_data";
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndexOrThrow(string columnName);
    }

    /// <summary>One row of named columns.</summary>
    class RowCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns, values;
        public RowCursor(string[] columns, string[] values) { this.columns = columns; this.values = values; }
        public bool MoveToFirst() => true;
        public string GetString(int columnIndex) => values[columnIndex];
        public int GetColumnIndexOrThrow(string columnName) => Array.IndexOf(columns, columnName) is int i && i >= 0 ? i : throw new ArgumentException("No column " + columnName);
    }
}

namespace Android.Util
{
    public enum Base64Flags { Default = 0 }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);

        /// <summary>Default flags wrap the text every 76 characters, as Android does.</summary>
        public static string EncodeToString(byte[] input, Base64Flags flags) =>
            Convert.ToBase64String(input, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n") + "\n";
    }
}

namespace Android.Media
{
    /// <summary>Reads the orientation tag of a JPEG file's EXIF block (0 when there is none).</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int orientation;

        public ExifInterface(string filename)
        {
            if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename);
            orientation = Orientation(File.ReadAllBytes(filename));
        }

        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation > 0 ? orientation : defaultValue;

        static int Orientation(byte[] d)
        {
            for (int i = 2; i + 4 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
            {
                if (d[i + 1] != 0xE1 || i + 10 >= d.Length || d[i + 4] != 'E' || d[i + 5] != 'x') continue;
                int t = i + 10;
                bool le = d[t] == 'I';
                int U16(int p) => le ? d[p] | d[p + 1] << 8 : d[p] << 8 | d[p + 1];
                int ifd = t + (le ? d[t + 4] | d[t + 5] << 8 | d[t + 6] << 16 | d[t + 7] << 24 : d[t + 4] << 24 | d[t + 5] << 16 | d[t + 6] << 8 | d[t + 7]);
                for (int n = 0, count = U16(ifd); n < count; n++)
                    if (U16(ifd + 2 + n * 12) == 0x0112) return U16(ifd + 2 + n * 12 + 8);
            }
            return 0;
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => ((Activity)context).CheckSelfPermission(permission);
    }

    /// <summary>Shares a file as content://AUTHORITY/PATH; the content resolver reads it back.</summary>
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath);
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Exception { }

    /// <summary>Opens file:// and content:// addresses of files on this device.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var text = uri.ToString();
            string path = text.StartsWith("content://") ? text.Substring(text.IndexOf('/', 10)) : uri.Path;
            return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(path);
        }

        /// <summary>A file's own address gives one row with its path (_data); there is no media index, so anything else gives null.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var text = uri.ToString();
            string path = text.StartsWith("content://") ? text.Substring(text.IndexOf('/', 10)) : text.StartsWith("file://") ? uri.Path : null;
            return path != null && File.Exists(path) ? new Android.Database.RowCursor(new[] { Android.Provider.MediaStore.Files.FileColumns.Data }, new[] { path }) : null;
        }
    }
}

namespace Android.StandIn
{
    /// <summary>Camera and gallery requests an activity made for a result; the host answers them with a picture file.</summary>
    public static class Pictures
    {
        public static readonly List<(Activity caller, Intent intent, int requestCode)> Requests = new List<(Activity, Intent, int)>();

        static Pictures() => Host.Resetting += Requests.Clear;

        internal static void Request(Activity caller, Intent intent, int requestCode)
        {
            if (requestCode >= 0 && caller != null && (intent.Action == Android.Provider.MediaStore.ActionImageCapture || intent.Action == Intent.ActionChooser)) Requests.Add((caller, intent, requestCode));
        }

        /// <summary>Answers the latest request: a camera writes the picture where the request asked (its output address);
        /// a gallery hands back the picture's own address.</summary>
        public static void Answer(string file)
        {
            if (!File.Exists(file)) throw new FileNotFoundException("No picture file " + file);
            if (Requests.Count == 0) throw new InvalidOperationException("No camera or gallery request is waiting");
            var (caller, intent, requestCode) = Requests[^1];
            Requests.RemoveAt(Requests.Count - 1);
            Intent data = null;
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var output = (Android.Net.Uri)intent.Extras.Get(Android.Provider.MediaStore.ExtraOutput);
                var text = output.ToString();
                var path = text.StartsWith("content://") ? text.Substring(text.IndexOf('/', 10)) : output.Path;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.Copy(file, path, true);
            }
            else data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file))));
            Host.Loop.PostDelayed(() => { if (Host.Activities.Contains(caller)) caller.PerformActivityResult(requestCode, Result.Ok, data); }, TimeSpan.Zero);
        }
    }
}
