// Stand-in for Android.Net.Uri.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string text) => new Uri(text);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file?.AbsolutePath);

        /// <summary>
        /// Text that System.Uri cannot parse throws here, and percent escapes are kept; Android's
        /// getPath decodes them and does not throw.
        /// </summary>
        public string Path => text.StartsWith("file://") ? text.Substring(7) : new System.Uri(text).AbsolutePath;

        public override string ToString() => text;
    }
}

namespace Java.IO
{
    using System.Linq;

    public interface ISerializable { }

    public class FileNotFoundException : System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }

        public File(File parent, string name) { AbsolutePath = System.IO.Path.Combine(parent.AbsolutePath, name); }

        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        /// <summary>
        /// Returns true even when the directory already exists; Java's mkdirs then returns false.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        public bool IsDirectory => System.IO.Directory.Exists(AbsolutePath);
        public string[] List() => IsDirectory ? System.IO.Directory.GetFileSystemEntries(AbsolutePath).Select(System.IO.Path.GetFileName).ToArray() : null;
        public long Length() => System.IO.File.Exists(AbsolutePath) ? new System.IO.FileInfo(AbsolutePath).Length : 0;

        /// <summary>
        /// An empty directory is not deleted here and gives false, unlike Java.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath)) return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }

        /// <summary>A new empty file in the system's temporary folder.</summary>
        public static File CreateTempFile(string prefix, string suffix)
        {
            var file = new File(System.IO.Path.Combine(System.IO.Path.GetTempPath(), prefix + System.Guid.NewGuid().ToString("N") + suffix));
            System.IO.File.WriteAllBytes(file.AbsolutePath, System.Array.Empty<byte>());
            return file;
        }
        public override string ToString() => AbsolutePath;
    }
}
