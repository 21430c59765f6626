/*
 * Single-choice list of scope labels, each shown with an icon and a checkbox. selectedPosition is
 * the only selection state and starts at the scope passed to the constructor. GetView checks only
 * the row whose position equals it. Each checkbox's click listener rewrites it and calls
 * NotifyDataSetChanged, so every visible row redraws with at most one box checked.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.Views;

namespace App4.ModelAdatper
{
    public class FilterTaskScopeAdater : BaseAdapter<string> {
        public int selectedPosition { get; set;}
         private  string[] items;
         private Android.Content.Context  context;
         private int scope;


         public FilterTaskScopeAdater(Activity context, string[] items,int scope)
         {
             this.selectedPosition = 0;
             this.context = context;
             this.items = items;
             // The scope argument becomes the initially checked row; 0 checks the first item.
             this.selectedPosition = scope;
         
         }

         public override long GetItemId(int position)
         {
             return position;
         }

         public override string this[int position]
         {
             get { return items[position]; }
         }

         public override int Count
         {
             get { return items.Length; }
         }

         public override View GetView(int position,View convertView, ViewGroup parent)
         {
             LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
             View row=convertView;
             if (row == null) { 
                  row = vi.Inflate(Resource.Layout.FilterTaskList, null);
             }
            row.FindViewById<TextView>(Resource.Id.txtListTaskName).Text = items[position];

             // Row 0 gets the map icon and every other row the generic icon; both branches set an
             // image so a recycled row never keeps the wrong one.
             if (position == 0)
             {
                  row.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageResource(Resource.Drawable.Map_widget);
             }
             else
             {
                 row.FindViewById<ImageView>(Resource.Id.imgIcon).SetImageResource(Resource.Drawable.All_32x32);
             }

             CheckBox checkBox = row.FindViewById<CheckBox>(Resource.Id.chkCheckbox);
             checkBox.Tag = position;
             checkBox.Checked = position == selectedPosition;
             // A new listener on each bind replaces the one a recycled checkbox held, so its
             // position always matches the row now shown.
             checkBox.SetOnClickListener(new CheckedChangeListner(this,position));

             return row;
            
         }

 
    }
     
        /// <summary>
        /// Click handler tying one checkbox to one position of a FilterTaskScopeAdater; tapping row
        /// 2 while row 0 is selected sets selectedPosition to 2, and the redraw unchecks row 0.
        /// </summary>
        class CheckedChangeListner : Java.Lang.Object,Android.Views.View.IOnClickListener
        {
            FilterTaskScopeAdater itsAdapt;
            int pos;
            public CheckedChangeListner(FilterTaskScopeAdater adpt,int position) {
                itsAdapt = adpt;
                pos = position;
            
            }
            public void Dispose() { 
            
            }
            public void OnClick(View v)
            {
                bool checkBoxResult=((CheckBox)v).Checked;
                if (checkBoxResult)
                {
                    itsAdapt.selectedPosition = pos;
                }
                else {
                    // Unchecking the selected row leaves nothing selected, because -1 matches no
                    // position.
                    itsAdapt.selectedPosition = -1;
                }
                itsAdapt.NotifyDataSetChanged();
                
            }
     

        }
}
