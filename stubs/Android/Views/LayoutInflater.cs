// Stand-in for Android.Views.LayoutInflater: builds views from the app's layout XML, finding each view class by its tag and each id in the app's Resource class.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var app = context.Resources.App;
            // Here an unknown layout id throws ArgumentException, where Android throws
            // Resources.NotFoundException.
            var name = app.Name("Layout", resource) ?? throw new ArgumentException("No layout resource 0x" + resource.ToString("x"));
            var xml = app.File("layout", name) ?? throw new ArgumentException("No layout file " + name);
            var view = Build(xml.Root, app);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Build(XElement element, AppResources app)
        {
            if (element.Name.LocalName == "fragment") return Fragment(element, app);
            var type = ViewType(element.Name.LocalName) ?? throw new ArgumentException("No view class for <" + element.Name.LocalName + ">");
            var view = (View)Activator.CreateInstance(type, context);
            var ns = AppResources.AndroidNs;
            var id = (string)element.Attribute(ns + "id");
            if (id != null) view.Id = app.Id("Id", id.Substring(id.IndexOf('/') + 1));
            switch ((string)element.Attribute(ns + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            // Here a missing layout_width or layout_height counts as wrap_content, where Android's
            // inflater throws.
            view.LayoutParameters = new ViewGroup.LayoutParams(Size((string)element.Attribute(ns + "layout_width")), Size((string)element.Attribute(ns + "layout_height")));
            if (view is Android.Widget.TextView text)
            {
                text.Text = Text((string)element.Attribute(ns + "text"), app);
                text.Hint = Text((string)element.Attribute(ns + "hint"), app);
            }
            var background = (string)element.Attribute(ns + "background");
            // Only @drawable backgrounds are read here, and they become only a blank
            // GradientDrawable for a <shape> file or a blank Drawable otherwise; Android also
            // takes colour values and draws the real drawable.
            if (background != null && background.StartsWith("@drawable/"))
                view.Background = app.File("drawable", background.Substring(10))?.Root.Name.LocalName == "shape" ? new Android.Graphics.Drawables.GradientDrawable() : new Android.Graphics.Drawables.Drawable();
            view.ReadAttributes(element, app);
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Build(child, app));
            return view;
        }

        /// <summary>A &lt;fragment&gt;: the fragment class it names (by its Java name, matched on the class name) is made and added to the activity under the tag's id; in the layout it is an empty frame.</summary>
        View Fragment(XElement element, AppResources app)
        {
            var ns = AppResources.AndroidNs;
            var className = (string)element.Attribute(ns + "name");
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(Android.App.Fragment).IsAssignableFrom(t) && t.Name == className.Substring(className.LastIndexOf('.') + 1))
                ?? throw new ArgumentException("No fragment class " + className);
            var id = (string)element.Attribute(ns + "id");
            var frame = new Android.Widget.FrameLayout(context) { Id = app.Id("Id", id.Substring(id.IndexOf('/') + 1)) };
            ((Android.App.Activity)context).FragmentManager.BeginTransaction().Add(frame.Id, (Android.App.Fragment)Activator.CreateInstance(type), null).Commit();
            return frame;
        }

        /// <summary>A layout size in pixels: match_parent, wrap_content, or NNdp / NNpx.</summary>
        int Size(string value) =>
            value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
            : value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
            : (int)(float.Parse(value.TrimEnd('d', 'p', 'x'), System.Globalization.CultureInfo.InvariantCulture) * (value.EndsWith("dp") ? context.Resources.DisplayMetrics.Density : 1));

        string Text(string value, AppResources app) =>
            value != null && value.StartsWith("@string/") ? context.Resources.GetString(app.Id("String", value.Substring(8))) : value;

        internal static Type ViewType(string tag)
        {
            var android = typeof(View).Assembly;
            if (!tag.Contains('.'))
                return android.GetType("Android.Widget." + tag) ?? android.GetType("Android.Views." + tag);
            return android.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(t));
        }
    }
}
