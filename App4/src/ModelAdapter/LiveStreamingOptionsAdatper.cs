/*
 * Two list adapters for Choice items. Each row shows the choice text and a border strip whose
 * visibility depends on the choice's Id; the second adapter also shows an icon per Id. Both find a
 * row's child views once at inflation, store them in the row's Tag, and read them back when
 * Android hands a recycled row in. Because rows are recycled, an Id that sets no visibility leaves
 * the border as the previous bind left it.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using App4.Screens;
using System.Collections.Generic;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using System;
using App4.AVLViewShared.Model;

namespace App4.ModelAdapter
{
    public class LiveStreamingOptionsAdatper : BaseAdapter<Choice>
    {
        Activity context;

        /// <summary>
        /// May be null, in which case Count reports zero.
        /// </summary>
        List<Choice> generalModelList = null;

        public LiveStreamingOptionsAdatper(Activity context, List<Choice> list)
        {
            this.context = context;
            this.generalModelList = list;

        }

        public override View
            GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LiveStreamingOptionsAdatperViewHolder holderView = null;

            // First use of a row: inflate it, look up its children and store them in Tag, so later
            // binds skip the lookups.
            if (view == null)
            {
                holderView = new LiveStreamingOptionsAdatperViewHolder();
                view = context.LayoutInflater.Inflate(Resource.Layout.row_item_choice, parent, false);
                holderView.Title = view.FindViewById<TextView>(Resource.Id.titleChoice);
                holderView.LinLayBorder = view.FindViewById<LinearLayout>(Resource.Id.linlay_border);
                view.Tag = holderView;
            }
            else {
                // A recycled row carries the holder stored in its Tag when it was first inflated.
                holderView = view.Tag as LiveStreamingOptionsAdatperViewHolder;
            }

            holderView.Title.Text = generalModelList[position].ChoiceString;

            // Id 1 shows the border, Id 3 hides it, and Id 2 hides it only when the list has
            // exactly two entries. Example: [Id1, Id2] gives visible then hidden; in [Id1, Id2,
            // Id3] the Id 2 row keeps whatever state its recycled view had.
            if (generalModelList[position].Id == 1)
            {
                holderView.LinLayBorder.Visibility = ViewStates.Visible;
            }
            if (generalModelList[position].Id == 2)
            {
                if (generalModelList.Count == 2)
                {
                    holderView.LinLayBorder.Visibility = ViewStates.Invisible;
                }
            }
            
            else if (generalModelList[position].Id == 3)
            {
                holderView.LinLayBorder.Visibility = ViewStates.Invisible;
            }

                return view;
        }

        /// <summary>
        /// Requires a non-null list and an in-range position.
        /// </summary>
        public override Choice this[int position]
        {
            get { return generalModelList[position]; }
        }

        public override int Count
        {
            get
            {
                if (generalModelList == null)
                {
                    return 0;
                }
                return generalModelList.Count;
            }
        }

        /// <summary>
        /// The position doubles as the item id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so it can be assigned to View.Tag.
    /// </summary>
    internal class LiveStreamingOptionsAdatperViewHolder : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public LinearLayout LinLayBorder { get; set; }

    }

    /// <summary>
    /// Same pattern as the adapter above, but its row layout adds an icon that is chosen together
    /// with the border by Id.
    /// </summary>
    public class LiveStreamingOptionsAdatper2 : BaseAdapter<Choice>
    {
        Activity context;

        List<Choice> generalModelList = null;

        public LiveStreamingOptionsAdatper2(Activity context, List<Choice> list)
        {
            this.context = context;
            this.generalModelList = list;

        }

        public override View
            GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LiveStreamingOptionsAdatperViewHolder2 holderView = null;

            LayoutInflater inflater = context.LayoutInflater;

            if (view == null)
            {
                holderView = new LiveStreamingOptionsAdatperViewHolder2();
                view = inflater.Inflate(Resource.Layout.row_item_choice2, parent, false);
                holderView.Title = view.FindViewById<TextView>(Resource.Id.titleChoice);
                holderView.TitleImage = view.FindViewById<ImageView>(Resource.Id.imgChoice);
                holderView.LinLayBorder = view.FindViewById<LinearLayout>(Resource.Id.linlay_border);
                view.Tag = holderView;
            }
            else {
                holderView = view.Tag as LiveStreamingOptionsAdatperViewHolder2;
            }

            holderView.Title.Text = generalModelList[position].ChoiceString;

            // Ids 1 to 3 show the border and Id 4 hides it. Ids outside 1 to 4 change neither icon
            // nor border, so a recycled row keeps the previous item's.
            if (generalModelList[position].Id == 1)
            {
                holderView.TitleImage.SetImageResource(Resource.Drawable.img_microphone);
                holderView.LinLayBorder.Visibility = ViewStates.Visible;
            }

           else if (generalModelList[position].Id == 2)
            {
                holderView.TitleImage.SetImageResource(Resource.Drawable.img_basic_camera);
                holderView.LinLayBorder.Visibility = ViewStates.Visible;
            }
              
            else if (generalModelList[position].Id == 3)
            {
                holderView.TitleImage.SetImageResource(Resource.Drawable.camera_svgrepo_com_1);
                    holderView.LinLayBorder.Visibility = ViewStates.Visible;
            }
            else if (generalModelList[position].Id == 4)
            {
                holderView.TitleImage.SetImageResource(Resource.Drawable.img_premium_camera);
                holderView.LinLayBorder.Visibility = ViewStates.Invisible;
            }


            return view;
        }

        public override Choice this[int position]
        {
            get { return generalModelList[position]; }
        }

        public override int Count
        {
            get
            {
                if (generalModelList == null)
                {
                    return 0;
                }
                return generalModelList.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }
    }
    /// <summary>
    /// Holder for the second adapter, adding the icon view to the text and border.
    /// </summary>
    public class LiveStreamingOptionsAdatperViewHolder2 : Java.Lang.Object
    {
        public TextView Title { get; set; }
        public ImageView TitleImage { get; set; }
        public LinearLayout LinLayBorder { get; set; }

    }
}
