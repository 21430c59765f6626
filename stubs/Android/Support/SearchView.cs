// Stand-in for the support library's SearchView: a query field that reports each change of its text.
using System;
using Android.Content;

namespace Android.Support.V7.Widget
{
    public class SearchView : Android.Widget.LinearLayout
    {
        public SearchView(Context context) : base(context) { }

        public string Query { get; private set; } = "";

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public void SetSearchableInfo(Android.App.SearchableInfo searchable) { }

        /// <summary>The user types a query.</summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }
    }
}

namespace Android.App
{
    /// <summary>The app declares no searchable activities, so there is no searchable info to give.</summary>
    public class SearchManager : Java.Lang.Object
    {
        public SearchableInfo GetSearchableInfo(Android.Content.ComponentName componentName) => null;
    }

    public class SearchableInfo : Java.Lang.Object
    {
    }
}
