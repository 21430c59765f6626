// Stand-in for the support library's SearchView (an action view in the app bar): the host types a query, which raises QueryTextChange.
using System;
using Android.Content;

namespace Android.Support.V7.Widget
{
    public class SearchView : Android.Views.ViewGroup
    {
        public SearchView(Context context) : base(context) { }

        public string Query { get; private set; } = "";

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public void SetSearchableInfo(Android.App.SearchableInfo searchable) { }

        /// <summary>The user types the query.</summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, query));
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
    public class SearchableInfo : Java.Lang.Object
    {
    }

    /// <summary>No activity on this device declares a searchable configuration.</summary>
    public class SearchManager : Java.Lang.Object
    {
        public SearchableInfo GetSearchableInfo(Android.Content.ComponentName componentName) => null;
    }
}
