/*
 * Works like ChatAdapter but identifies the user's own messages by a numeric user id, turned into
 * its decimal text and compared with each message's isMe. Rows with both section headers set are
 * drawn as date headers and all others as bubbles, placed left or right by SetAlignment. Drawing a
 * "Today" header writes today's short date into the shared ChatFlag.tday_flag, the same field
 * ChatAdapter writes. Add grows the list the adapter reads without notifying the view.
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
    public class ChatAdapterAdmin : BaseAdapter<Chat>
    {

        List<Chat> lstChat = null;
        Activity context = null;
        long userId;
        /// <summary>
        /// These holders are fields, so each GetView call replaces them with the holder of the row
        /// just drawn.
        /// </summary>
        ViewHolderChat holder = null;
        ViewHolderChatHeader holder2 = null;
        LayoutInflater inflater = null;

        public ChatAdapterAdmin(List<Chat> message, Activity ctx, long userId)
        {
            lstChat = message;
            context = ctx;
            this.userId = userId;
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
                // Returns zero when no list was supplied, so an adapter built with null draws an
                // empty list.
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
            // Header rows (type 0) need both header strings non-null; if either is null the row is
            // drawn as a message.
            if (lstChat[position].SectionHeader1 != null && lstChat[position].SectionHeader2 != null)
                return 0;
            else
                return 1;


        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // If binding throws, the exception is written to the console and this original
            // convertView, possibly null, is returned.
            View v = convertView;
            try
            {
                Chat list = this[position];

                if (GetItemViewType(position) == 0)
                {
                    View vw = convertView;
                    if (vw == null || vw.GetType() != typeof(ViewHolderChatHeader)) // no view to re-use, create new   
                    {
                        vw = inflater.Inflate(Resource.Layout.ListItemHeaderChatDetail, null);
                        holder2 = CreateViewHolderHeader(vw);
                        vw.Tag = (Java.Lang.Object)holder2;
                    }
                    else
                    {
                        holder2 = (ViewHolderChatHeader) vw.Tag;
                    }
                    // Any click and long-click listeners on the header view are removed.
                    vw.SetOnClickListener(null);
                    vw.SetOnLongClickListener(null);


                    // The "Today" match is exact; the flag gets the current local date in the
                    // device culture's short date format.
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
                    bool flag = false;

                    // For example a userId of 42 becomes "42", which matches only an isMe of
                    // exactly "42"; leading zeros or spaces in isMe do not match.
                    var userid = userId;
                    string me = userid.ToString();

                    // A null isMe counts as another user's message.
                    if (me.Equals(list.isMe))
                    {
                        // True marks the user's own message: the sender name is hidden and
                        // SetAlignment puts the white bubble on the right.
                        flag = true;

                      holder.txtsendername.Visibility = ViewStates.Gone;

                    }
                    else
                    {
                        // Messages from others show sender_name with a yellow bubble on the left.
                        flag = false;
                      holder.txtsendername.Visibility = ViewStates.Visible;
                      holder.txtsendername.Text = list.sender_name;

                    }
                    SetAlignment(holder, flag);
                    holder.txtMessage.Text = list.message;

                    string strdate = list.date_time;
                // A null or empty date_time skips this block, so txtInfo keeps whatever text it
                // had.
                if (!String.IsNullOrEmpty(strdate))
                {
                    // TryParse uses the device culture and an unreadable string shows no time; the
                    // time is otherwise shown as 12-hour with AM or PM.
                    DateTime d;
                    // For example a parsed time of 09:30 shows as "09:30 AM"; the hh pattern pads
                    // single-digit hours with a zero.
                    if (DateTime.TryParse(strdate, out d))
                        holder.txtInfo.Text = d.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                    else
                        holder.txtInfo.Text = "";
                }


                    return view;
                }
                         
                  
               

            }
            catch (Exception ex) {
            
             Console.WriteLine("ChatadapterAdmin::Exception:" +ex);
            
            }

            return v;
        }

        /// <summary>
        /// Other users' messages get the yellow bubble aligned left and the user's own the white
        /// bubble aligned right, with the time label following the same side.
        /// </summary>
        private void SetAlignment(ViewHolderChat holder, bool isMe)
        {
            if (!isMe)
            {
                holder.contentWithBG.SetBackgroundResource(Resource.Drawable.bubble_yellow);
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)holder.contentWithBG.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Left;
                holder.contentWithBG.LayoutParameters = layoutParams;

                // content's parameters must be RelativeLayout ones and the others LinearLayout
                // ones, matching the parents in ListItemChat1; a mismatch throws
                // InvalidCastException, caught in GetView.
                RelativeLayout.LayoutParams layoutParams1 = (RelativeLayout.LayoutParams)holder.content.LayoutParameters;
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
        /// Builds the message-row holder by finding the five views once per inflated row.
        /// </summary>
        private ViewHolderChat CreateViewHolder(View v)
        {
            ViewHolderChat holder = new ViewHolderChat
            {
                txtMessage = v.FindViewById<TextView>(Resource.Id.txtMessage),
                content = v.FindViewById<LinearLayout>(Resource.Id.content),
                contentWithBG = v.FindViewById<LinearLayout>(Resource.Id.contentWithBackground),
                txtInfo = v.FindViewById<TextView>(Resource.Id.txtInfo),
                txtsendername = v.FindViewById<TextView>(Resource.Id.txtsendername),
            };
            return holder;
        }

        /// <summary>
        /// Builds the header holder from the two section text views.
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
        /// Adds to the same list object passed to the constructor; nothing here refreshes the list
        /// view.
        /// </summary>
        public void Add(Chat message)
        {
            lstChat.Add(message);
        }
        /// <summary>
        /// Static, so one value is shared by every instance; it starts empty and nothing in this
        /// class assigns it.
        /// </summary>
        public static string tday_flagAdmin = "";
      
    }

}
