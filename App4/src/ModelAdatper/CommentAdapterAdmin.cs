/*
 * Binds Comment objects to chat bubble rows inflated from CommentRow. GetView either reuses the
 * ViewHolderComAdmin cached in a recycled row's Tag or inflates a new row and caches one. It then
 * decides ownership by comparing isMe with userId, sets the name's visibility, lets SetAlignment
 * pick the side and background, and fills in the message and time text. The adapter keeps the
 * caller's list reference rather than a copy, so Count, the indexer and Add all read and change
 * that same list.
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
   /// <summary>
   /// Same bubble binding as CommentAdapter, except that own comments are matched against userId.
   /// </summary>
   public class CommentAdapterAdmin : BaseAdapter<Comment>
   {
       /// <summary>
       /// Stored as passed. Changes the caller makes to this list later show up here on the next
       /// refresh.
       /// </summary>
       private List<Comment> lstComments;
       private Activity context;
       /// <summary>
       /// string.Equals(null, null) is true, so with a null userId, comments whose isMe is null are
       /// treated as own.
       /// </summary>
       private string userId;
       public CommentAdapterAdmin(List<Comment> comments, Activity ctx, string userId)
        {
            lstComments = comments;
            context = ctx;
            this.userId = userId;
        }
        public override global::TrackViewShared.Model.Comment this[int position]
        {
            get
            {
                // An out-of-range position throws from List<T>.
                return lstComments[position];
            }
        }

        public override int Count
        {
            get
            {
                // A null list shows an empty list. The indexer and Add still need a non-null list.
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
            // Ids are positions, so an item's id changes when items before it are inserted or
            // removed.
            return position;
        }

        /// <summary>
        /// Both name visibility and alignment are reset on every bind because rows are recycled.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderComAdmin vh;
            global::TrackViewShared.Model.Comment item = this[position];

            LayoutInflater layoutInflater = context.LayoutInflater;
            if (convertView == null)
            {
                convertView = layoutInflater.Inflate(Resource.Layout.CommentRow, null);

                vh = CreateViewHolder(convertView);
                // Caching the holder on the row lets recycled binds skip the five FindViewById
                // lookups.
                convertView.Tag = vh;
            }
            else {
                // This cast assumes the recycled row was created by this adapter, so its Tag holds
                // a ViewHolderComAdmin.
                vh = (ViewHolderComAdmin)convertView.Tag;

            }

            bool isMe = false;

            // A null item.isMe counts as another commenter's.
            if (string.Equals(item.isMe, userId)) {
                isMe = true;
                vh.txtcommentername.Visibility = ViewStates.Gone;
            }
            else{
                isMe = false;
                vh.txtcommentername.Visibility = ViewStates.Visible;
                // The sender's name is shown only on other people's bubbles, since own bubbles are
                // identified by side and color.
                vh.txtcommentername.Text = item.commenterName;
            
            }

            SetAlignment(vh, isMe);
            vh.txtMessage.Text=item.comment;
            vh.txtInfo.Text= item.dateTime;

         
            return convertView;
        }

        private ViewHolderComAdmin CreateViewHolder(View v)
        {
            // FindViewById returns null for an id missing from CommentRow, and the later property
            // accesses would then throw.
            return new ViewHolderComAdmin 
            {
                txtMessage = v.FindViewById<TextView>(Resource.Id.txtMessage),
                content = v.FindViewById<LinearLayout>(Resource.Id.content),
                contentWithBG = v.FindViewById<LinearLayout>(Resource.Id.contentWithBackground),
                txtInfo = v.FindViewById<TextView>(Resource.Id.txtInfo),
                txtcommentername = v.FindViewById<TextView>(Resource.Id.txtcommentername)
            };
            
           
        }

        /// <summary>
        /// AddRule never removes the opposite alignment rule, so the opposite rule is cleared
        /// explicitly before each AddRule.
        /// </summary>
        private void SetAlignment(ViewHolderComAdmin holder, bool isMe)
        {
            if (!isMe)
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.in_message_bg);

                // The casts depend on the parent view types in CommentRow. contentWithBG and
                // txtInfo need a LinearLayout parent, and content needs a RelativeLayout parent.
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.contentWithBG.LayoutParameters = layoutParams;

                RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
                // A subject of 0 removes AlignParentRight. For example, a row last bound as own
                // would otherwise keep its right rule alongside the new left rule.
                lp.AddRule(LayoutRules.AlignParentRight, 0);
                lp.AddRule(LayoutRules.AlignParentLeft);
                holder.content.LayoutParameters = lp;

                layoutParams = (LinearLayout.LayoutParams)holder.txtInfo.LayoutParameters;
                // The time text follows the bubble's side, so it sits under the bubble rather than
                // across from it.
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
        /// The caller must call NotifyDataSetChanged after adding.
        /// </summary>
        public void  Add(Comment message)
        {
            // Throws if the list was null at construction, even though Count tolerates a null
            // list.
            lstComments.Add(message);

        }

    }

   internal class ViewHolderComAdmin : Java.Lang.Object
   {
       public TextView txtMessage { get; set; }
       public TextView txtInfo { get; set; }
       public LinearLayout content { get; set; }
       public LinearLayout contentWithBG { get; set; }

       public TextView txtcommentername { get; set; }
   }
}
