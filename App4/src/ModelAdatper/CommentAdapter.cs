/*
 * Binds a list of Comment objects to chat-style rows in an Android list. GetView inflates a
 * CommentRow layout only when the list hands it no view to reuse, caches that row's child views in
 * a ViewHolderCom stored in the view's Tag, and then fills and aligns the row on every call. A
 * comment whose isMe equals the trackerId given to the constructor is drawn as the user's own:
 * right-aligned, with the outgoing background and no commenter name. Every other comment is
 * left-aligned with the name shown. Add appends to the same list the adapter reads, so the
 * caller's list and the adapter share state.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TrackViewShared.Model;
using Android.Util;
using Android.Graphics;


namespace App4.ModelAdatper
{
   public class CommentAdapter : BaseAdapter<Comment>
    {
        /// <summary>
        /// Held by reference, not copied; Count treats a null list as empty.
        /// </summary>
        private List<Comment> lstComments;
        private Activity context;
        /// <summary>
        /// Matched against each comment's isMe to pick the side and style of its row.
        /// </summary>
        private string trackerId;
        public CommentAdapter(List<Comment> comments, Activity ctx,string trackerId)
        {
            lstComments = comments;
            context = ctx;
            this.trackerId = trackerId;
        }
        public override global::TrackViewShared.Model.Comment this[int position]
        {
            get
            {
                return lstComments[position];
            }
        }

        public override int Count
        {
            get
            {
                if (lstComments == null)
                { 
                    return 0;
                }
                else {
                    return lstComments.Count;
                }
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderCom vh;
            global::TrackViewShared.Model.Comment item = this[position];

            LayoutInflater layoutInflater = context.LayoutInflater;
            // FindViewById runs only for newly inflated rows; recycled rows get their cached
            // holder back from Tag.
            if (convertView == null)
            {
                convertView = layoutInflater.Inflate(Resource.Layout.CommentRow, null);

                vh = CreateViewHolder(convertView);
                // Tag takes a Java.Lang.Object, which is why ViewHolderCom derives from it.
                convertView.Tag = vh;
            }
            else {
                vh = (ViewHolderCom)convertView.Tag;

            }

            bool isMe = false;

            // A null item.isMe counts as another commenter's. The comparison is an exact ordinal
            // string match against trackerId.
            if (string.Equals(item.isMe, trackerId)) {
                isMe = true;
                // Both branches set Visibility because a recycled row may still carry the state of
                // the comment it showed before.
                vh.txtcommentername.Visibility = ViewStates.Gone;
            }
            else{
                isMe = false;
                vh.txtcommentername.Visibility = ViewStates.Visible;
                vh.txtcommentername.Text = item.commenterName;
            }

            // Alignment, message and timestamp are set on every call, so nothing from a recycled
            // row survives.
            SetAlignment(vh, isMe);
            vh.txtMessage.Text=item.comment;
            vh.txtInfo.Text= item.dateTime;

         
            return convertView;
        }

        private ViewHolderCom CreateViewHolder(View v)
        {
            return new  ViewHolderCom 
            {
                txtMessage = v.FindViewById<TextView>(Resource.Id.txtMessage),
                content = v.FindViewById<LinearLayout>(Resource.Id.content),
                contentWithBG = v.FindViewById<LinearLayout>(Resource.Id.contentWithBackground),
                txtInfo = v.FindViewById<TextView>(Resource.Id.txtInfo),
                txtcommentername = v.FindViewById<TextView>(Resource.Id.txtcommentername)
            };
            
           
        }

        /// <summary>
        /// AddRule only adds rules, so each branch clears the opposite alignment rule. A recycled
        /// row then never holds both AlignParentLeft and AlignParentRight.
        /// </summary>
        private void SetAlignment(ViewHolderCom holder, bool isMe)
        {
            if (!isMe)
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.in_message_bg);

                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.contentWithBG.LayoutParameters = layoutParams;

                RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
                lp.AddRule(LayoutRules.AlignParentRight, 0);
                lp.AddRule(LayoutRules.AlignParentLeft);
                holder.content.LayoutParameters = lp;

                layoutParams = (LinearLayout.LayoutParams)holder.txtInfo.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.txtInfo.LayoutParameters = layoutParams;

            }
            else
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.out_message_bg);

                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Right;
                holder.contentWithBG.LayoutParameters = layoutParams;

                RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
                lp.AddRule(LayoutRules.AlignParentLeft, 0);
                lp.AddRule(LayoutRules.AlignParentRight);
                holder.content.LayoutParameters = lp;

                layoutParams = (LinearLayout.LayoutParams)holder.txtInfo.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Right;
                holder.txtInfo.LayoutParameters = layoutParams;
            }
            
        }

        /// <summary>
        /// Appends to the shared list without calling NotifyDataSetChanged, so the new comment
        /// appears only once that is called.
        /// </summary>
        public void  Add(Comment message)
        {
            lstComments.Add(message);

        }

    }

   /// <summary>
   /// Caches the five child views of one CommentRow so a recycled row skips the lookups.
   /// </summary>
   internal class ViewHolderCom : Java.Lang.Object
   {
       public TextView txtMessage { get; set; }
       public TextView txtInfo { get; set; }
       public LinearLayout content { get; set; }
       public LinearLayout contentWithBG { get; set; }

       public TextView txtcommentername { get; set; }
   }
}
