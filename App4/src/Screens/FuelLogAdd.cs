/*
 * Android screen for adding or editing one refuel record of the current vehicle: amount, price per
 * litre, litres, odometer, date, time, a full-tank switch and up to three bill pictures. OnCreate
 * builds the form through InitControls and, when launched with EXTRA_ACTION "edit", fills it from
 * intent extras and downloads the stored bills through GetBills. Pictures come from the camera or
 * the gallery into OnActivityResult, are shrunk by compressImage and kept in conv_bm, conv_bm1 and
 * conv_bm2, while the visibility of each slot's close icon records whether that slot holds a bill.
 * SubmitData and AcceptDelete_Click turn the form and those bitmaps into a FuelEntry for
 * ServiceController, then reopen FuelLogList, sometimes after offering to update the vehicle
 * odometer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Service;
using App4.ModelAdapter;
using App4.Utils;
using Result = Android.App.Result;

namespace App4.Screens
{
    /// <summary>
    /// Portrait only. The toolbar arrow, the back key and the save, delete and odometer prompts
    /// each finish this activity and start FuelLogList anew instead of returning to an earlier
    /// instance.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FuelLogAdd : AppCompatActivity
    {
        EditText edtamount;
        /// <summary>
        /// These edit boxes are not found by id; InitControls takes them from their
        /// TextInputLayouts, so they stay null until InitControls has run.
        /// </summary>
        EditText edtLiter, edtOdometer, edtOdometerDate, edtOdometerTime, edtPrice_liter;
        Switch switch1;
        Button btnSubmit;
        public FuelLog fuelLog;
        TextView toolbar_subtitle;
        TextInputLayout txtamount;
        TextInputLayout txtPrice_liter;
        TextInputLayout txtLiter;
        TextInputLayout txtOdometer, txtOdometerDate, txtOdometerTime;
        /// <summary>
        /// Shared by GetBills, SubmitData, AcceptDelete_Click and UpdateOdometer; each creates a
        /// new dialog before its server call, so only the most recent one can be dismissed through
        /// this field.
        /// </summary>
        ProgressDialog mProgressDialog;
        /// <summary>
        /// Date part of the refuel. It starts as now, is replaced by the date picker or by the edit
        /// extras, and is sent as dd/MM/yyyy while the field shows MMM dd, yyyy.
        /// </summary>
        DateTime selectedDate;
        /// <summary>
        /// Filled by the time picker, but the time sent to the server is read from the text of
        /// edtOdometerTime, not from this value.
        /// </summary>
        TimeSpan selectedTime;
        /// <summary>
        /// Set only in edit mode from EXTRA_REF_ID; SubmitData converts it to _id, and a non-zero
        /// _id skips the odometer mismatch prompt after saving.
        /// </summary>
        string refuel_id;
        TextView toolbar_title;
        /// <summary>
        /// Passed back to FuelLogList only when the toolbar arrow is used.
        /// </summary>
        string origin;
        /// <summary>
        /// Refuel timestamp string from EXTRA_FLDATETIME in edit mode, null in add mode; GetBills
        /// converts it to Int64 for the bill lookup and the save and delete calls send it as
        /// refuelTime.
        /// </summary>
        object rflDatetime;

        LinearLayout layoutNote;
        LinearLayout layoutOdo;
        LinearLayout ll_odometer;
        FrameLayout frame,frame1,frame2;
        /// <summary>
        /// img_bill, img_bill1 and img_bill2 are the three bill slots, filled left to right; a
        /// slot's close icon is made visible when the slot receives a bill and hidden when it is
        /// cleared.
        /// </summary>
        ImageView img_bill, img_bill_close;
        ImageView img_bill1, img_bill_close1;
        /// <summary>
        /// bill_Image remembers which slot the user tapped, so OnActivityResult knows where the
        /// picked picture goes.
        /// </summary>
        ImageView img_bill2, img_bill_close2, bill_Image;

        /// <summary>
        /// Overlay holding viewPager; Imgbill_Background_Click shows it for a filled slot and
        /// fabClose hides it again.
        /// </summary>
        FrameLayout frame_bill;
        ViewPager viewPager;
        Dialog mBottomSheetDialog;
        FuelBillCatalog fuelBillCatalog;
        FloatingActionButton fabClose;
        float scale;
        /// <summary>
        /// Padding used for empty bill slots, computed in OnCreate before InitControls applies it.
        /// </summary>
        int dpAsPixels;

        /// <summary>
        /// "add" or "edit"; decides whether edit extras are read, whether the delete menu appears
        /// and, through _id, whether the odometer prompt is offered.
        /// </summary>
        public string action = "add";
        /// <summary>
        /// GetPermissions reads this array by index 0, 1 and 2, so the order camera, write storage,
        /// read storage must be kept.
        /// </summary>
        private readonly string[] PermissionSet =
        {
              Android.Manifest.Permission.Camera,
              Android.Manifest.Permission.WriteExternalStorage,
              Android.Manifest.Permission.ReadExternalStorage
        };

        bool allPermissionsGranted = false;
        bool byCam;
        /// <summary>
        /// URI given to the camera or gallery intent; OnActivityResult and compressImage read it
        /// back, so it has to survive between starting the intent and receiving the result.
        /// </summary>
        Android.Net.Uri picUri;
        /// <summary>
        /// conv_bm, conv_bm1 and conv_bm2 hold the full bills for slots 0, 1 and 2; the slots
        /// display rounded scaled copies, while uploads and the pager use these bitmaps.
        /// </summary>
        private Bitmap conv_bm;
        private Bitmap conv_bm1;
        private Bitmap conv_bm2;
        private String currentImagePath = null, currImgUrl = null;
        /// <summary>
        /// Request codes matched in OnActivityResult; GetPhotoFromLibrary passes the literal 2,
        /// which equals CHOOSE_GALLERY.
        /// </summary>
        private const int CAMERA_CAPTURE = 1;
        private const int CHOOSE_GALLERY = 2;
        private const int CROP_PIC = 3;
        private Bitmap rounded_bm;
        /// <summary>
        /// Base64 bill strings from the server with their data URI prefix removed; empty when the
        /// server sent none.
        /// </summary>
        string billpath;
        string billpath1;
        string billpath2;
        ViewGroup.LayoutParams paramsh;
        /// <summary>
        /// Page image chosen by a long press in the pager; SavetoPhone_Btn_Click writes its
        /// drawable to storage.
        /// </summary>
        ImageView saveimg;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_fuellog_add);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_left_arrow); 
                toolbar.NavigationClick += Toolbar_NavigationClick;
                // With a density of 2.0 the padding is (int)(40 * 2.0 + 0.5) = 80 pixels; this
                // must be computed before InitControls, which applies it to the empty slots.
                scale = Resources.DisplayMetrics.Density;
                dpAsPixels = (int)(40 * scale + 0.5f);
                // InitControls sets action to "add" and fills default date, time and odometer; the
                // extras read below then overwrite those defaults in edit mode.
                InitControls();
                Intent intent = Intent;
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                action = intent.GetStringExtra("EXTRA_ACTION");
                // Drops cached culture data so the decimal separator read by the text filters
                // reflects the device's current locale.
                CultureInfo.CurrentCulture.ClearCachedData();
                if (string.IsNullOrEmpty(action))
                {
                    action = "add";
                    rflDatetime = null;
                }
                if (action == "edit")
                {
                    edtamount.Text = intent.GetStringExtra("EXTRA_AMOUNT");
                    edtPrice_liter.Text = intent.GetStringExtra("EXTRA_PRICEPERLITER");
                    edtLiter.Text = intent.GetStringExtra("EXTRA_LITERS");
                    edtOdometer.Text = intent.GetStringExtra("EXTRA_ODO");
                    string strDate = intent.GetStringExtra("EXTRA_DATE");
                    refuel_id = intent.GetStringExtra("EXTRA_REF_ID");
                    DateTime dt;
                    var version = Android.OS.Build.VERSION.SdkInt;
                    // Below Android P the date is split on '/', the third part keeps only its
                    // first four characters (the year, dropping any time after it) and the parts
                    // are rebuilt as MM/dd/yyyy for invariant parsing, so text shaped like
                    // dd/MM/yyyy hh:mm gives the same day and month.
                    if (!string.IsNullOrEmpty(strDate) && version < Android.OS.BuildVersionCodes.P)
                    {
                        string[] strArr = strDate.Trim().Split('/');
                        strArr[2] = strArr[2].Substring(0, 4);
                        dt = Convert.ToDateTime(strArr[1] + "/" + strArr[0] + "/" + strArr[2], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // From Android P on, only the text before the first space is parsed, and
                        // it must match dd/MM/yyyy exactly or ParseExact throws into the catch
                        // below.
                        dt = DateTime.ParseExact(strDate.Split(' ')[0], "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    }
                    edtOdometerDate.Text = dt.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    selectedDate = dt;
                    string strTime = intent.GetStringExtra("EXTRA_TIME");
                    // The time extra is shown upper-cased so that AM and PM match the hh:mm tt
                    // text the time picker writes.
                    edtOdometerTime.Text = strTime.ToUpper();
                    string str_full = intent.GetStringExtra("EXTRA_FULL");
                    if (str_full == "Y")
                    {
                        switch1.Checked = true;
                    }
                    else
                    {
                        switch1.Checked = false;
                    }
                    rflDatetime = intent.GetStringExtra("EXTRA_FLDATETIME");
                    // Bills are fetched only for edits, using rflDatetime which was set just
                    // above.
                    GetBills();
                }
                // The text filters are attached after the edit values are written, so prefilled
                // values do not pass through them.
                btnSubmit.Click += BtnSubmit_Click;
                edtOdometer.TextChanged += EdtOdometer_TextChanged;
                edtLiter.TextChanged += edtLiter_TextChanged;
                edtamount.TextChanged += edtamount_TextChanged;
                edtPrice_liter.TextChanged += edtPrice_liter_TextChanged;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }
        private void ViewPager_PageScrolled(object sender, Android.Support.V4.View.ViewPager.PageScrolledEventArgs e)
        {
            // Page index 2 is the third bill, the last page the adapter can hold.
            if (viewPager.CurrentItem == 2)
            {
                viewPager.StopNestedScroll();
            }
        }
        /// <summary>
        /// Downloads the saved bills of the record being edited, decodes each into its slot's
        /// bitmap, then rebuilds the pager and the slot thumbnails; the non-cancelable spinner
        /// blocks the form during the request.
        /// </summary>
        public async void GetBills()
        {
            FuelEntry fuelentry = new FuelEntry();
            mProgressDialog = new ProgressDialog(this);
            mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_progressbar_text));
            mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            mProgressDialog.SetCancelable(false);
            mProgressDialog.Show();
            ServiceController svc = new ServiceController();
            // Convert.ToInt64 on a null object returns 0, so this call expects rflDatetime to hold
            // the timestamp from the edit extras.
            fuelentry = await svc.getFuelEntriesBillImage(Convert.ToInt64(rflDatetime));
            mProgressDialog.Dismiss();
            if (fuelentry != null)
            {
                // The server sends PNG data URIs; stripping the prefix leaves bare base64 for
                // Base64.Decode, and a null path becomes "" so the decode below is skipped.
                billpath = fuelentry.billPath == null ? "" : fuelentry.billPath.ToString().Replace("data:image/png;base64,", "");
                billpath1 = fuelentry.billPath1 == null ? "" : fuelentry.billPath1.ToString().Replace("data:image/png;base64,", "");
                billpath2 = fuelentry.billPath2 == null ? "" : fuelentry.billPath2.ToString().Replace("data:image/png;base64,", "");
                if (!string.IsNullOrEmpty(billpath))
                {
                    conv_bm = Base64ToBitmap(billpath);
                }
                if (!string.IsNullOrEmpty(billpath1))
                {
                    conv_bm1 = Base64ToBitmap(billpath1);
                }
                if (!string.IsNullOrEmpty(billpath1))
                {
                    conv_bm2 = Base64ToBitmap(billpath2);
                }
                // The pager is built before the thumbnails, and both read the conv_bm fields set
                // just above.
                LoadViewPager();
                LoadBillImage();
            }
        }
        /// <summary>
        /// Gathers the bills that exist, in slot order, and gives them to a new BillPageAdapter, so
        /// the pager always reflects the current bitmaps.
        /// </summary>
        public void LoadViewPager()
        {
            fuelBillCatalog = new FuelBillCatalog();
            SharedUtilityFunctions.billcount = 2;
            // Null slots are skipped, so with only conv_bm and conv_bm2 set the pager shows two
            // pages in that order.
            List<Bitmap> imgBitmap = new List<Bitmap>();
            if (conv_bm != null)
            {
                imgBitmap.Add(conv_bm);
            }
            if (conv_bm1 != null)
            {
                imgBitmap.Add(conv_bm1);
            }
            if (conv_bm2 != null)
            {
                imgBitmap.Add(conv_bm2);
            }
            paramsh = viewPager.LayoutParameters;
            // The pager is sized to half the screen height, for example 960 pixels on a
            // 1920-pixel-tall display.
            int pageHeight = (Resources.DisplayMetrics.HeightPixels / 2);
            paramsh.Height = pageHeight;
            viewPager.RequestLayout();
            viewPager.Adapter = new BillPageAdapter(this, imgBitmap);
        }
        /// <summary>
        /// Shows each downloaded bill as a rounded thumbnail in its slot, makes the slot's close
        /// icon visible and reveals the next slot so another bill can be added.
        /// </summary>
        public async void LoadBillImage()
        {
            if (conv_bm!=null)
            {
                // CreateScaledBitmap takes the slot's current size, so the image views must
                // already be laid out with a non-zero width and height when this runs.
                Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm, img_bill.Width, img_bill.Height, true);
                rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                img_bill.SetImageBitmap(rounded_bm);
                img_bill.SetBackgroundResource(Resource.Drawable.border_upload);
                img_bill_close.Visibility = ViewStates.Visible;
                img_bill.Visibility = ViewStates.Visible;
                // Filling slot 0 reveals slot 1; filling slot 1 below reveals slot 2.
                img_bill1.Visibility = ViewStates.Visible;
            }
            if (conv_bm1!=null)
            {
                Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm1, img_bill1.Width, img_bill1.Height, true);
                rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                img_bill1.SetImageBitmap(rounded_bm);
                img_bill1.SetBackgroundResource(Resource.Drawable.border_upload);
                img_bill_close1.Visibility = ViewStates.Visible;
                img_bill1.Visibility = ViewStates.Visible;
                img_bill2.Visibility = ViewStates.Visible;
            }
            if (conv_bm2!=null)
            {
                Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm2, img_bill2.Width, img_bill2.Height, true);
                rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                img_bill2.SetImageBitmap(rounded_bm);
                img_bill2.SetBackgroundResource(Resource.Drawable.border_upload);
                img_bill_close2.Visibility = ViewStates.Visible;
                img_bill2.Visibility = ViewStates.Visible;
            }
        }
        /// <summary>
        /// Filters typing in the price field: a trailing separator of the other locale style is
        /// removed, a lone separator gets a leading zero, and the value is held to at most nine
        /// integer digits and two decimals by removing the last typed character. Assigning Text
        /// raises this handler again, which re-checks the shortened text.
        /// </summary>
        private void edtPrice_liter_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtPrice_liter.Text != "")
                {
                    string maxPrcLtr = edtPrice_liter.Text;
                    CultureInfo.CurrentCulture.ClearCachedData();
                    // Convert.ToChar needs a one-character separator string; any other length
                    // throws and the empty catch leaves the text as typed.
                    char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        // In a '.' locale a typed ',' is removed at once; the return is needed
                        // because the assignment already re-ran this handler on the shortened
                        // text.
                        if (edtPrice_liter.Text.Substring(edtPrice_liter.Text.Length - 1, 1) == ",")
                        {
                            edtPrice_liter.Text = edtPrice_liter.Text.Remove(edtPrice_liter.Text.Length - 1, 1);
                            edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtPrice_liter.Text.Substring(edtPrice_liter.Text.Length - 1, 1) == ".")
                        {
                            edtPrice_liter.Text = edtPrice_liter.Text.Remove(edtPrice_liter.Text.Length - 1, 1);
                            edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                            return;
                        }
                    }
                    // A lone separator becomes "0." (or "0,") so the parse below has a digit to
                    // read.
                    if (edtPrice_liter.Text == decimalSeparator.ToString())
                    {
                        edtPrice_liter.Text = "0" + edtPrice_liter.Text;
                        edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                    }
                    // Over the limit without a separator the last character is removed, so
                    // "1234567890" becomes "123456789"; with a separator only an overlong fraction
                    // is trimmed.
                    if (Convert.ToDecimal(edtPrice_liter.Text, CultureInfo.InvariantCulture) > 999999999)
                    {
                        if (maxPrcLtr.Contains(decimalSeparator))
                        {
                            if (edtPrice_liter.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxPrcLtr = maxPrcLtr.Remove(maxPrcLtr.Length - 1);
                                edtPrice_liter.Text = maxPrcLtr;
                                edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                            }
                        }
                        else
                        {
                            maxPrcLtr = maxPrcLtr.Remove(maxPrcLtr.Length - 1);
                            edtPrice_liter.Text = maxPrcLtr;
                            edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                        }
                    }
                    else
                    {
                        // Below the limit only the fraction is checked: "12.345" has three
                        // decimals and becomes "12.34".
                        if (maxPrcLtr.Contains(decimalSeparator))
                        {
                            if (edtPrice_liter.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxPrcLtr = maxPrcLtr.Remove(maxPrcLtr.Length - 1);
                                edtPrice_liter.Text = maxPrcLtr;
                                edtPrice_liter.SetSelection(edtPrice_liter.Text.Length);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same filtering as the price field: trailing wrong separator removed, lone separator
        /// prefixed with "0", at most nine integer digits and two decimals, each excess removed one
        /// character at a time as the handler re-runs.
        /// </summary>
        private void edtamount_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtamount.Text != "")
                {
                    string maxAmnt = edtamount.Text;
                    CultureInfo.CurrentCulture.ClearCachedData();
                    char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        if (edtamount.Text.Substring(edtamount.Text.Length - 1, 1) == ",")
                        {
                            edtamount.Text = edtamount.Text.Remove(edtamount.Text.Length - 1, 1);
                            edtamount.SetSelection(edtamount.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtamount.Text.Substring(edtamount.Text.Length - 1, 1) == ".")
                        {
                            edtamount.Text = edtamount.Text.Remove(edtamount.Text.Length - 1, 1);
                            edtamount.SetSelection(edtamount.Text.Length);
                            return;
                        }
                    }
                    if (edtamount.Text == decimalSeparator.ToString())
                    {
                        edtamount.Text = "0" + edtamount.Text;
                        edtamount.SetSelection(edtamount.Text.Length);
                    }
                    // For example "999999999.5" exceeds the limit but keeps its text, because the
                    // separator is present and the fraction has only one digit.
                    if (Convert.ToDecimal(edtamount.Text, CultureInfo.InvariantCulture) > 999999999)
                    {
                        if (maxAmnt.Contains(decimalSeparator))
                        {
                            if (edtamount.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxAmnt = maxAmnt.Remove(maxAmnt.Length - 1);
                                edtamount.Text = maxAmnt;
                                edtamount.SetSelection(edtamount.Text.Length);
                            }
                        }
                        else
                        {
                            maxAmnt = maxAmnt.Remove(maxAmnt.Length - 1);
                            edtamount.Text = maxAmnt;
                            edtamount.SetSelection(edtamount.Text.Length);
                        }
                    }
                    else
                    {
                        if (maxAmnt.Contains(decimalSeparator))
                        {
                            if (edtamount.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxAmnt = maxAmnt.Remove(maxAmnt.Length - 1);
                                edtamount.Text = maxAmnt;
                                edtamount.SetSelection(edtamount.Text.Length);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same filtering as the price and amount fields, but the litres value is limited to 99999
        /// while still allowing two decimals.
        /// </summary>
        private void edtLiter_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtLiter.Text != "")
                {
                    string maxLtr = edtLiter.Text;
                    CultureInfo.CurrentCulture.ClearCachedData();
                    char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        if (edtLiter.Text.Substring(edtLiter.Text.Length - 1, 1) == ",")
                        {
                            edtLiter.SetSelection(edtLiter.Text.Length);
                            edtLiter.Text = edtLiter.Text.Remove(edtLiter.Text.Length - 1, 1);
                            return;
                        }
                    }
                    else
                    {
                        if (edtLiter.Text.Substring(edtLiter.Text.Length - 1, 1) == ".")
                        {
                            edtLiter.SetSelection(edtLiter.Text.Length);
                            edtLiter.Text = edtLiter.Text.Remove(edtLiter.Text.Length - 1, 1);
                            return;
                        }
                    }
                    if (edtLiter.Text == decimalSeparator.ToString())
                    {
                        edtLiter.Text = "0" + edtLiter.Text;
                        edtLiter.SetSelection(edtLiter.Text.Length);
                    }
                    // "123456" is over 99999 and has no separator, so its last character is
                    // removed, giving "12345".
                    if (Convert.ToDecimal(edtLiter.Text, CultureInfo.InvariantCulture) > 99999)
                    {
                        if (maxLtr.Contains(decimalSeparator))
                        {
                            if (edtLiter.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxLtr = maxLtr.Remove(maxLtr.Length - 1);
                                edtLiter.Text = maxLtr;
                                edtLiter.SetSelection(edtLiter.Text.Length);
                            }
                        }
                        else
                        {
                            maxLtr = maxLtr.Remove(maxLtr.Length - 1);
                            edtLiter.Text = maxLtr;
                            edtLiter.SetSelection(edtLiter.Text.Length);
                        }

                    }
                    else
                    {
                        if (maxLtr.Contains(decimalSeparator))
                        {
                            if (edtLiter.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                maxLtr = maxLtr.Remove(maxLtr.Length - 1);
                                edtLiter.Text = maxLtr;
                                edtLiter.SetSelection(edtLiter.Text.Length);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same filtering for the odometer with a limit of 9999999 and only one decimal, so
        /// "12345.67" is cut to "12345.6".
        /// </summary>
        private void EdtOdometer_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtOdometer.Text != "")
                {
                    string maxOdometer = edtOdometer.Text;
                    CultureInfo.CurrentCulture.ClearCachedData();
                    char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        if (edtOdometer.Text.Substring(edtOdometer.Text.Length - 1, 1) == ",")
                        {
                            edtOdometer.Text = edtOdometer.Text.Remove(edtOdometer.Text.Length - 1, 1);
                            edtOdometer.SetSelection(edtOdometer.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtOdometer.Text.Substring(edtOdometer.Text.Length - 1, 1) == ".")
                        {
                            edtOdometer.Text = edtOdometer.Text.Remove(edtOdometer.Text.Length - 1, 1);
                            edtOdometer.SetSelection(edtOdometer.Text.Length);
                            return;
                        }
                    }
                    if (edtOdometer.Text == decimalSeparator.ToString())
                    {
                        edtOdometer.Text = "0" + edtOdometer.Text;
                        edtOdometer.SetSelection(edtOdometer.Text.Length);
                    }
                    if (Convert.ToDecimal(edtOdometer.Text, CultureInfo.InvariantCulture) > 9999999)
                    {
                        if (maxOdometer.Contains(decimalSeparator))
                        {
                            if (edtOdometer.Text.Split(decimalSeparator)[1].Length > 1)
                            {
                                maxOdometer = maxOdometer.Remove(maxOdometer.Length - 1);
                                edtOdometer.Text = maxOdometer;
                                edtOdometer.SetSelection(edtOdometer.Text.Length);
                            }
                        }
                        else
                        {
                            maxOdometer = maxOdometer.Remove(maxOdometer.Length - 1);
                            edtOdometer.Text = maxOdometer;
                            edtOdometer.SetSelection(edtOdometer.Text.Length);
                        }

                    }
                    else
                    {
                        if (maxOdometer.Contains(decimalSeparator))
                        {
                            if (edtOdometer.Text.Split(decimalSeparator)[1].Length > 1)
                            {
                                maxOdometer = maxOdometer.Remove(maxOdometer.Length - 1);
                                edtOdometer.Text = maxOdometer;
                                edtOdometer.SetSelection(edtOdometer.Text.Length);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Asks for confirmation before deleting; only the positive button goes on to
        /// AcceptDelete_Click.
        /// </summary>
        private void BuildAlertDialogDelete(string title, string msg, string accept, string cancel)
        {
            var alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle(title)
                .SetMessage(msg)
                .SetPositiveButton(accept, (senderAlert, args) =>
                {
                    alert.Dispose();
                    AcceptDelete_Click();
                })
                .SetNegativeButton(cancel, (senderAlert, args) =>
                {
                    alert.Dispose();
                });
            alert.Create().Show();
        }
        /// <summary>
        /// Builds a FuelEntry from the current form the same way SubmitData does and sends it to
        /// deleteCompletedFuelLog; any reply other than "E" is treated as success and reopens
        /// FuelLogList.
        /// </summary>
        private async void AcceptDelete_Click()
        {
            try
            {
                long _id = 0;
                if (action.Equals("edit"))
                {
                    _id = (Convert.ToInt64(refuel_id));
                }
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.deleting_progress_text) + "");
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                String date = selectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                string time = edtOdometerTime.Text.ToUpper();
                String str_full = switch1.Checked ? "Y" : "N";
                FuelEntry fuelEntry = new FuelEntry
                {
                    plateCode = SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString(),
                    displayrefuelDate = date,
                    displayrefuelTime = time,
                    refuelTime = rflDatetime,
                    isReset = "N",
                    odometer = Convert.ToDouble(edtOdometer.Text, CultureInfo.InvariantCulture),
                    fuelinLitre = Convert.ToDouble(edtLiter.Text, CultureInfo.InvariantCulture),
                    amount = Convert.ToDouble(edtamount.Text, CultureInfo.InvariantCulture),
                    fuelCostPerLitre = Convert.ToDouble(edtPrice_liter.Text, CultureInfo.InvariantCulture),
                    isFull = str_full,
                    serviceTypeCategoryCode = "FUEL",
                };
                // A visible close icon means the slot holds a bill, which is sent as base64 JPEG;
                // empty slots are sent as "NA".
                if (img_bill_close.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath = BitmapToBase64(conv_bm);
                }
                else
                {
                    fuelEntry.billPath = "NA";
                }
                if (img_bill_close1.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath1 = BitmapToBase64(conv_bm1);
                }
                else
                {
                    fuelEntry.billPath1 = "NA";
                }
                if (img_bill_close2.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath2 = BitmapToBase64(conv_bm2);
                }
                else
                {
                    fuelEntry.billPath2 = "NA";
                }
                ServiceController svc = new ServiceController();
                string response = await svc.deleteCompletedFuelLog(fuelEntry);
                mProgressDialog.Dismiss();
                // Only "E" counts as failure here, whereas SubmitData requires exactly "S" for
                // success.
                if (!response.Equals("E"))
                {
                    LoadFuelLogList();
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_removing), Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.text_ok), this);
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                // The spinner is dismissed on failure so the screen does not stay blocked.
                mProgressDialog?.Dismiss();
            }
        }
        private void BtnSubmit_Click(object sender, EventArgs e)
        {
            // Validation, saving and navigation all happen in SubmitData.
            SubmitData();
        }
        private void Delete_data()
        {
            try
            {
                BuildAlertDialogDelete(Resources.GetString(Resource.String.title_remove_fuellog), Resources.GetString(Resource.String.msg_remove_fuellog), Resources.GetString(Resource.String.text_yes), Resources.GetString(Resource.String.text_No));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Unlike the back key, this path passes the origin extra on to FuelLogList.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent intent1 = new Intent(this, typeof(FuelLogList));
            intent1.PutExtra("EXTRA_ORIGIN", origin);
            Finish();
            StartActivity(intent1);
        }
        /// <summary>
        /// Starts a fresh FuelLogList after the base handling instead of relying on the back stack;
        /// no origin extra is sent.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Intent intent1 = new Intent(this, typeof(FuelLogList));
            Finish();
            StartActivity(intent1);
        }
        /// <summary>
        /// Looks up the views, puts the bill slots in their empty state, fills default values and
        /// attaches the focus, click and picker handlers; the text filters are attached later in
        /// OnCreate.
        /// </summary>
        private void InitControls()
        {
            try
            {
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbar_title);
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                txtamount = FindViewById<TextInputLayout>(Resource.Id.edt_amount);
                txtPrice_liter = FindViewById<TextInputLayout>(Resource.Id.edt_price_liter);
                txtLiter = FindViewById<TextInputLayout>(Resource.Id.edt_liters);
                txtOdometer = FindViewById<TextInputLayout>(Resource.Id.edt_odometer);
                txtOdometerDate = FindViewById<TextInputLayout>(Resource.Id.edt_odometer_date);
                txtOdometerTime = FindViewById<TextInputLayout>(Resource.Id.edt_odometer_time);
                frame = FindViewById<FrameLayout>(Resource.Id.frame);
                frame1 = FindViewById<FrameLayout>(Resource.Id.frame1);
                frame2 = FindViewById<FrameLayout>(Resource.Id.frame2);
                img_bill = FindViewById<ImageView>(Resource.Id.img_bill);
                img_bill_close = FindViewById<ImageView>(Resource.Id.img_bill_close);
                img_bill1 = FindViewById<ImageView>(Resource.Id.img_bill1);
                img_bill_close1 = FindViewById<ImageView>(Resource.Id.img_bill_close1);
                img_bill2 = FindViewById<ImageView>(Resource.Id.img_bill2);
                img_bill_close2 = FindViewById<ImageView>(Resource.Id.img_bill_close2);
                fabClose = FindViewById<FloatingActionButton>(Resource.Id.fabClose);
                viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);

                frame_bill = FindViewById<FrameLayout>(Resource.Id.frame_bill);
                // Initial bill state: pager overlay hidden, no close icons, only slot 0 visible,
                // every slot padded as empty.
                frame_bill.Visibility = ViewStates.Invisible;
                img_bill_close.Visibility = ViewStates.Invisible;
                img_bill_close1.Visibility = ViewStates.Invisible;
                img_bill_close2.Visibility = ViewStates.Invisible;
                img_bill.Visibility = ViewStates.Visible;
                img_bill1.Visibility = ViewStates.Invisible;
                img_bill2.Visibility = ViewStates.Invisible;
                img_bill.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                img_bill1.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                img_bill2.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                // The edit boxes come from their TextInputLayouts; everything below that uses them
                // depends on these assignments.
                edtamount = txtamount.EditText;
                edtPrice_liter = txtPrice_liter.EditText;
                edtLiter = txtLiter.EditText;
                edtOdometer = txtOdometer.EditText;
                edtOdometerDate = txtOdometerDate.EditText;
                edtOdometerTime = txtOdometerTime.EditText;
                switch1 = FindViewById<Switch>(Resource.Id.switch1);
                btnSubmit = FindViewById<Button>(Resource.Id.submitbtn);
                toolbar_title.Text = Resources.GetString(Resource.String.title_add_entry);
                // The vehicle name subtitle is set only when a current vehicle exists, but
                // SubmitData later reads gCurrentVehicle.vehicleID without such a check.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    toolbar_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
                // Add mode is the default; OnCreate overwrites it from EXTRA_ACTION afterwards.
                action = "add";
                // Hints carry the shared currency, giving text like "<amount label> (<currency>)".
                txtamount.Hint = Resources.GetString(Resource.String.str_amount) + " (" + SharedUtilityFunctions.gCurrency + ")";
                txtPrice_liter.Hint = Resources.GetString(Resource.String.str_fuel_price) + " (" + SharedUtilityFunctions.gCurrency + ")";
                edtOdometerTime.Click += EdtOdometerTime_Click;
                edtOdometerDate.Click += EdtOdometerDate_Click;
                // New entries default to the current date and time and to the last known odometer
                // reading held in SharedUtilityFunctions.gOdometer.
                selectedDate = DateTime.Now;
                edtOdometerDate.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                edtOdometerTime.Text = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                edtOdometer.Text = SharedUtilityFunctions.gOdometer.ToString();
                // Leaving any of amount, litres or price recalculates a missing value from the
                // other two.
                edtamount.FocusChange += Edtamount_FocusChange;
                edtLiter.FocusChange += EdtLiter_FocusChange;
                edtPrice_liter.FocusChange += EdtPrice_liter_FocusChange;
                edtOdometer.FocusChange += edtOdometer_FocusChange;

                layoutNote = FindViewById<LinearLayout>(Resource.Id.layoutNote);
                ll_odometer = FindViewById<LinearLayout>(Resource.Id.ll_odometer);
                layoutOdo = FindViewById<LinearLayout>(Resource.Id.layoutOdo);
                layoutNote.Click += layoutNote_Click;
                edtOdometer.SetBackgroundResource(Resource.Color.row_border);
                layoutNote.SetBackgroundResource(Resource.Color.row_border);
                TabLayout tab = FindViewById<TabLayout>(Resource.Id.tabLayout);
                // Links the tab dots to the pager pages.
                tab.SetupWithViewPager(viewPager, true);
                // All three slots and all three close icons share one handler each, which tells
                // the slot apart by sender or id.
                img_bill.Click += Imgbill_Background_Click;
                img_bill1.Click += Imgbill_Background_Click;
                img_bill2.Click += Imgbill_Background_Click;
                img_bill_close.Click += Img_Bill_Close_Click;
                img_bill_close1.Click += Img_Bill_Close_Click;
                img_bill_close2.Click += Img_Bill_Close_Click;
                fabClose.Click += FabClose_Click;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred:" + e);
            }
        }
        /// <summary>
        /// Opens a bottom sheet to save the current pager page; imgsave must contain one image view
        /// per page, since it is indexed by the pager's current item.
        /// </summary>
        public void ViewPager_LongClick(List<ImageView> imgsave)
        {
            int pos = viewPager.CurrentItem;
            saveimg = imgsave[pos];
            mBottomSheetDialog = new Dialog(this, Resource.Style.MaterialDialogSheet);
            mBottomSheetDialog.SetContentView(Resource.Layout.device_savetophone_sheet);
            mBottomSheetDialog.SetCancelable(true);
            LinearLayout ll_savetophone = mBottomSheetDialog.FindViewById<LinearLayout>(Resource.Id.layout_save);
            ll_savetophone.Click += SavetoPhone_Btn_Click;
            mBottomSheetDialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            mBottomSheetDialog.Window.SetGravity(GravityFlags.Bottom);
            mBottomSheetDialog.Show();
        }
        private void CreateDirectoryForPictures()
        {
            try
            {
                // Writes the shared ImagInfo._dir, which the camera flow also uses, so this
                // changes where DeleteAllFolderContents deletes afterwards.
                ImagInfo._dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "FuelBills");
                if (!ImagInfo._dir.Exists())
                {
                    ImagInfo._dir.Mkdirs();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        private void SavetoPhone_Btn_Click(object sender, EventArgs e)
        {
            // Assumes the saved page shows a BitmapDrawable; the cast throws otherwise.
            Bitmap bitmap = ((Android.Graphics.Drawables.BitmapDrawable)saveimg.Drawable).Bitmap;
            CreateDirectoryForPictures();
            // The file name carries DateTime.Now.ToFileTime(), so saves made at different moments
            // get different names.
            string strMyImagePath = ImagInfo._dir.Path + "/" + string.Format("fuelbill_{0}.jpg", DateTime.Now.ToFileTime());
            var fileStream = new FileStream(strMyImagePath, FileMode.Create);
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fileStream);
            fileStream.Close();
            // A media scan broadcast makes the new JPEG visible to gallery apps.
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(strMyImagePath));
            mediaScanIntent.SetData(contentUri);
            SendBroadcast(mediaScanIntent);
            Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.text_downloadto_phone), ToastLength.Short).Show();
            mBottomSheetDialog.Hide();

        }
        private void FabClose_Click(object sender, EventArgs e)
        {
            frame_bill.Visibility = ViewStates.Invisible;
        }
        private void layoutNote_Click(object sender, EventArgs e)
        {
            // Tapping the note only shows an informational dialog; it changes no form state.
            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_odometer_not_available), Resources.GetString(Resource.String.msg_read_meter), Resources.GetString(Resource.String.text_ok), this);
        }
        /// <summary>
        /// Outlines the odometer row while its field has focus.
        /// </summary>
        private void edtOdometer_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (edtOdometer.IsFocused)
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.border_text_focus);
            }
            else
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.border_nofocus);
            }
        }
        /// <summary>
        /// When the price field loses focus, fills the missing one of amount, price and litres from
        /// the other two; empty fields count as zero, and ',' is changed to '.' so text in either
        /// separator style parses with the invariant culture.
        /// </summary>
        private void EdtPrice_liter_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                if (!edtPrice_liter.IsFocused)
                {
                    double amt = 0, pltr = 0, ltr=0;
                    if (edtamount.Text.Trim().Equals(""))
                    {
                        amt = 0;
                    }
                    else
                    {
                        amt = Convert.ToDouble(edtamount.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtPrice_liter.Text.Trim().Equals(""))
                    {
                        pltr = 0;
                    }
                    else
                    {
                        pltr = Convert.ToDouble(edtPrice_liter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtLiter.Text.Trim().Equals(""))
                    {
                        ltr = 0;
                    }
                    else
                    {
                        ltr = Convert.ToDouble(edtLiter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    // With two or more of the three values zero there is nothing to derive, so the
                    // method stops.
                    if (amt== 0 && pltr == 0)
                    {
                        return;
                    }
                    if (amt==0 && ltr == 0)
                    {
                        return;
                    }
                    if (ltr==0 && pltr == 0)
                    {
                        return;
                    }
                    // When all three are filled, litres are recomputed from amount and price to
                    // two decimals and replace what was typed, for example 50 / 1.6 = 31.25.
                    if (amt > 0 && ltr>0 && pltr > 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        // A computed amount over 999.99 litres is replaced by 999.99 after an
                        // error dialog.
                        if (ltr > 999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error),Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok),this);
                      
                            edtLiter.Text ="999.99";
                        }
                        else
                        {
                            // ToString uses the current culture, so a comma locale shows "31,25";
                            // the comma replacement when values are read back copes with that.
                            edtLiter.Text = ltr.ToString();
                        }
                        return;
                    }
                    // Amount missing: price times litres, for example 1.45 × 20 = 29.
                    if (amt==0)
                    {
                        amt = (Math.Round((pltr * ltr) * 100.0) / 100.0);
                        edtamount.Text = amt.ToString();
                    }
                    else if (pltr == 0)
                    {
                        pltr = (Math.Round((amt / ltr) * 100.0) / 100.0);
                        edtPrice_liter.Text = pltr.ToString();
                    }
                    else if(ltr == 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        if (ltr>999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok), this);

                            edtLiter.Text = "999.99";
                        }
                        else
                        {
                            edtLiter.Text = ltr.ToString();
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }   
        /// <summary>
        /// Same recalculation rules as the price handler, run when the litres field loses focus;
        /// the field that lost focus does not change which value is derived.
        /// </summary>
        private void EdtLiter_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                if (!edtLiter.IsFocused)
                {
                    double amt = 0, pltr = 0, ltr = 0;
                    if (edtamount.Text.Trim().Equals(""))
                    {
                        amt = 0;
                    }
                    else
                    {
                        amt = Convert.ToDouble(edtamount.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtPrice_liter.Text.Trim().Equals(""))
                    {
                        pltr = 0;
                    }
                    else
                    {
                        pltr = Convert.ToDouble(edtPrice_liter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtLiter.Text.Trim().Equals(""))
                    {
                        ltr = 0;
                    }
                    else
                    {
                        ltr = Convert.ToDouble(edtLiter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (amt == 0 && pltr == 0)
                    {
                        return;
                    }
                    if (amt == 0 && ltr == 0)
                    {
                        return;
                    }
                    if (ltr == 0 && pltr == 0)
                    {
                        return;
                    }
                    if (amt > 0 && ltr > 0 && pltr > 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        if (ltr > 999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok), this);

                            edtLiter.Text = "999.99";
                        }
                        else
                        {
                            edtLiter.Text = ltr.ToString();
                        }
                        return;
                    }
                    if (amt == 0)
                    {
                        amt = (Math.Round((pltr * ltr) * 100.0) / 100.0);
                        edtamount.Text = amt.ToString();
                    }
                    else if (pltr == 0)
                    {
                        pltr = (Math.Round((amt / ltr) * 100.0) / 100.0);
                        edtPrice_liter.Text = pltr.ToString();
                    }
                    else if (ltr == 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        if (ltr > 999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok), this);

                            edtLiter.Text = "999.99";
                        }
                        else
                        {
                            edtLiter.Text = ltr.ToString();
                        }

                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Same recalculation rules again, run when the amount field loses focus.
        /// </summary>
        private void Edtamount_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                if (!edtamount.IsFocused)
                {
                    double amt = 0, pltr = 0, ltr = 0;
                    if (edtamount.Text.Trim().Equals(""))
                    {
                        amt = 0;
                    }
                    else
                    {
                        amt = Convert.ToDouble(edtamount.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtPrice_liter.Text.Trim().Equals(""))
                    {
                        pltr = 0;
                    }
                    else
                    {
                        pltr = Convert.ToDouble(edtPrice_liter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (edtLiter.Text.Trim().Equals(""))
                    {
                        ltr = 0;
                    }
                    else
                    {
                        ltr = Convert.ToDouble(edtLiter.Text.Replace(',', '.').Trim(), CultureInfo.InvariantCulture);
                    }
                    if (amt == 0 && pltr == 0)
                    {
                        return;
                    }
                    if (amt == 0 && ltr == 0)
                    {
                        return;
                    }
                    if (ltr == 0 && pltr == 0)
                    {
                        return;
                    }
                    if (amt > 0 && ltr > 0 && pltr > 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        if (ltr > 999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok), this);

                            edtLiter.Text = "999.99";
                        }
                        else
                        {
                            edtLiter.Text = ltr.ToString();
                        }
                        return;
                    }
                    if (amt == 0)
                    {
                        amt = (Math.Round((pltr * ltr) * 100.0) / 100.0);
                        edtamount.Text = amt.ToString();
                    }
                    else if (pltr == 0)
                    {
                        pltr = (Math.Round((amt / ltr) * 100.0) / 100.0);
                        edtPrice_liter.Text = pltr.ToString();
                    }
                    else if (ltr == 0)
                    {
                        ltr = (Math.Round((amt / pltr) * 100.0) / 100.0);
                        if (ltr > 999.99)
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_overallfuelprice), Resources.GetString(Resource.String.text_ok), this);

                            edtLiter.Text = "999.99";
                        }
                        else
                        {
                            edtLiter.Text = ltr.ToString();
                        }

                    }
                }
            }
            catch (Exception)
            {

            }
        }
        private void EdtOdometerDate_Click(object sender, EventArgs e)
        {
            // The picker callback stores the chosen date and shows it in the same MMM dd, yyyy
            // format as the defaults.
            DatePickerFragment frag = new DatePickerFragment(delegate (DateTime date)
            {
                selectedDate = date;
                edtOdometerDate.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }
        private void EdtOdometerTime_Click(object sender, EventArgs e)
        {
            TimePickerFragment frag = TimePickerFragment.NewInstance(delegate (TimeSpan time)
            {
                selectedTime = time;
                // Adding the picked time to today only serves formatting: 14:05 is shown as "02:05
                // PM".
                DateTime resultTime = DateTime.Today.Add(time);
                edtOdometerTime.Text = resultTime.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            });
            frag.Show(FragmentManager, TimePickerFragment.TAG);

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The delete item exists only in edit mode; action has been set in OnCreate before the
            // menu is created.
            if (action == "edit")
            {
                MenuInflater.Inflate(Resource.Menu.delete_menu, menu);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Delete asks for confirmation first; every item, delete included, is also passed to
            // the base implementation.
            if (item.ItemId == Resource.Id.action_delete)
            {
                Delete_data();
            }
            return base.OnOptionsItemSelected(item);
        }
        public Bitmap Base64ToBitmap(string base64String)
        {
            // BitmapFactory detects the image format from the decoded bytes, so PNG or JPEG
            // content both work; it returns null when the bytes are not an image.
            byte[] imageAsBytes = Base64.Decode(base64String, Base64Flags.Default);
            return BitmapFactory.DecodeByteArray(imageAsBytes, 0, imageAsBytes.Length);
        }
        public string BitmapToBase64(Bitmap bitmap)
        {
            MemoryStream stream = new MemoryStream();
            // Uploads are always JPEG at quality 100, whatever format the bill came in.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            byte[] bytes = stream.ToArray();
            return Base64.EncodeToString(bytes, Base64Flags.Default);
        }
        /// <summary>
        /// Validates the form, sends the entry through UpdateFuelEntry and on an "S" reply either
        /// asks whether to update the vehicle odometer or returns to the list.
        /// </summary>
        private async void SubmitData()
        {
            try
            {
                long _id = 0;
                string date = selectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                string time = edtOdometerTime.Text.ToUpper();

                if (action.Equals("edit"))
                {
                    _id = (Convert.ToInt64(refuel_id));
                }
                string str_full = switch1.Checked ? "Y" : "N";
                // Checks run in this order and stop at the first failure: empty amount, price,
                // litres, odometer, then each of amount, price and litres being exactly the text
                // "0".
                if (string.IsNullOrWhiteSpace(edtamount.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_missing_amount), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }else if (string.IsNullOrWhiteSpace(edtPrice_liter.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_missing_price_per_liter), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                else if (string.IsNullOrWhiteSpace(edtLiter.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_require_liter), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                else if (string.IsNullOrWhiteSpace(edtOdometer.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_missing_mileage), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                else if (edtamount.Text=="0")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_missing_amount), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                else if (edtPrice_liter.Text == "0")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_missing_price_per_liter), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                else if (edtLiter.Text == "0")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_require_liter), Resources.GetString(Resource.String.text_ok), this);
                    return;
                }
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_progressbar_text) + "");
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // Commas are replaced with '.' before the invariant parse, so "12,5" is stored as
                // 12.5.
                FuelEntry fuelEntry = new FuelEntry
                {
                    plateCode = SharedUtilityFunctions.gCurrentVehicle.vehicleID.ToString(),
                    displayrefuelDate = date,
                    displayrefuelTime = time,
                    refuelTime = rflDatetime,
                    isReset = "N",
                    odometer = Convert.ToDouble(edtOdometer.Text.Replace(",","."), CultureInfo.InvariantCulture),
                    fuelinLitre = Convert.ToDouble(edtLiter.Text.Replace(",", "."), CultureInfo.InvariantCulture),
                    amount = Convert.ToDouble(edtamount.Text.Replace(",", "."), CultureInfo.InvariantCulture),
                    fuelCostPerLitre = Convert.ToDouble(edtPrice_liter.Text.Replace(",", "."), CultureInfo.InvariantCulture),
                    isFull = str_full,
                    serviceTypeCategoryCode = "FUEL",

                };
                // Slot contents are sent the same way as in AcceptDelete_Click: base64 JPEG when
                // the close icon is visible, "NA" otherwise.
                if (img_bill_close.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath = BitmapToBase64(conv_bm);
                }
                else
                {
                    fuelEntry.billPath = "NA";
                }
                if (img_bill_close1.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath1 = BitmapToBase64(conv_bm1);
                }
                else
                {
                    fuelEntry.billPath1 = "NA";
                }
                if (img_bill_close2.Visibility == ViewStates.Visible)
                {
                    fuelEntry.billPath2 = BitmapToBase64(conv_bm2);
                }
                else
                {
                    fuelEntry.billPath2 = "NA";
                }
                ServiceController svc = new ServiceController();
                string response = await svc.UpdateFuelEntry(fuelEntry);
                mProgressDialog.Dismiss();
                if (response.Equals("S"))
                {
                    // A new entry whose odometer differs from the shared reading triggers the
                    // prompt; edits, and entries that match, go straight back to the list.
                    if ((Convert.ToDouble(edtOdometer.Text.Replace(",", "."), CultureInfo.InvariantCulture) != (Convert.ToDouble(SharedUtilityFunctions.gOdometer, CultureInfo.InvariantCulture))))
                    {
                        if (_id == 0)
                        {
                            BuildAlertDialog(Resources.GetString(Resource.String.title_mismatch_odometer), Resources.GetString(Resource.String.msg_mismatch_odometer) + SharedUtilityFunctions.gOdometer.ToString() + Resources.GetString(Resource.String.msg_mismatch_odometer_part2), Resources.GetString(Resource.String.text_yes), Resources.GetString(Resource.String.text_No));
                        }
                        else
                        {
                            StartFuelLogList();
                        }
                    }
                    else
                    {
                        StartFuelLogList();
                    }
                    // The held bitmaps are dropped after success so they are not kept by this
                    // finished activity.
                    conv_bm = conv_bm1 = conv_bm2 = null;

                }
                else
                {
                    // "E" gets the service-down message; any other reply that is not "S" gets the
                    // unknown-error message.
                    if (response == "E")
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_service_down), Resources.GetString(Resource.String.text_ok), this);
                    }
                    else
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_server_error), Resources.GetString(Resource.String.err_unknown_error), Resources.GetString(Resource.String.text_ok), this);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: "+e);
                mProgressDialog?.Dismiss();
            }
        }
        private void StartFuelLogList()
        {
            // Finishing before starting the list keeps this form off the back stack.
            Intent intent = new Intent(this, typeof(FuelLogList));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Deletes every file in the folder held by ImagInfo._dir; it runs after a camera picture
        /// is already decoded into memory, so the captured file is no longer needed.
        /// </summary>
        private void DeleteAllFolderContents()
        {
            try
            {
                if (ImagInfo._dir.IsDirectory)
                {
                    string[] filenames = ImagInfo._dir.List();
                    for (int i = 0; i < filenames.Length; i++)
                    {
                        new Java.IO.File(ImagInfo._dir, filenames[i]).Delete();
                        SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Android.Net.Uri.FromFile(new Java.IO.File(filenames[i]))));
                    }
                }
            }
            finally
            {
                // Forces a collection in the finally block whether or not the deletion throws.
                System.GC.Collect();
            }
        }
        
        /// <summary>
        /// Offers to copy the entered odometer to the vehicle: yes runs UpdateOdometer, no goes
        /// straight to the list.
        /// </summary>
        private void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            var alert = new Android.Support.V7.App.AlertDialog.Builder(this);
            alert.SetTitle(title)
                .SetMessage(msg)
                .SetPositiveButton(accept, (senderAlert, args) =>
                {
                    alert.Dispose();
                    UpdateOdometer();
                })
                .SetNegativeButton(cancel, (senderAlert, args) =>
                {
                    alert.Dispose();
                    LoadFuelLogList();
                });
            alert.Create().Show();
        }

        private void LoadFuelLogList()
        {
            // Behaves the same as StartFuelLogList.
            Intent intent = new Intent(this, typeof(FuelLogList));
            Finish();
            StartActivity(intent);
        }

        private async void UpdateOdometer()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading_progressbar_text) + "");
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                string _odo = edtOdometer.Text.Replace(",", ".");
                // The odometer field is sent with "." as the decimal mark. The shared reading only
                // changes when the server answers "S".
                string response = await VehicleAPI.updateOdometer(_odo);
                mProgressDialog.Dismiss();
                if (response.Trim().Equals("S"))
                {
                    SharedUtilityFunctions.gOdometer = Convert.ToDouble(_odo, CultureInfo.InvariantCulture);
                }
                // The list opens whatever the reply; only the shared reading depends on the
                // server's answer.
                LoadFuelLogList();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
       
        protected override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Clears the slot whose close icon was tapped; SetDefaultImageResource then shifts later
        /// bills left so the filled slots stay contiguous.
        /// </summary>
        private void Img_Bill_Close_Click(object sender, EventArgs e)
        {
            ImageView imgView = (ImageView)sender;
            if (imgView.Id == img_bill_close.Id)
            {
                SetDefaultImageResource(img_bill);
            }
            if (imgView.Id == img_bill_close1.Id)
            {
                SetDefaultImageResource(img_bill1);
            }
            if (imgView.Id == img_bill_close2.Id)
            {
                SetDefaultImageResource(img_bill2);
            }
            // Any bill change relabels the submit button with the update text.
            btnSubmit.Text = Resources.GetString(Resource.String.text_update);
        }
        /// <summary>
        /// A tap on a filled slot opens the pager overlay; a tap on an empty slot starts picking a
        /// picture, with a permission check first on Android 6.0 (API 23) and above.
        /// </summary>
        private void Imgbill_Background_Click(object sender, EventArgs e)
        {
            bool isBitMap = false;
            // The tapped slot is remembered here so OnActivityResult can put the result into it.
            bill_Image = (ImageView)sender;
            if (bill_Image == img_bill2 && conv_bm2 != null)
            {
                isBitMap = true;
            }
            if (bill_Image == img_bill1 && conv_bm1 != null)
            {
                isBitMap = true;
            }
            if (bill_Image == img_bill && conv_bm != null)
            {
               isBitMap = true;
            }
            if (!isBitMap)
            {
                // Runtime permissions apply from API 23; older versions granted them at install,
                // so the chooser opens directly.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    GetPermissions(sender);
                }
                else
                {
                    ShowChooser(sender);
                }
            }
            else
            {
                // The pager is rebuilt each time so it shows the current bitmaps.
                LoadViewPager();
                frame_bill.Visibility = ViewStates.Visible;

            }
        }
        /// <summary>
        /// Opens the chooser only when camera, write and read storage permissions are all held;
        /// otherwise it just requests them with request code 0, and a later tap checks again.
        /// </summary>
        private void GetPermissions(object sender)
        {
            bool permissionCamera;
            if (ContextCompat.CheckSelfPermission(this, PermissionSet[0]) == Permission.Granted)
            {
                permissionCamera = true;
            }
            else
            {
                permissionCamera = false;
            }

            bool permissionWriteExternalStorage;
            if (ContextCompat.CheckSelfPermission(this, PermissionSet[1]) == Permission.Granted)
            {
                permissionWriteExternalStorage = true;
            }
            else
            {
                permissionWriteExternalStorage = false;
            }
            bool permissionReadExternalStorage;

            if (ContextCompat.CheckSelfPermission(this, PermissionSet[2]) == Permission.Granted)
            {
                permissionReadExternalStorage = true;
            }
            else
            {
                permissionReadExternalStorage = false;
            }
            if (permissionCamera && permissionWriteExternalStorage != false && permissionReadExternalStorage != false)
            {
                allPermissionsGranted = true;
            }
            else
            {
                allPermissionsGranted = false;
            }

            if (!allPermissionsGranted)
            {
                ActivityCompat.RequestPermissions(this, this.PermissionSet, 0);
            }
            else
            {
                ShowChooser(sender);
            }
        }
        private void ShowChooser(object sender)
        {
            try
            {
                // Item 0 is the camera and item 1 the gallery, matching the index test in
                // PhotoChoiceDialogSelected.
                string[] items = new string[] { Resources.GetString(Resource.String.text_take_photo), Resources.GetString(Resource.String.text_choose_gallery) };
                var builderList = new Android.Support.V7.App.AlertDialog.Builder(this);
                builderList.SetCancelable(true);
                builderList.SetTitle(Resources.GetString(Resource.String.text_choose));
                // Cancel only closes the dialog.
                builderList.SetPositiveButton("Cancel", delegate { });
                builderList.SetItems(items, PhotoChoiceDialogSelected);
                builderList.Show();
                
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        private void PhotoChoiceDialogSelected(object sender, DialogClickEventArgs e)
        {
            try
            {
                // Which is the index of the tapped list item.
                if (e.Which == 0)
                {
                    GetPhotoFromCamera();
                }
                else
                {
                    GetPhotoFromLibrary();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        /// <summary>
        /// Starts an image pick limited to JPEG and PNG types and prepares a target file in the
        /// camera folder; from Android P on, the result handling reads the file path from
        /// ImagInfo._file instead of querying the media store.
        /// </summary>
        private void GetPhotoFromLibrary()
        {
            try
            {
                byCam = false;
                CreateDirectoryForCamera();

                Intent intent = new Intent(Intent.ActionPick);
                string[] mimeTypes = { "image/jpeg", "image/png", "image/jpg" };
                intent.SetType("image/*");
                intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
                // The file name carries DateTime.Now.ToFileTime(), which keeps names from
                // different moments apart.
                ImagInfo._file = new Java.IO.File(ImagInfo._dir, string.Format("fuelbill{0}.jpg", DateTime.Now.ToFileTime()));
                picUri = Android.Net.Uri.FromFile(ImagInfo._file);
                intent.PutExtra(MediaStore.ExtraOutput, picUri);
                StartActivityForResult(Intent.CreateChooser(intent, Resources.GetString(Resource.String.text_choose_picture)), 2);
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        /// <summary>
        /// Uses the public Pictures folder below Android P and the app's own external Pictures
        /// folder from P on, each with a FuelBillsCam subfolder created when missing.
        /// </summary>
        private void CreateDirectoryForCamera()
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt < (int)Android.OS.BuildVersionCodes.P)
                {
                    ImagInfo._dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "FuelBillsCam");
                }
                else
                {
                    ImagInfo._dir = new Java.IO.File(this.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures), "FuelBillsCam");
                }

                if (!ImagInfo._dir.Exists())
                {
                    ImagInfo._dir.Mkdirs();
                }

            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        private bool IsThereAnAppToTakePictures()
        {
            // Only activities that answer the image capture intent count, so the camera path is
            // skipped with a toast when none exists.
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            IList<ResolveInfo> availableActivities =
                this.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }
        /// <summary>
        /// Starts the camera app writing into a new file in the camera folder; the URI is stored in
        /// picUri so OnActivityResult can find the picture when the result intent carries no data.
        /// </summary>
        private void GetPhotoFromCamera()
        {
            try
            {

                byCam = true;
                if (IsThereAnAppToTakePictures())
                {
                    CreateDirectoryForCamera();

                    Intent intent = new Intent(MediaStore.ActionImageCapture);
                    ImagInfo._file = new Java.IO.File(ImagInfo._dir, string.Format("fuelbill_{0}.jpg", DateTime.Now.ToFileTime()));
                    // Below Android P a plain file URI is handed over; from P on a FileProvider
                    // content URI with read and write grants is used.
                    if ((int)Android.OS.Build.VERSION.SdkInt < (int)Android.OS.BuildVersionCodes.P)
                    {
                        picUri = Android.Net.Uri.FromFile(ImagInfo._file);
                    }
                    else
                    {
                        // The authority is the package name plus ".provider" and has to match a
                        // FileProvider declared for this package.
                        picUri = FileProvider.GetUriForFile(this, this.PackageName + ".provider", ImagInfo._file);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                        intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    }
                    
                    intent.PutExtra(MediaStore.ExtraOutput, picUri);
                    StartActivityForResult(intent, CAMERA_CAPTURE);
                    
                }
                else
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.err_no_camera), ToastLength.Short).Show();
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Exception occurred");
            }
        }
        /// <summary>
        /// Resolves a picked image URI to a file path in two queries: the text after the last dot
        /// of the first column of the picked row becomes the _id argument of a query on external
        /// images, whose DATA column gives the path; a null second cursor yields null.
        /// </summary>
        private string GetPathToImage(Android.Net.Uri uri)
        {
            string ext="";
                using (Android.Database.ICursor cursor = ContentResolver.Query(uri, null, null, null, null))
                {
                cursor.MoveToFirst();
                string sourceFilename = cursor.GetString(0);
                ext = sourceFilename.Substring(sourceFilename.LastIndexOf(".") + 1);
            }
            string path = null;
            String WHERE = "_id =? ";
            String[] args = new String[] { ext};
            using (Android.Database.ICursor cursor = ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null, WHERE, args, null))
            {
                if (cursor == null) return path;
                int column_index = cursor.GetColumnIndexOrThrow(MediaStore.Files.FileColumns.Data);
                cursor.MoveToFirst();
                path = cursor.GetString(column_index);
            }
            return path;
        }
        /// <summary>
        /// Picks a decode sample size: the rounded smaller of the height and width ratios, raised
        /// until the decoded pixel count is at most twice the requested area. For 4000×3000 to
        /// 612×459 both ratios round to 7, and 12,000,000 / 49 = 244,898 is under 561,816, so 7 is
        /// returned.
        /// </summary>
        public int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image

            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int heightRatio = (int)Math.Round((float)height / (float)reqHeight);
                int widthRatio = (int)Math.Round((float)width / (float)reqWidth);
                inSampleSize = heightRatio < widthRatio ? heightRatio : widthRatio;
            }

            float totalPixels = width * height;
            float totalReqPixelsCap = reqWidth * reqHeight * 2;
            while (totalPixels / (inSampleSize * inSampleSize) > totalReqPixelsCap)
            {
                inSampleSize++;
            }
            return inSampleSize;
        }
        /// <summary>
        /// Loads a picture from a URI, fits it within 612×816 keeping its aspect ratio, turns it
        /// upright from its EXIF orientation, then round-trips it through JPEG at quality 80 and
        /// returns the decoded result, or null when that step fails.
        /// </summary>
        public Bitmap compressImage(Android.Net.Uri uri,bool gal)
        {
            string image = uri.ToString();
            Bitmap bitmap = null;
            Bitmap scaledBitmap = null;
            int orientation = 0;
            BitmapFactory.Options options = new BitmapFactory.Options();
            options = new BitmapFactory.Options();
            // With InJustDecodeBounds set, decoding only fills OutWidth and OutHeight without
            // allocating pixels.
            options.InJustDecodeBounds = true;
            string filepath=image;
            // Gallery pictures are read from a file path: ImagInfo._file from Android P on,
            // otherwise the path resolved from the media store.
            if (gal)
            {
                var version = Android.OS.Build.VERSION.SdkInt;
                string filePath;
                if (version >= Android.OS.BuildVersionCodes.P)
                {
                    filePath = ImagInfo._file.Path;
                }
                else
                {
                    filePath = GetPathToImage(picUri);
                }
                filepath = filePath;
            }

            Bitmap cpBitmap = null;
            try
            {
                cpBitmap = BitmapFactory.DecodeFile(filepath);
            }
            catch (OutOfMemoryException)
            {
                try
                {
                    options.InSampleSize = 2;
                    cpBitmap = BitmapFactory.DecodeFile(filepath, options);
                }
                catch (Exception)
                {
                }
            }
            // Reads the picture's real size from the URI stream into options for the calculations
            // below.
            BitmapFactory.DecodeStream(ContentResolver.OpenInputStream(Android.Net.Uri.Parse(image)), null, options);
            int height = options.OutHeight;
            int width = options.OutWidth;

            // Targets: a 612 by 816 portrait box whose ratio is 0.75.
            float maxHeight = 816.0f;
            float maxWidth = 612.0f;
            float imgBtmratio = (float)width / (float)height;
            float maxRatio = maxWidth / maxHeight;


            // A 4000×3000 picture has ratio 1.33, above 0.75, so its width becomes 612 and its
            // height 3000 × 612 / 4000 = 459.
            if (height > maxHeight || width > maxWidth)
            {
                if (imgBtmratio < maxRatio)
                {
                    //adjust width according to maxHeight
                    imgBtmratio = maxHeight / height;
                    width = (int)((imgBtmratio * width));
                    height = (int)maxHeight;
                }
                else if (imgBtmratio > maxRatio)
                {
                    //adjust height according to maxWidth
                    imgBtmratio = maxWidth / width;
                    height = (int)(imgBtmratio * height);
                    width = (int)maxWidth;
                }
                else
                {
                    // Equal ratios, for example 3000×4000, go straight to 612×816.
                    height = (int)maxHeight;
                    width = (int)maxWidth;

                }
            }

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, width, height);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;

            options.InDither = false;
            options.InPurgeable = true;
            options.InInputShareable = true;
            options.InTempStorage = new byte[16 * 1024];

            try
            {

                bitmap = null;
                Java.IO.File file = new Java.IO.File(image);
                try
                {
                    string current_Image_File_Path;
                    if (gal)
                    {
                        // The EXIF path is built from the URI's last segment for gallery picks and
                        // from the camera folder plus that name otherwise; any EXIF failure leaves
                        // orientation at 0, meaning no rotation.
                        current_Image_File_Path = file.Name.Replace("%2F", "/");
                    }
                    else
                    {
                        current_Image_File_Path = ImagInfo._dir.Path + "/" + file.Name;
                    }
                    ExifInterface exif = new ExifInterface(current_Image_File_Path);
                    orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 0);
                    
                }
                catch (Exception)
                {

                }
                // ARGB_8888 keeps full colour for the decoded bill.
                options.InPreferredConfig = Bitmap.Config.Argb8888;
                bitmap = BitmapFactory.DecodeStream(ContentResolver.OpenInputStream(Android.Net.Uri.Parse(image)), null, options);
            }
            catch (OutOfMemoryException)
            {
                try
                {
                    options.InSampleSize = 2;
                    bitmap = BitmapFactory.DecodeFile(filepath, options);
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // EXIF orientation 6 is rotated 90 degrees, 8 by 270 and 3 by 180; any other value
                // above 1 gets 90.
                if (orientation > 1)
                {
                    Matrix mtx = new Matrix();
                    if (orientation == 6)
                    {
                        mtx.SetRotate(90);
                    }
                    else if (orientation == 8)
                    {
                        mtx.SetRotate(270);
                    }
                    else if (orientation == 3)
                    {
                        mtx.SetRotate(180);
                    }
                    else
                    {
                        mtx.PostRotate(90);
                    }

                    // A rotated picture keeps its decoded size rather than the fitted width and
                    // height.
                    scaledBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, mtx, true);
                }
                else
                {
                    // An upright picture is drawn into a new empty bitmap of the fitted size
                    // through the scale matrix below.
                    scaledBitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);

                }
            }
            catch (OutOfMemoryException)
            {

            }
            // Ratios between the fitted size and the decoded size: a bitmap decoded at 1224×918
            // for a 612×459 target gives 0.5 on both axes.
            float ratioX = (float)width / (float)options.OutWidth;

            //scale according to the ratio in dimension      
            float ratioY = (float)height / (float)options.OutHeight;
            float middleX = width / 2.0f;
            float middleY = height / 2.0f;

            Matrix scaleMatrix = new Matrix();
            // Scaling about the centre (306, 229.5) in that example maps the bitmap drawn from
            // (-306, -229.5) onto 0..612 by 0..459.
            scaleMatrix.SetScale(ratioX, ratioY, middleX, middleY);
            if (orientation > 1)
            {
                if (orientation == 6)
                {
                    scaleMatrix.SetRotate(90);
                }
                else if (orientation == 8)
                {
                    scaleMatrix.SetRotate(270);
                }
                else if (orientation == 3)
                {
                    scaleMatrix.SetRotate(180);
                }
                else
                {
                    scaleMatrix.PostRotate(90);
                }
                scaleMatrix.PostScale(bitmap.Width, bitmap.Height);
            }

            Canvas canvas = new Canvas(scaledBitmap);
            canvas.Matrix = scaleMatrix;
            if (orientation > 1)
            {
                // A rotated image is already the source redrawn through its rotation above, so it
                // is not drawn over again.
            }
            else if (gal)
            {
                // Drawing at the centre minus half the bitmap size places the bitmap's middle on
                // the target's middle before scaling.
                canvas.DrawBitmap(bitmap, middleX - bitmap.Width / 2, middleY - bitmap.Height / 2, new Paint(PaintFlags.FilterBitmap));
            }
            else
            {
                // The camera image is centred on the target whether it is narrower or wider than it;
                // the scale matrix then fits it to the target.
                if (middleX - bitmap.Width / 2 > 0)
                {
                    canvas.DrawBitmap(bitmap, middleX - bitmap.Width / 2, middleY - bitmap.Height / 2, new Paint(PaintFlags.FilterBitmap));
                }
                else
                {
                    canvas.DrawBitmap(bitmap, middleX - bitmap.Width / 2, middleY - bitmap.Height / 2, new Paint(PaintFlags.FilterBitmap));
                }
            }


            Bitmap resizedBitmap = null;

            MemoryStream ms = new MemoryStream();
            try
            {
                // Compressing to JPEG and decoding again returns the quality-80 version, which is
                // what the size check in OnActivityResult measures.
                scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, ms);

                byte[] mdata = ms.ToArray();
                resizedBitmap = BitmapFactory.DecodeByteArray(mdata, 0, (int)mdata.Length);

            }
            catch (Java.IO.FileNotFoundException) { }
            return resizedBitmap;
        }
        /// <summary>
        /// Returns the output URI stored when the camera was started, for camera results that carry
        /// no data.
        /// </summary>
        private Android.Net.Uri getCaptureImageOutputUri()
        {
            Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
            return picUri;
        }
        /// <summary>
        /// Handles camera and gallery results: the picture is compressed, rejected if too large,
        /// otherwise placed as a rounded thumbnail in the slot stored in bill_Image, with the full
        /// bitmap kept in that slot's conv_bm field and the next slot revealed.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                // Cancelled or failed results change nothing.
                if (resultCode == Result.Ok)
                {
                    if (requestCode == CAMERA_CAPTURE)
                    {

                        // Some camera apps return the picture's URI in data; otherwise the URI
                        // passed to the camera is used.
                        if (data != null)
                        {
                            if (data.Data != null)
                            {
                                picUri = data.Data;
                            }
                            else
                            {
                                picUri = getCaptureImageOutputUri();
                            }
                        }
                        else
                        {
                            picUri = getCaptureImageOutputUri();
                        }
                        Bitmap pinchedBitmap = compressImage(picUri, false);
                        // ByteCount / 8192 must be at most 256: a 612×816 ARGB_8888 bitmap has 612
                        // × 816 × 4 = 1,997,568 bytes, giving 243, so it is accepted.
                        int pinchedImgSize = pinchedBitmap.ByteCount / 8192;
                        if (pinchedImgSize <= 256)
                        {
                            // The thumbnail is scaled to the slot's current size and rounded; the
                            // unscaled bitmap is what gets uploaded.
                            Bitmap convCrd = Bitmap.CreateScaledBitmap(pinchedBitmap, bill_Image.Width, bill_Image.Height, true);
                            rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                            if (pinchedBitmap != null)
                            {
                                // Filled slots get 15-pixel padding instead of the larger
                                // empty-slot padding.
                                bill_Image.SetPadding(15,15,15,15);
                                bill_Image.SetImageBitmap(rounded_bm);
                                btnSubmit.Text = Resources.GetString(Resource.String.text_update);
                                bill_Image.SetBackgroundResource(Resource.Drawable.border_upload);
                                // Slots are identified by view id; storing the bitmap and showing
                                // the close icon together keep the close icon's visibility in step
                                // with the slot content.
                                if (bill_Image.Id == img_bill.Id)
                                {
                                    conv_bm = pinchedBitmap;
                                    img_bill_close.Visibility = ViewStates.Visible;
                                    img_bill1.Visibility = ViewStates.Visible;
                                }
                                else if (bill_Image.Id == img_bill1.Id)
                                {
                                    conv_bm1 = pinchedBitmap;
                                    img_bill_close1.Visibility = ViewStates.Visible;
                                    img_bill2.Visibility = ViewStates.Visible;
                                }
                                else if (bill_Image.Id == img_bill2.Id)
                                {
                                    conv_bm2 = pinchedBitmap;
                                    img_bill_close2.Visibility = ViewStates.Visible;
                                }
                               
                                // The captured file is deleted once its bitmap is held in memory.
                                DeleteAllFolderContents();
                            }
                            else
                            {
                                SetDefaultImageResource(bill_Image);
                                if (bill_Image.Id == img_bill.Id)
                                {
                                    img_bill_close.Visibility = ViewStates.Invisible;
                                }
                                else if (bill_Image.Id == img_bill1.Id)
                                {
                                    img_bill_close1.Visibility = ViewStates.Invisible;
                                }
                                else if (bill_Image.Id == img_bill2.Id)
                                {
                                    img_bill_close2.Visibility = ViewStates.Invisible;
                                }
                            }
                            pinchedBitmap = null;
                        }
                        else
                        {
                            // Oversized pictures leave the slot unchanged and show an error.
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_picture_select), Resources.GetString(Resource.String.err_msg_image_size), Resources.GetString(Resource.String.text_ok), this);
                        }
                    } 
                     if (requestCode == CHOOSE_GALLERY)
                    {

                        // Gallery results always carry the picked URI in data.
                        picUri = data.Data;
                        var version = Android.OS.Build.VERSION.SdkInt;
                        string filePath;
                        if (version >= Android.OS.BuildVersionCodes.P)
                        {
                            filePath = ImagInfo._file.Path;
                        }
                        else
                        {
                            filePath = GetPathToImage(picUri);
                        }
                        
                        // Only jpg, jpeg and png extensions are accepted, compared
                        // case-insensitively; others get the not-supported message.
                        string extension = filePath.Substring(filePath.LastIndexOf('.') + 1).ToLower();
                        if (extension == "jpg" || extension == "jpeg" || extension == "png")
                        {
                            long imgfilesize = new Java.IO.File(filePath).Length() / 1024;
                            Bitmap btmap= compressImage(picUri, true);
                            int galimgsize = btmap.ByteCount / 8192;

                            // The same size limit as for camera pictures applies.
                            if (galimgsize <= 256)
                            {
                                Bitmap convCrd = Bitmap.CreateScaledBitmap(btmap, bill_Image.Width, bill_Image.Height, true);
                                rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                                if (btmap != null)
                                {
                                    bill_Image.SetPadding(15,15,15,15);
                                    bill_Image.SetImageBitmap(rounded_bm);
                                    bill_Image.SetBackgroundResource(Resource.Drawable.border_upload);
                                    btnSubmit.Text = Resources.GetString(Resource.String.text_update);
                                    if (bill_Image.Id == img_bill.Id)
                                    {
                                        conv_bm = btmap;
                                        img_bill_close.Visibility = ViewStates.Visible;
                                        img_bill1.Visibility = ViewStates.Visible;
                                    }
                                    else if (bill_Image.Id == img_bill1.Id)
                                    {
                                        conv_bm1 = btmap;
                                        img_bill_close1.Visibility = ViewStates.Visible;
                                        img_bill2.Visibility = ViewStates.Visible;
                                    }
                                    else if (bill_Image.Id == img_bill2.Id)
                                    {
                                        conv_bm2 = btmap;
                                        img_bill_close2.Visibility = ViewStates.Visible;
                                    }
                                }
                                else
                                {
                                    SetDefaultImageResource(bill_Image);
                                    if (bill_Image.Id == img_bill.Id)
                                    {
                                        img_bill_close.Visibility = ViewStates.Invisible;
                                    }
                                    else if (bill_Image.Id == img_bill1.Id)
                                    {
                                        img_bill_close1.Visibility = ViewStates.Invisible;
                                    }
                                    else if (bill_Image.Id == img_bill2.Id)
                                    {
                                        img_bill_close2.Visibility = ViewStates.Invisible;
                                    }
                                }
                                btmap = null;
                            }
                            else
                            {
                                GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_picture_select), Resources.GetString(Resource.String.err_msg_image_size), Resources.GetString(Resource.String.text_ok), this);
                            }
                        }
                        else
                        {
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.err_picture_select), Resources.GetString(Resource.String.err_msg_not_supported), Resources.GetString(Resource.String.text_ok), this);
                        }
                    }

                    
                }
            }
            catch (Exception e)
            {
                // Any failure during handling is logged and the slot stays as it was.
                Console.WriteLine("Exception occurred.");
            }
        }

        /// <summary>
        /// Empties a slot and keeps the bills packed to the left: clearing slot 0 moves slot 1 into
        /// slot 0 and slot 2 into slot 1, and clearing slot 1 moves slot 2 into slot 1. With bills
        /// A, B and C, closing slot 0 leaves B, C and an empty visible slot 2.
        /// </summary>
        public void SetDefaultImageResource(ImageView billImage)
        {
            try
            {
                // The tapped slot first gets the placeholder; the branches below may immediately
                // refill it with the bill shifted in.
                billImage.SetBackgroundResource(Resource.Drawable.border_upload);
                billImage.SetImageResource(Resource.Drawable.bill_placeholder);
                if (billImage == img_bill)
                {
                    if (img_bill_close1.Visibility == ViewStates.Visible)
                    {
                        // The bill from slot 1 is scaled to slot 1's size, which is assumed to
                        // equal slot 0's.
                        Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm1, img_bill1.Width, img_bill1.Height, true);
                        rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                        img_bill.SetImageBitmap(rounded_bm);
                        img_bill.SetBackgroundResource(Resource.Drawable.border_upload);
                        conv_bm = conv_bm1;
                        img_bill_close.Visibility = ViewStates.Visible;
                        img_bill1.SetBackgroundResource(Resource.Drawable.border_upload);
                        img_bill1.SetImageResource(Resource.Drawable.bill_placeholder);
                        img_bill_close1.Visibility = ViewStates.Invisible;
                        conv_bm1 = null;
                        // When slot 2 also had a bill, it moves into slot 1, and slot 2 is left
                        // empty but visible for a new bill.
                        if (img_bill_close2.Visibility == ViewStates.Visible)
                        {
                            convCrd = Bitmap.CreateScaledBitmap(conv_bm2, img_bill1.Width, img_bill1.Height, true);
                            rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                            img_bill1.SetImageBitmap(rounded_bm);
                            img_bill1.SetBackgroundResource(Resource.Drawable.border_upload);
                            conv_bm1 = conv_bm2;
                            img_bill_close1.Visibility = ViewStates.Visible;
                            img_bill2.SetBackgroundResource(Resource.Drawable.border_upload);
                            img_bill2.SetImageResource(Resource.Drawable.bill_placeholder);
                            img_bill_close2.Visibility = ViewStates.Invisible;
                            conv_bm2 = null;
                            img_bill2.Visibility = ViewStates.Visible;

                        }
                        else if (img_bill2.Visibility == ViewStates.Visible)
                        {
                            // With slot 2 empty, slot 2 is hidden, since slot 1 is now empty as
                            // well.
                            img_bill2.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        // Slot 0 was the only bill: it becomes empty and slot 1 is hidden,
                        // returning to the initial layout.
                        img_bill.SetBackgroundResource(Resource.Drawable.border_upload);
                        img_bill.SetImageResource(Resource.Drawable.bill_placeholder);
                        img_bill_close.Visibility = ViewStates.Invisible;
                        conv_bm = null;
                        img_bill1.Visibility = ViewStates.Invisible;
                    }
                    
                    // After the shifts above this runs only when slot 2 still shows a bill; it
                    // moves that bill into slot 1 and hides slot 2.
                    if (img_bill_close2.Visibility == ViewStates.Visible)
                    {
                        Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm2, img_bill1.Width, img_bill1.Height, true);
                        rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                        img_bill1.SetImageBitmap(rounded_bm);
                        img_bill1.SetBackgroundResource(Resource.Drawable.border_upload);
                        conv_bm1 = conv_bm2;
                        img_bill_close1.Visibility = ViewStates.Visible;
                        img_bill2.SetBackgroundResource(Resource.Drawable.border_upload);
                        img_bill2.SetImageResource(Resource.Drawable.bill_placeholder);
                        img_bill_close2.Visibility = ViewStates.Invisible;
                        img_bill2.Visibility = ViewStates.Invisible;
                        conv_bm2 = null;
                    }
                }
                // Clearing slot 1 moves slot 2's bill into it, or when slot 2 is empty, clears
                // slot 1 and hides slot 2.
                if (billImage == img_bill1)
                {
                    if (img_bill_close2.Visibility == ViewStates.Visible)
                    {
                        Bitmap convCrd = Bitmap.CreateScaledBitmap(conv_bm2, img_bill1.Width, img_bill1.Height, true);
                        rounded_bm = GetRoundedRectBitmap(convCrd, 100);
                        img_bill1.SetImageBitmap(rounded_bm);
                        img_bill1.SetBackgroundResource(Resource.Drawable.border_upload);
                        conv_bm1 = conv_bm2;
                        img_bill_close1.Visibility = ViewStates.Visible;
                        img_bill2.SetBackgroundResource(Resource.Drawable.border_upload);
                        img_bill2.SetImageResource(Resource.Drawable.bill_placeholder);
                        img_bill_close2.Visibility = ViewStates.Invisible;
                        conv_bm2 = null;
                    }
                    else
                    {
                        img_bill_close1.Visibility = ViewStates.Invisible;
                        img_bill2.Visibility = ViewStates.Invisible;
                        conv_bm2 = null;
                        conv_bm1 = null;
                    }
                    
                }
                // Slot 2 is the last slot, so it is only emptied.
                if (billImage == img_bill2)
                {
                    img_bill_close2.Visibility = ViewStates.Invisible;
                    conv_bm2 = null;
                }
                
                // Every slot whose close icon is hidden is given back the larger empty-slot
                // padding.
                if (img_bill_close.Visibility == ViewStates.Invisible)
                {
                    img_bill.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                }
                if (img_bill_close1.Visibility == ViewStates.Invisible)
                {
                    img_bill1.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                }
                if (img_bill_close2.Visibility == ViewStates.Invisible)
                {
                    img_bill2.SetPadding(dpAsPixels, dpAsPixels, dpAsPixels, dpAsPixels);
                }

            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Returns a copy of the bitmap cut to a rounded shape with transparent outside, or null if
        /// drawing fails; the shape comes from the bitmap's own size.
        /// </summary>
        public static Bitmap GetRoundedRectBitmap(Bitmap bitmap, int pixels)
        {
            Bitmap result = null;
            try
            {
                result = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(result);
                Paint paint = new Paint();
                Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
                RectF rectF = new RectF(rect);
                paint.AntiAlias = true;
                canvas.DrawARGB(0, 0, 0, 0);

                paint.Color = Color.Green;

                // Corner radii of half the width and half the height turn the rounded rectangle
                // into an ellipse filling the bitmap; the green paint only serves as an opaque
                // mask.
                canvas.DrawRoundRect(rectF, bitmap.Width / 2, bitmap.Height / 2, paint);

                // SrcIn keeps source pixels only where the mask is opaque, so everything outside
                // the ellipse stays transparent.
                paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
                canvas.DrawBitmap(bitmap, rect, rect, paint);
                // Forces a collection after each thumbnail is drawn.
                System.GC.Collect();

            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// Sends the current picture to a crop activity with a 4:7 aspect, asking for the cropped
        /// bitmap in the result under CROP_PIC; devices without a crop activity get a toast.
        /// </summary>
        private void PerformCrop()
        {

            // take care of exceptions
            try
            {
                // call the standard crop action intent (the user device may not
                // support it)
                Intent cropIntent = new Intent("com.android.camera.action.CROP");
                // From Android P on, the crop source is rebuilt as a FileProvider URI for
                // ImagInfo._file, matching the camera path.
                if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.P)
                {
                    picUri = FileProvider.GetUriForFile(this, this.PackageName + ".provider", ImagInfo._file);
                }
                // indicate image type and Uri
                cropIntent.SetDataAndType(picUri, "image/*");

                // set crop properties
                cropIntent.PutExtra("crop", "true");
                scale = Resources.DisplayMetrics.Density;
                int widthPixels = Resources.DisplayMetrics.WidthPixels;
                float dpWidth = widthPixels / scale;
                int heightPixels = Resources.DisplayMetrics.HeightPixels;
                float dpHeight = heightPixels / scale;
                // indicate aspect of desired crop
                cropIntent.PutExtra("aspectX", 4);
                cropIntent.PutExtra("aspectY", 7);

                // The output format extra is the JPEG compress format passed as a serializable
                // value.
                cropIntent.PutExtra("outputFormat", (Java.IO.ISerializable)Bitmap.CompressFormat.Jpeg);
                // retrieve data on return
                cropIntent.PutExtra("return-data", true);
                // start the activity - we handle returning in onActivityResult
                StartActivityForResult(cropIntent, CROP_PIC);
            }
            // respond to users whose devices do not support the crop action
            catch (ActivityNotFoundException anfe)
            {
                // display an error message
                string errorMessage = "Oops!! - your device doesn't support the crop action!";
                Toast toast = Toast.MakeText(this, errorMessage, ToastLength.Short);
                toast.Show();
            }
        }
    }



}
