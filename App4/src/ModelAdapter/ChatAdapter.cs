/*
 * Renders a chat conversation whose rows are either date-section headers or message bubbles,
 * choosing per row from whether both header strings are set. Message rows compare the message's
 * isMe value with the tracker id given at construction to choose the side, the bubble colour and
 * whether the sender name shows. Drawing a header labelled "Today" also stores today's date in
 * ChatFlag.tday_flag. Add appends to the list the adapter reads; the adapter raises no change
 * notification itself.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using App4;
using App4.TrackViewShared.Model;
using System.Globalization;
using Android.Graphics;

namespace App4.ModelAdapter
{
    public class ChatAdapter : BaseAdapter<Chat>
    {
        List<Chat> lstChat = null;
        Activity context = null;
        string tracker_id;
        /// <summary>
        /// Shared across GetView calls; each bind overwrites it with the holder of the row being
        /// drawn.
        /// </summary>
        ViewHolderChat holder = null;
        ViewHolderChatHeader holder2 = null;
        LayoutInflater inflater = null;

        public ChatAdapter(List<Chat> message, Activity ctx, string tracker_id)
        {
            lstChat = message;
            context = ctx;
            this.tracker_id = tracker_id;
            inflater = ctx.LayoutInflater;
        }

        public override Chat this[int position]
        {
            get { return lstChat[position]; }
        }
        public override int Count
        {
            get
            {
                // A null list yields zero rows instead of an exception.
                if (lstChat == null) return 0;
                return lstChat.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int GetItemViewType(int position)
        {
            // Type 0 means a header row and needs both SectionHeader1 and SectionHeader2 to be
            // non-null; a chat with only one of them set is drawn as a message.
            if (lstChat[position].SectionHeader1 != null && lstChat[position].SectionHeader2 != null)
                return 0;
            else
                return 1;


        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Kept as the fallback: if binding throws, GetView returns the view it was given,
            // which may be null.
            View v = convertView;
            try
            {
                Chat list = lstChat[position];

                if (GetItemViewType(position) == 0)
                {
                    View vw = convertView;

                    if (vw == null || vw.GetType() != typeof(ViewHolderChatHeader))
                    {

                        vw = inflater.Inflate(Resource.Layout.ListItemHeaderChatDetail, null);
                        holder2 = CreateViewHolderHeader(vw);
                        vw.Tag =(Java.Lang.Object) holder2;
                    }
                    else
                    {
                        holder2 = (ViewHolderChatHeader) vw.Tag;
                    }
                    // Header rows drop any click and long-click listener the view had.
                    vw.SetOnClickListener(null);
                    vw.SetOnLongClickListener(null);
                   
                    // The match is exact and case-sensitive; the stored value is the current local
                    // date in the device culture's short date pattern.
                    if (list.SectionHeader1 == "Today")
                    {
                        DateTime time = DateTime.Now;
                        ChatFlag.tday_flag = time.ToShortDateString();
                    }

                    holder2.txtChatListSection1.Text = list.SectionHeader1;
                    holder2.txtChatListSection2.Text = list.SectionHeader2;

                    return vw;
                }
                else
                {
                    View view = convertView;
                    if (view == null || view.GetType() != typeof(ViewHolderChat)) // no view to re-use, create new   
                    {
                        view = inflater.Inflate(Resource.Layout.ListItemChat1, null);
                        holder = CreateViewHolder(view);
                        view.Tag = (Java.Lang.Object)holder;
                         
                    }
                    else
                    {
                        holder = (ViewHolderChat) view.Tag;
                    }

                    // The flag records whether the message is the user's own, and SetAlignment
                    // uses it to pick the side and bubble.
                    bool flag = false;

                    // A null isMe is drawn as another sender's message.
                    if (string.Equals(list.isMe, tracker_id))
                    {
                        // The user's own messages hide the sender label; the else branch shows
                        // sender_name for everyone else.
                        holder.txtsendername.Visibility = ViewStates.Gone;
                        flag = true;

                    }
                    else
                    {
                        holder.txtsendername.Visibility = ViewStates.Visible;
                        holder.txtsendername.Text = list.sender_name;
                        flag = false;

                    }
                    SetAlignment(holder, flag);
                    holder.txtMessage.Text = list.message;
                    string strdate = list.date_time;
                    // A null or empty date_time leaves txtInfo's text as it was.
                    if (!String.IsNullOrEmpty(strdate))
                    {
                        // Parsing uses the device culture and an unreadable string shows no time;
                        // the time is shown as 12-hour, e.g. 14:05 becomes "02:05 PM".
                        DateTime d;
                        holder.txtInfo.Text = DateTime.TryParse(strdate, out d) ? d.ToString("hh:mm tt", CultureInfo.InvariantCulture) : "";
                    }
                    return view;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred.");
            }
            return v;
        }

        /// <summary>
        /// Puts other users' messages on the left in a yellow bubble and the user's own on the
        /// right in a white bubble, setting the gravity of the bubble and time label and a
        /// parent-alignment rule on the outer container.
        /// </summary>
        private void SetAlignment(ViewHolderChat holder, bool isMe)
        {
            if (!isMe)
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.bubble_yellow);
                // The casts expect contentWithBG and txtInfo inside a LinearLayout and content
                // inside a RelativeLayout in ListItemChat1; another parent type makes the cast
                // throw, which GetView's catch turns into returning the original view.
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.contentWithBG.LayoutParameters = layoutParams;

                RelativeLayout.LayoutParams layoutParams1 = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
                // AddRule adds to the rules already on these parameters rather than replacing
                // them.
                layoutParams1.AddRule(LayoutRules.AlignParentLeft);
                holder.content.LayoutParameters = layoutParams1;

                layoutParams = (LinearLayout.LayoutParams)holder.txtInfo.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.txtInfo.LayoutParameters = layoutParams;


            }

            else
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.bubble_white);
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Right;
                holder.contentWithBG.LayoutParameters = layoutParams;

                RelativeLayout.LayoutParams layoutParams1 = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
                layoutParams1.AddRule(LayoutRules.AlignParentRight);
                holder.content.LayoutParameters = layoutParams1;

                layoutParams = (LinearLayout.LayoutParams)holder.txtInfo.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Right;
                holder.txtInfo.LayoutParameters = layoutParams;
                
            }
        }
        /// <summary>
        /// Looks up the five views of a message row once so later binds can read them from the
        /// holder.
        /// </summary>
        private ViewHolderChat CreateViewHolder(View v)
        {
            ViewHolderChat holder = new ViewHolderChat
            {
                txtMessage = v.FindViewById<TextView>(Resource.Id.txtMessage),
                content = v.FindViewById<LinearLayout>(Resource.Id.content),
                contentWithBG = v.FindViewById<LinearLayout>(Resource.Id.contentWithBackground),
                txtInfo = v.FindViewById<TextView>(Resource.Id.txtInfo),
                txtsendername=v.FindViewById<TextView>(Resource.Id.txtsendername),
            };
            return holder;
        }

        /// <summary>
        /// Looks up the two text views of a header row once for the holder.
        /// </summary>
        private ViewHolderChatHeader CreateViewHolderHeader(View v)
        {
            ViewHolderChatHeader holder = new ViewHolderChatHeader
            {
                txtChatListSection1 = v.FindViewById<TextView>(Resource.Id.txtChatListSection1),
                txtChatListSection2 = v.FindViewById<TextView>(Resource.Id.txtChatListSection2)
            };
            return holder;
        }
        /// <summary>
        /// Appends to the list passed to the constructor, so the caller's list grows too; nothing
        /// here refreshes the list view.
        /// </summary>
        public void Add(Chat message)
        {
            lstChat.Add(message);
        }
    }

    /// <summary>
    /// Stored in a row's Tag, which is why it derives from Java.Lang.Object: View.Tag accepts only
    /// Java objects.
    /// </summary>
    class ViewHolderChat : Java.Lang.Object
    {
        public TextView txtMessage { get; set; }
        public TextView txtInfo { get; set; }
        public TextView txtsendername { get; set; }
        public LinearLayout content { get; set; }
        public LinearLayout contentWithBG { get; set; }
    }

    class ViewHolderChatHeader : Java.Lang.Object
    {
        public TextView txtChatListSection1 { get; set; }
        public TextView txtChatListSection2 { get; set; }
    }


}
