/*
 * Backs an Android list view with a list of PersonForm entries, showing each entry's formName in a
 * row inflated from category_item1. The list view reads Count and the indexer, then calls GetView
 * per visible row, passing back old rows as convertView so they are reused rather than inflated
 * again.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using TrackViewShared.Model;


namespace App4.ModelAdapter
{
    /// <summary>
    /// Adapter listing form names only; no view holder is used.
    /// </summary>
    public class PickFormAdapter : BaseAdapter<PersonForm>
    {
        private Activity context;
        /// <summary>
        /// Stored by reference, so later changes the caller makes to this list change what Count
        /// and the indexer return.
        /// </summary>
        private List<PersonForm> list;

        public PickFormAdapter(Activity _context, List<PersonForm> _list)
            : base()
        {
            context = _context;
            list = _list;
        }

        public override PersonForm this[int position]
        {
            get
            {
                return this.list[position];
            }
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the id, so an entry's id changes if it moves within the
            // list.
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                // Inflating with parent and false uses the parent's layout params without
                // attaching the row.
                view = context.LayoutInflater.Inflate(Resource.Layout.category_item1, parent, false);
            }
            PersonForm category = this[position];
            // A reused row still shows its previous form name until this assignment overwrites it.
            view.FindViewById<TextView>(Resource.Id.title).Text = category.formName;
            return view;
        }
    }
}
