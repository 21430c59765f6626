/*
 * Shows one row per subscription, displaying the service plan name, and reuses any recycled row
 * view passed in.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;

namespace App4.ModelAdapter
{
    public class SubscriptionListAdapter : BaseAdapter<PersonSubscription>
    {
        private Activity context;
        private List<PersonSubscription> list;

        public SubscriptionListAdapter(Activity _context, List<PersonSubscription> _list)
            : base()
        {
            context = _context;
            list = _list;
        }

        public override PersonSubscription this[int position]
        {
            get
            {
                return list[position];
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
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                // Passing the parent with attachToRoot false lets the inflater apply the parent's
                // layout parameters without adding the row to it, which the list does itself.
                view = context.LayoutInflater.Inflate(Resource.Layout.category_item3, parent, false);
            }
            PersonSubscription category = this[position];
            // There is no holder, so the title view is looked up on every bind.
            view.FindViewById<TextView>(Resource.Id.title3).Text = category.servicePlanName;

            return view;
        }
    }
}
