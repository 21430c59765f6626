/*
 * Lists FormSelect items as plain text rows showing each Value, with no selection state kept by
 * the adapter.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using System.Collections.Generic;

namespace App4.ModelAdapter
{
    public class FormSingleSelectionAdapter : BaseAdapter<FormSelect>
    {
        Activity context;
        List<FormSelect> list;

        public FormSingleSelectionAdapter(Activity _context, List<FormSelect> _list)
        {
            context = _context;
            list = _list;
        }

        public override FormSelect this[int position]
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
            // The row id is the position, so ids change when items move.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = convertView;

            if (item == null)
            {
                // Inflated only when there is no view to reuse, with the list as parent but not
                // attached, so the list's layout parameters apply.
                item = context.LayoutInflater.Inflate(Resource.Layout.stageselect3, parent, false);
            }

            FormSelect obj = this[position];
            // The text view is found again on each bind; no holder is cached.
            TextView name = item.FindViewById<TextView>(Resource.Id.stageselect2);
            name.Text = obj.Value;
            
            return item;
        }
    }
}
