// Part of the device stand-in: shows a Xamarin.Forms page as text and taps its buttons and list rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    /// <summary>
    /// Register hooks a renderer that runs when the current activity is a FormsAppCompatActivity
    /// with a main page. The renderer expands the page through VisiblePages: the flyout's menu page
    /// comes before its detail page when the flyout is open, and navigation and multi pages give
    /// their current page. It then walks each page's logical children, skipping nested pages and
    /// hidden elements and not descending into list views. Names maps elements to the page's
    /// reflected field names. RowText builds a row's text by creating the item template's content
    /// with the item as its binding context. Tap and Row search the same walk through Named, and
    /// both return false when there is no Forms main page.
    /// </summary>
    public static class FormsScreen
    {
        public static void Register()
        {
            Program.Renderers.Add(activity => (activity as FormsAppCompatActivity)?.Application?.MainPage is Page root ? Describe(root) : null);
            Program.On("tap", Tap);
            Program.On("row", Row);
            Program.On("flyout", a =>
            {
                if (!(MainPage is MasterDetailPage flyout)) return false;
                flyout.IsPresented = !flyout.IsPresented;
                return true;
            });
        }

        static Page MainPage => (Host.Current as FormsAppCompatActivity)?.Application?.MainPage;

        /// <summary>The pages a person sees: the open flyout menu, then the page on top of the navigation stack.</summary>
        public static IEnumerable<Page> VisiblePages(Page page)
        {
            switch (page)
            {
                case MasterDetailPage flyout:
                    if (flyout.IsPresented) foreach (var p in VisiblePages(flyout.Master)) yield return p;
                    foreach (var p in VisiblePages(flyout.Detail)) yield return p;
                    break;
                case NavigationPage nav:
                    foreach (var p in VisiblePages(nav.CurrentPage)) yield return p;
                    break;
                case MultiPage<Page> multi:
                    foreach (var p in VisiblePages(multi.CurrentPage)) yield return p;
                    break;
                case null:
                    break;
                default:
                    yield return page;
                    break;
            }
        }

        public static string Describe(Page root)
        {
            var text = new StringBuilder();
            if (root is MasterDetailPage md) text.AppendLine("Flyout menu: " + (md.IsPresented ? "open" : "closed"));
            foreach (var page in VisiblePages(root))
            {
                text.AppendLine($"Page {page.GetType().Name} \"{page.Title}\"");
                var names = Names(page);
                foreach (var element in Walk(page)) Describe(element, names, text);
            }
            return text.ToString();
        }

        /// <summary>x:Name of each named element, read from the fields the XAML generator made.</summary>
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element e && !names.ContainsKey(e))
                    names[e] = field.Name;
            return names;
        }

        static IEnumerable<Element> Walk(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page || child is VisualElement hidden && !hidden.IsVisible) continue;
                yield return child;
                if (child is ItemsView<Cell> || child is ItemsView) continue;
                foreach (var e in Walk(child)) yield return e;
            }
        }

        static void Describe(Element element, Dictionary<Element, string> names, StringBuilder text)
        {
            string name = names.TryGetValue(element, out var n) ? " " + n : "";
            switch (element)
            {
                case Label label:
                    text.AppendLine($"  Label{name}: {label.Text}");
                    break;
                case Button button:
                    text.AppendLine($"  Button{name} \"{button.Text}\"");
                    break;
                case Entry entry:
                    text.AppendLine($"  Entry{name}: {entry.Text}");
                    break;
                case WebView web:
                    text.AppendLine($"  WebView{name}: {HtmlText(web.Source)}");
                    break;
                case Image image when name != "":
                    text.AppendLine($"  Image{name}: {(image.Source as FileImageSource)?.File}");
                    break;
                case ListView list:
                    text.AppendLine($"  ListView{name}: {Count(list.ItemsSource)} {(list.IsGroupingEnabled ? "groups" : "rows")}");
                    int g = 0;
                    foreach (var item in Items(list.ItemsSource))
                    {
                        if (list.IsGroupingEnabled)
                        {
                            text.AppendLine($"    group {g}: {(list.GroupHeaderTemplate != null ? RowText(list.GroupHeaderTemplate, item, list) : Bound(list.GroupDisplayBinding, item))}");
                            int i = 0;
                            foreach (var row in Items(item as IEnumerable)) text.AppendLine($"      [{g}.{i++}] {RowText(list.ItemTemplate, row, list)}");
                            g++;
                        }
                        else text.AppendLine($"    [{g++}] {RowText(list.ItemTemplate, item, list)}");
                    }
                    break;
                case ItemsView items:
                    text.AppendLine($"  {items.GetType().Name}{name}: {Count(items.ItemsSource)} items");
                    int k = 0;
                    foreach (var item in Items(items.ItemsSource)) text.AppendLine($"    [{k++}] {RowText(items.ItemTemplate, item, items)}");
                    break;
            }
        }

        static IEnumerable<object> Items(IEnumerable source) => source?.Cast<object>() ?? Enumerable.Empty<object>();

        static int Count(IEnumerable source) => Items(source).Count();

        static string Bound(BindingBase binding, object item)
        {
            if (!(binding is Binding b)) return item?.ToString();
            var holder = new Label { BindingContext = item };
            holder.SetBinding(Label.TextProperty, new Binding(b.Path));
            return holder.Text;
        }

        /// <summary>The texts a row shows: its template made for the item, as the list would.</summary>
        static string RowText(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, container);
            if (template == null) return item?.ToString();
            var content = template.CreateContent();
            if (content is BindableObject bindable) bindable.BindingContext = item;
            var parts = new List<string>();
            void Collect(object o)
            {
                switch (o)
                {
                    case TextCell cell:
                        parts.Add(cell.Text);
                        if (!string.IsNullOrEmpty(cell.Detail)) parts.Add(cell.Detail);
                        if (cell is ImageCell ic && ic.ImageSource is FileImageSource f) parts.Add(f.File);
                        break;
                    case ViewCell cell: Collect(cell.View); break;
                    case Label label: parts.Add(label.Text); break;
                    case Image image when image.Source is FileImageSource file: parts.Add(file.File); break;
                    case Layout layout: foreach (var child in layout.Children) Collect(child); break;
                }
            }
            Collect(content);
            return string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)).Select(p => p.Replace("\n", " ")));
        }

        static string HtmlText(WebViewSource source)
        {
            if (source is HtmlWebViewSource html)
            {
                var plain = Regex.Replace(Regex.Replace(html.Html ?? "", "<[^>]+>", " "), @"\s+", " ").Trim();
                return plain.Length > 160 ? plain.Substring(0, 160) + "..." : plain;
            }
            return (source as UrlWebViewSource)?.Url;
        }

        static IEnumerable<(Element element, string name)> Named(Page root)
        {
            foreach (var page in VisiblePages(root))
            {
                var names = Names(page);
                foreach (var e in Walk(page)) yield return (e, names.TryGetValue(e, out var n) ? n : null);
            }
        }

        static bool Tap(string[] args)
        {
            var root = MainPage;
            if (root == null) return false;
            var wanted = string.Join(" ", args);
            var button = Named(root).Where(x => x.element is Button b && (x.name == wanted || b.Text == wanted)).Select(x => (Button)x.element).FirstOrDefault()
                ?? throw new ArgumentException("No button " + wanted);
            ((IButtonController)button).SendClicked();
            return true;
        }

        static bool Row(string[] args)
        {
            var root = MainPage;
            if (root == null) return false;
            var lists = Named(root).Where(x => x.element is ListView).ToList();
            var list = (ListView)(args.Length > 1 ? lists.FirstOrDefault(x => x.name == args[0]).element : lists.FirstOrDefault().element)
                ?? throw new ArgumentException("No list " + args[0]);
            var index = args.Last();
            if (index.Contains('.'))
            {
                var gi = index.Split('.');
                list.NotifyRowTapped(int.Parse(gi[0]), int.Parse(gi[1]), null);
            }
            else list.NotifyRowTapped(int.Parse(index), null);
            return true;
        }
    }
}
