/*
 * Shows a list of personnel with a name, a connection-status image, an avatar and a checkbox, and
 * keeps the ids and first names of the people ticked. The constructor seeds those selections from
 * items already marked IsChecked. GetView binds each row from the item at its position and
 * attaches a click listener built with the adapter and that position. GetRoundedRectBitmap shapes
 * the default avatar used when a person has no image.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App4;
using App4.TrackViewShared.Model;

namespace App4.ModelAdapter
{
    public class AssigneeSelectionAdapter : BaseAdapter<PersonnelList>
    {

        Activity context;
        public List<PersonnelList> lstAssignee;
        bool[] itemChecked;
        /// <summary>
        /// Filled in step with SelectedPersonNames by the same constructor loop, so index i of both
        /// lists refers to the same person.
        /// </summary>
        public List<long> SelectedPersonIds;
        public List<string> SelectedPersonNames;
        public string lastStage;

        public AssigneeSelectionAdapter(Activity ctx, List<PersonnelList> listAssignee)
        {
            this.context = ctx;
            this.lstAssignee = listAssignee;
            itemChecked = new bool[lstAssignee.Count];
            SelectedPersonIds = new List<long>();
            SelectedPersonNames = new List<string>();
            foreach (PersonnelList r in listAssignee) {
                if (r.IsChecked == true)
                {
                    SelectedPersonIds.Add(r.personId);
                    SelectedPersonNames.Add(r.firstName);
                }
            }
        }
        public override PersonnelList this[int position]
        {
            get { return lstAssignee[position]; }
        }

        public override int Count { get { return lstAssignee.Count; } }

        public PersonnelList GetPersonnel(int position)
        {
            return lstAssignee[position];
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            ViewHolderAssignee holder = null;
            LayoutInflater inflater = this.context.LayoutInflater;

            try
            {
                // A row is inflated only when there is no view to recycle; the holder stored in
                // Tag lets a recycled row skip the FindViewById lookups.
                if (convertView == null)
                {

                    convertView = inflater.Inflate(Resource.Layout.TeamList1, null);
                    holder = new ViewHolderAssignee();
                    holder.txtAssignee = convertView.FindViewById<TextView>(Resource.Id.txtAssignee);
                    holder.ImgPersonnel = convertView.FindViewById<ImageView>(Resource.Id.imgPersonnel);
                    holder.ImgPersonnelb = convertView.FindViewById<ImageView>(Resource.Id.imgPersonnelb);
                    holder.ck1 = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
                    convertView.Tag = holder;


                }
                else
                {
                    holder = (ViewHolderAssignee)convertView.Tag;
                }
                PersonnelList r = this[position];
                holder.txtAssignee.Text = r.firstName;
                // The checkbox carries the person's id in its Tag and shows the item's IsChecked
                // flag, so a recycled row reflects the item now at this position.
                holder.ck1.Tag = r.personId;
                holder.ck1.Checked = r.IsChecked;
                // Only "Y" (yellow) and "N" (green) change the status image; any other value,
                // including null, leaves the image the view already had.
                if ((r.disconnected == "Y"))
                {
                    holder.ImgPersonnelb.SetImageResource(Resource.Drawable.Yellow);
                }

                else if ((r.disconnected == "N"))
                {
                    holder.ImgPersonnelb.SetImageResource(Resource.Drawable.Green);
                }

                if (r.image != null)
                {
                    holder.ImgPersonnel.SetImageBitmap(r.image);
                }
                else
                {
                    try
                    {

                        // With no person image, the bundled default avatar is decoded, scaled to
                        // 100 by 100 pixels and rounded; any failure here is swallowed and the
                        // avatar keeps its earlier bitmap.
                        Bitmap resizedbitmap = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource
                            (context.Resources, Resource.Drawable.man_male), 100, 100, true);

                        Bitmap roundbmap = GetRoundedRectBitmap(resizedbitmap, 100);
                        holder.ImgPersonnel.SetImageBitmap(roundbmap);
                        GC.Collect();
                    }
                    catch (Exception e) {
                    
                    }

                }

                // A fresh listener is attached on every bind so it receives this row's current
                // position rather than one from an earlier bind.
                holder.ck1.SetOnClickListener(new CheckedChangeListner2Assignee(this, position));


            }

            catch (Exception ee)
            {

                Console.WriteLine(ee.Message);
            }

            return convertView;
        }



        // custom user rounded square bitmap

        public static Bitmap GetRoundedRectBitmap(Bitmap bitmap, int pixels)
        {



            // The output is ARGB_8888 and the same size as the input, so its corners can stay
            // transparent; if creating it throws, the method returns null.
            Bitmap output = null;

            try
            {
                output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(output);
                Paint paint = new Paint();
                Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
                RectF rectF = new RectF(rect);
                paint.AntiAlias = true;
                canvas.DrawARGB(0, 0, 0, 0);
                paint.Color = Color.Green;
                // The rounded rectangle, with 100-pixel corner radii, acts as a mask: SrcIn then
                // keeps the source bitmap only where the mask was drawn.
                canvas.DrawRoundRect(rectF, 100, 100, paint);
                paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
                canvas.DrawBitmap(bitmap, rect, rect, paint);
                
                GC.Collect();
            }
            catch (Exception e)
            {
            }

            return output;

        }


    }



}
