// Stand-in for Android's resource table: names and values of an app's resources, read from its Resource class and its embedded res/ files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
    /// <summary>
    /// An app assembly's resources: the ids come from its generated <c>Resource</c> class (nested Layout, Id,
    /// String, ...), the files from its embedded resources named <c>res/&lt;folder&gt;/&lt;file&gt;</c>.
    /// </summary>
    public class AppResources
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<Assembly, AppResources> all = new Dictionary<Assembly, AppResources>();

        readonly Assembly assembly;
        readonly Type resourceClass;
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        readonly Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();

        AppResources(Assembly assembly)
        {
            this.assembly = assembly;
            resourceClass = assembly.GetType(assembly.GetName().Name + ".Resource");
        }

        public static AppResources For(Assembly assembly)
        {
            lock (all)
            {
                if (!all.TryGetValue(assembly, out var r)) all[assembly] = r = new AppResources(assembly);
                return r;
            }
        }

        public bool HasResources => resourceClass != null;

        /// <summary>The name of a resource id of a kind (Layout, Id, String, Drawable, Color, ...), or null.</summary>
        public string Name(string kind, int id)
        {
            lock (names)
            {
                if (!names.TryGetValue(kind, out var map))
                {
                    map = new Dictionary<int, string>();
                    var nested = resourceClass?.GetNestedType(kind);
                    if (nested != null)
                        foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            map[(int)f.GetValue(null)] = f.Name;
                    names[kind] = map;
                }
                return map.TryGetValue(id, out var name) ? name : null;
            }
        }

        /// <summary>The id of a named resource, or 0.</summary>
        public int Id(string kind, string name)
        {
            var field = resourceClass?.GetNestedType(kind)?.GetField(name) ?? resourceClass?.GetNestedType(kind)?.GetField(name.Replace('.', '_'));
            return field == null ? 0 : (int)field.GetValue(null);
        }

        /// <summary>A file under res/, or null.</summary>
        public XDocument File(string folder, string name)
        {
            using (var stream = assembly.GetManifestResourceStream("res/" + folder + "/" + name + ".xml"))
                return stream == null ? null : XDocument.Load(stream);
        }

        public XDocument Manifest()
        {
            using (var stream = assembly.GetManifestResourceStream("AndroidManifest.xml"))
                return stream == null ? null : XDocument.Load(stream);
        }

        /// <summary>A value (string, color, dimen, ...) by name, from values-&lt;language&gt; first, then values.</summary>
        public string Value(string element, string name, string language)
        {
            foreach (var folder in string.IsNullOrEmpty(language) ? new[] { "values" } : new[] { "values-" + language, "values" })
            {
                Dictionary<string, string> map;
                lock (values)
                {
                    if (!values.TryGetValue(folder, out map))
                    {
                        map = new Dictionary<string, string>();
                        var names = assembly.GetManifestResourceNames().Where(n => n.StartsWith("res/" + folder + "/"));
                        foreach (var file in names)
                            using (var stream = assembly.GetManifestResourceStream(file))
                                foreach (var e in XDocument.Load(stream).Root.Elements())
                                    map[e.Name.LocalName + "/" + (string)e.Attribute("name")] = Unescape(e.Value);
                        values[folder] = map;
                    }
                }
                if (map.TryGetValue(element + "/" + name, out var value)) return value;
            }
            return null;
        }

        static string Unescape(string text) => text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
    }
}
