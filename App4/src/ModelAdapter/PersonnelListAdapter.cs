/*
 * Renders rows for tracked personnel. Each row shows the name, mobile number, last-seen text,
 * battery level, satellite count and location mode, plus icons for signal source and connection
 * state, and a photo. Rows are recycled through a holder kept in the view's Tag. When an item has
 * no photo, a default avatar is decoded, scaled to 100x100 and passed through GetRoundedRectBitmap
 * to round it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using App4.TrackViewShared.Model;
using Android.Graphics;

namespace App4.ModelAdapter
{
	public class PersonnelListAdapter : BaseAdapter<PersonnelList>
	{
		/// <summary>
		/// Supplies both the LayoutInflater and the Resources used to decode the default avatar.
		/// </summary>
		private Activity context = null;
        private List<PersonnelList> lstPersonnel;

        public PersonnelListAdapter(List<PersonnelList> lstPersonnel, Activity ctx)
            : base()
		{
            this.lstPersonnel = lstPersonnel;
			context = ctx;

		}

		public override PersonnelList this[int position]
		{
            get { return lstPersonnel[position]; }
		}

		public override int Count
		{
            get { return lstPersonnel.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

        /// <summary>
        /// Returns the same item as the indexer.
        /// </summary>
        public PersonnelList GetPersonnel(int position)
		{
            return lstPersonnel[position];
		}

		/// <summary>
		/// Looks up all child views once per inflated row and reuses them for every later item
		/// shown in that row.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ViewHolderPersonnel holder = null;
			LayoutInflater inflater = context.LayoutInflater;

			if (convertView == null)
			{
				convertView = inflater.Inflate(Resource.Layout.listitem_personnel, null);
				holder = new ViewHolderPersonnel();
				holder.imgPhoto = convertView.FindViewById<ImageView>(Resource.Id.formicon);
				holder.txtPersonnelName = convertView.FindViewById<TextView>(Resource.Id.txtPersonnelName);
				holder.txtPersonnelMobile = convertView.FindViewById<TextView>(Resource.Id.txtPersonnelMobile);
				holder.txtPersonnelLastSeen = convertView.FindViewById<TextView>(Resource.Id.txtPersonnelLastSeen);

				holder.txtPersonnelBatteryLevel = convertView.FindViewById<TextView>(Resource.Id.txtPersonnelBatteryLevel);
				holder.txtPersonnelSattellites = convertView.FindViewById<TextView>(Resource.Id.txtPersonnelSattellites);
				holder.imgPhoto = convertView.FindViewById<ImageView>(Resource.Id.formicon);
				holder.ImgGPSMode = convertView.FindViewById<ImageView>(Resource.Id.ImgPersonnelGPSMode);
				holder.txtLocationMode = convertView.FindViewById<TextView>(Resource.Id.txtLocationMode);
				holder.imgPhotob = convertView.FindViewById<ImageView>(Resource.Id.bgimage);
				holder.imgBattery = convertView.FindViewById<ImageView>(Resource.Id.ImgPersonnelBatteryLevel);
				holder.imgSattellitesNumbers = convertView.FindViewById<ImageView>(Resource.Id.ImgPersonnelSattellites);

				convertView.Tag = holder;
			}
			else
			{
				holder = (ViewHolderPersonnel) convertView.Tag;
			}

			// Goes through the indexer, so an out-of-range position throws exactly as the list
			// would.
			PersonnelList personnel = this[position];
			holder.txtPersonnelName.Text = personnel.firstName;
			holder.txtPersonnelMobile.Text = personnel.mobile;
            holder.txtPersonnelLastSeen.Text = personnel.dateTimeDisplay;
            // Battery level and satellite count are shown as their plain numeric text, for example
            // 87 becomes "87".
            holder.txtPersonnelBatteryLevel.Text = personnel.batteryLevel.ToString();
            holder.txtPersonnelSattellites.Text = personnel.noOfSatellite.ToString();


			// Maps "3", "2", "1" and "0" to a label, and only "0" turns the text red. Any other
			// value leaves the label and color as the row last had them.
			switch (personnel.locationMode)
			{
				case "3":
					holder.txtLocationMode.Text = "High Accuracy";
					break;

				case "2":
					holder.txtLocationMode.Text = "Battery Saving";
					break;

				case "1":
					holder.txtLocationMode.Text = "GPS Only";
					break;

				case "0":
                    holder.txtLocationMode.SetTextColor(Android.Graphics.Color.Red);
					holder.txtLocationMode.Text = "OFF";
					break;
			}

			// Only "N" selects the gpsOFF icon. Every other value, including null, shows the
			// mobileinteract icon.
			if (personnel.signalSource == "N")
			{
				holder.ImgGPSMode.SetImageResource(Resource.Drawable.gpsOFF);
			}
            else
            {
                holder.ImgGPSMode.SetImageResource(Resource.Drawable.mobileinteract);
            }

			// Only "Y" and "N" change the background image. Other values keep whatever image the
			// recycled row last had.
			if (personnel.disconnected == "Y")
			{
				holder.imgPhotob.SetImageResource(Resource.Drawable.tagdisconnect);
			}
			else if (personnel.disconnected == "N")
			{
				holder.imgPhotob.SetImageResource(Resource.Drawable.tagconnect);
			}

            if (personnel.image != null)
            {
                holder.imgPhoto.SetImageBitmap(personnel.image);
            }
            else
            {
                try
                {
                    // The fallback avatar is decoded from resources on each bind of an item
                    // without a photo, scaled to 100x100 with filtering, then rounded. Android
                    // exceptions here are swallowed, which leaves the image view unchanged.
                    Bitmap bitmap = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.util_user_black);
                    bitmap = Bitmap.CreateScaledBitmap(bitmap, 100, 100, true);
                    holder.imgPhoto.SetImageBitmap(GetRoundedRectBitmap(bitmap, 100));
                    System.GC.Collect();
                }
                catch (Java.Lang.Exception ex)
                { }
            }

            holder.imgBattery.SetImageResource(Resource.Drawable.battery);

            holder.imgSattellitesNumbers.SetImageResource(Resource.Drawable.mapscompass);


			return convertView;
		}

		/// <summary>
		/// Private to this adapter, and a Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class ViewHolderPersonnel : Java.Lang.Object
		{
			public ImageView imgPhoto { get; set; }

			public TextView txtPersonnelName { get; set; }

			public TextView txtPersonnelLastSeen { get; set; }

			public TextView txtPersonnelMobile { get; set; }

			public ImageView ImgPersonnelBatteryLevel { get; set; }

			public TextView txtPersonnelBatteryLevel { get; set; }

			public ImageView ImgPersonnelSattellites { get; set; }

			public TextView txtPersonnelSattellites { get; set; }

			public ImageView ImgGPSMode { get; set; }

			public TextView txtLocationMode { get; set; }

			public ImageView imgPhotob { get; set; }

			public ImageView imgBattery { get; set; }

			public ImageView imgSattellitesNumbers { get; set; }
		}

		/// <summary>
		/// Draws an opaque rounded rectangle onto a transparent bitmap of the same size. The source
		/// is then painted with SrcIn, which keeps source pixels only where the rectangle was
		/// drawn, so the corners become transparent. The corner radii are fixed at 100 on both
		/// axes, so a 100x100 input comes out as a circle.
		/// </summary>
		public static Bitmap GetRoundedRectBitmap(Bitmap bitmap, int pixels)
		{
			Bitmap result = null;
			try
			{
				// Argb8888 keeps an alpha channel, which the transparent corners need.
				result = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
				Canvas canvas = new Canvas(result);
				Paint paint = new Paint();
				Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
				RectF rectF = new RectF(rect);
				paint.AntiAlias = true;
				// Clears the canvas to fully transparent before the mask shape is drawn.
				canvas.DrawARGB(0, 0, 0, 0);
				// Only the alpha of this shape matters under SrcIn, so the green hue never appears
				// in the result.
				paint.Color = Android.Graphics.Color.Green;
				canvas.DrawRoundRect(rectF, 100, 100, paint);
				paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
				canvas.DrawBitmap(bitmap, rect, rect, paint);
				System.GC.Collect();
			}
			catch (Java.Lang.Exception e)
			{
			}

			// Null if bitmap creation or drawing raised a Java exception.
			return result;
		}

	}

}
