// Stand-in for Android.Widget.AutoCompleteTextView: a field that holds its suggestions' adapter.
using System;
using Android.Content;

namespace Android.Widget
{
    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
    }
}
