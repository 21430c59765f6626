/*
 * Lists a task's attached forms for the admin view. Each title is the attacher's name prefixed to
 * the form name. A first-letter badge is colored at random from a fixed palette, and recycled row
 * views are reused.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using TrackViewShared.Model;

namespace App4.ModelAdapter
{
    public class TaskAttachedFormAdapterAdmin : BaseAdapter<PersonForm>
    {
        private Activity context;
        private List<PersonForm> list;

        string[] RandomColors = { "#e75177", "#c0e6f1", "#0078ad", "#f38725", "#ffbe00" };

        public TaskAttachedFormAdapterAdmin(Activity _context, List<PersonForm> _list)
            : base()
        {
            context = _context;
            list = _list;
        }

        public override PersonForm this[int position]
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
                view = context.LayoutInflater.Inflate(Resource.Layout.category_item4, parent, false);
            }

            PersonForm personForm = this[position];

            // The empty string is written back into the PersonForm item itself, so the caller's
            // object changes too.
            if (String.IsNullOrEmpty(personForm.attachedBy))
            {
                personForm.attachedBy = "";
            }

            // The values are joined with no separator, so attachedBy "ab" and formName "Form"
            // display as "abForm".
            view.FindViewById<TextView>(Resource.Id.title4).Text = personForm.attachedBy + personForm.formName;
            // The badge uses formName only, not attachedBy. An empty formName makes Substring
            // throw.
            view.FindViewById<TextView>(Resource.Id.letter).Text = personForm.formName.Substring(0, 1).ToUpper();

            var drawable = (GradientDrawable)view.FindViewById<TextView>(Resource.Id.letter).Background;
            // The cast needs a GradientDrawable background. A fresh Random per bind picks an index
            // from 0 to 4.
            drawable.SetColor((int)Android.Graphics.Color.ParseColor(RandomColors[new Random().Next(0, RandomColors.Length)]));

            return view;
        }
    }
}
