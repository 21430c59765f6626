/*
 * Binds a list of leave requests to list rows. Each row shows the date range, the status text and
 * the reason, and takes an icon and a text color from the status id. Row views are recycled: the
 * first bind inflates the layout and caches its child views in a holder stored in the view's Tag.
 * Later binds reuse that holder and overwrite every field.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using Android.Graphics;
using Java.IO;

namespace App4.ModelAdapter
{
	public class LeaveListAdapter : BaseAdapter<LeaveList>
	{
		Context context;
		List<LeaveList> items;

		/// <summary>
		/// Fetched once in the constructor from the context and reused for every inflated row.
		/// </summary>
		LayoutInflater inflater;

		public LeaveListAdapter(Context context, List<LeaveList> items)
			: base()
		{
			this.context = context;
			this.items = items;
			this.inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
		}

		public override LeaveList this[int position]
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

		/// <summary>
		/// Every displayed field is set on each call, because a recycled convertView still shows
		/// the previous item's values.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ViewHolderLeaveList holder = null;
			if (convertView == null)
			{
				// Inflated with a null parent, so the row's root layout parameters from the XML
				// are not applied against the list.
				convertView = inflater.Inflate(Resource.Layout.listitem_leave, null);
				holder = new ViewHolderLeaveList();
				holder.imgleavestatus = convertView.FindViewById<ImageView>(Resource.Id.imgleavestatus);
				holder.txtfromDate = convertView.FindViewById<TextView>(Resource.Id.txtfromDate);
				holder.txtleavestatus = convertView.FindViewById<TextView>(Resource.Id.txtleavestatus);
				holder.reason = convertView.FindViewById<TextView>(Resource.Id.reason);
				holder.leaveStatusLayout = convertView.FindViewById<LinearLayout>(Resource.Id.leaveStatusLayout);
				convertView.Tag = holder;
			}
			else
			{
				holder = (ViewHolderLeaveList)convertView.Tag;
			}

            LeaveList leave_list = items[position];

            // For example, from_date "A" and to_date "B" display as "A to B".
            string leaveDate = leave_list.from_date+ " to " + leave_list.to_date;
            holder.txtfromDate.Text = leaveDate;
            holder.txtleavestatus.Text = leave_list.leave_status_desc;
            holder.reason.Text = leave_list.reason;
            holder.leaveStatusLayout.Visibility = ViewStates.Visible;
			
            // Ids are compared as exact strings. "1" shows the pending icon in yellow, "2" or "3"
            // the approved icon in green, and "4" the rejected icon in red. Any other value,
            // including null, gets the generic user icon in blue.
            if (leave_list.leave_status_id == "1")
            {
                holder.imgleavestatus.SetImageResource(Resource.Drawable.pending);
                holder.txtleavestatus.SetTextColor(Android.Graphics.Color.ParseColor("#fec611"));
			}
            else if (leave_list.leave_status_id == "2" || leave_list.leave_status_id == "3")
			{
                holder.imgleavestatus.SetImageResource(Resource.Drawable.approved);
                holder.txtleavestatus.SetTextColor(Android.Graphics.Color.ParseColor("#7cc7a6"));
            }
            else if (leave_list.leave_status_id == "4")
			{
                holder.imgleavestatus.SetImageResource(Resource.Drawable.rejected);
                holder.txtleavestatus.SetTextColor(Android.Graphics.Color.ParseColor("#f35d45"));
            }
			else
			{
				holder.leaveStatusLayout.Visibility = ViewStates.Visible;
                holder.imgleavestatus.SetImageResource(Resource.Drawable.leave_user);
                holder.txtleavestatus.SetTextColor(Android.Graphics.Color.ParseColor("#4683FF"));
            }
			return convertView;
		}

	}


	/// <summary>
	/// Derives from Java.Lang.Object so it can be stored in View.Tag, which holds Java objects.
	/// </summary>
	class ViewHolderLeaveList : Java.Lang.Object
	{
		public LinearLayout leaveStatusLayout { get; set; }

		public ImageView imgleavestatus { get; set; }

		public TextView txtleavestatus { get; set; }

		public TextView txtfromDate { get; set; }

		public TextView reason { get; set; }
	}
}
