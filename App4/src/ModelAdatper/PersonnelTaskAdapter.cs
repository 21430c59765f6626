/*
 * Renders a mixed list of TaskItem entries, where IsSection() tells section headers from tasks.
 * Every call inflates a fresh layout, either the header layout or the task row, and ignores
 * convertView, so nothing carries over from a recycled view. Task rows get a colour swatch, a name
 * shortened past a fixed length and struck through for status "C", a description, location text,
 * image and comment indicators, and a due-status text. Any exception while binding is logged and
 * swallowed, and the method returns whatever view it had reached, which may be the convertView
 * passed in.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using TrackViewShared.Model;
using Android.Graphics;
using Android.Provider;
using Android.Util;

using Android.App;
using Android.OS;


namespace App4.ModelAdatper
{
    public class PersonnelTaskAdapter : BaseAdapter<TaskItem>
    {
         private Context context;
        private LayoutInflater vi;
         private List<TaskItem> items;

         public PersonnelTaskAdapter(Context context, List<TaskItem> items)
         {
             this.context = context;
             this.items = items;
             // The inflater is fetched once from the context and reused by every GetView call.
             vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

         }

         public override TaskItem this[int position]
         {
            get { return items[position]; }
         }

         public override int Count
         {
             get { return items.Count; }
         }

         public override long GetItemId(int position)
         {
             return position;
         }

         public override View GetView(int position, View convertView, ViewGroup parent)
         {
             View view = convertView;

             try
             {
                 TaskItem item = this.items[position];
                 if (item != null)
                 {
                     // IsSection decides the cast below: true items are cast to
                     // PersonnelTaskSectionHeader, the rest to PersonnelTsk. An item of the wrong
                     // type makes the cast throw and lands in the catch.
                     if (item.IsSection())
                     {

                         PersonnelTaskSectionHeader sectionHeader = (PersonnelTaskSectionHeader)item;

                         view = vi.Inflate(Resource.Layout.Personneltasklistheadersection, null);
                         view.SetOnClickListener(null);
                         view.SetOnLongClickListener(null);
                         view.FindViewById<TextView>(Resource.Id.personnelTaskSectionHeaderTextView1).Text = sectionHeader.SectionHeader1;
                         view.FindViewById<TextView>(Resource.Id.personnelTaskSectionHeaderTextView2).Text = sectionHeader.SectionHeader2;
                     }
                     else
                     {
                         PersonnelTsk personnelTask = (PersonnelTsk)item;
                         view = vi.Inflate(Resource.Layout.PersonnelTaskListRow, null);

                         

                          TextView textViewTaskName    = view.FindViewById<TextView>(Resource.Id.Textview_PersonnelTaskListTaskName);
                          TextView textViewDescription = view.FindViewById<TextView>(Resource.Id.TextView_PersonnelTaskListDescription);
                          TextView textViewAddress = view.FindViewById<TextView>(Resource.Id.Textview_PersonnelTaskListTaskAddress);
                          ImageView imgColor = view.FindViewById<ImageView>(Resource.Id.ImageView_PersonnelTaskListColorCode);
                          // A null or empty colorCode falls back to grey "#808080"; a non-empty
                          // value that ParseColor cannot read throws and ends binding in the
                          // catch.
                          imgColor.SetColorFilter(Android.Graphics.Color.ParseColor(string.IsNullOrEmpty(personnelTask.colorCode) ? "#808080" : personnelTask.colorCode));


                          if (textViewTaskName != null)
                          {

                              if (string.IsNullOrEmpty(personnelTask.taskName))
                              {
                                  textViewTaskName.Text = "Untitled task";
                              }
                              else
                              {
                                  // Names of 45 characters or more keep their first 43 and get
                                  // "..." added, so a 50-character name shows as 46 characters.
                                  // The shortened name is written back into the model item, so
                                  // other readers see it too. Binding it again cuts it to the same
                                  // text, because its first 43 characters are unchanged.
                                  if (personnelTask.taskName.Length >= 45)
                                  {
                                      personnelTask.taskName = personnelTask.taskName.Substring(0, 43);
                                      personnelTask.taskName = personnelTask.taskName + "...";
                                  }
                                  textViewTaskName.Text = personnelTask.taskName;
                                  // Status "C" draws the name struck through; since the row is
                                  // freshly inflated, other statuses start with normal paint.
                                  if (personnelTask.taskStatus == "C"){
                                      textViewTaskName.PaintFlags = Android.Graphics.PaintFlags.StrikeThruText;
                                  }
                              }
                          }
                          if (textViewDescription != null)
                          {
                              textViewDescription.Text = personnelTask.taskListDesc;
                          }
                          if (textViewAddress != null) {
                              textViewAddress.Text = string.IsNullOrEmpty(personnelTask.locName) ? "Location not available" : personnelTask.locName;
                          }

                          // Only "Y" shows the indicator; any other value, null included, makes it
                          // Invisible, which keeps its space in the row where Gone would not.
                          if (personnelTask.hasImage == "Y") 
                          { 
                              view.FindViewById<ImageView>(Resource.Id.imgTask).Visibility = ViewStates.Visible;
                          }
                          else {
                              view.FindViewById<ImageView>(Resource.Id.imgTask).Visibility = ViewStates.Invisible;
                          }

                          if (personnelTask.comment_status == "Y")
                          {
                              view.FindViewById<ImageView>(Resource.Id.imgComments).Visibility = ViewStates.Visible;
                          }
                          else {
                              view.FindViewById<ImageView>(Resource.Id.imgComments).Visibility = ViewStates.Invisible;
                          }

                          TextView timeText = view.FindViewById<TextView>(Resource.Id.Textview_PersonnelTaskListTimerResult);
                          timeText.Text = personnelTask.taskDueStatus;

                    } 
                 }
             }
             catch(Exception ex)
             {
                 // Only the exception message goes to the debug log; the list keeps drawing the
                 // remaining rows.
                 Log.Debug("TrackView","PersonalAdapter::" + ex.Message);
             }
            
             return view;
         }

    }
}
