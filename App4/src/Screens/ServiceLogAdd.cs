/*
 * Activity screen that adds or edits one completed-service record for the current vehicle. It
 * fills its fields from global vehicle state and, in edit mode, from intent extras, then lets the
 * user pick a date and service types and sends the record through ServiceController. Three
 * TextChanged handlers filter the amount, odometer and engine-hour fields as the user types: they
 * limit size and decimal places and keep only the culture's decimal separator. Submitting
 * validates the fields, turns decimal commas into dots, and on success may offer to send a changed
 * odometer to the vehicle through VehicleAPI. In edit mode an options-menu delete asks for
 * confirmation and then removes the record; each exit path finishes this activity and starts
 * ServiceLogList.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Service;
using App4.Screens;
using App4.Utils;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace App4.Screens
{
    /// <summary>
    /// Portrait-only activity without the theme's action bar; OnCreate installs the layout's
    /// toolbar as the support action bar.
    /// </summary>
    [Android.App.Activity(Label = "Service Log", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ServiceLogAdd : AppCompatActivity
    {
        /// <summary>
        /// Inner EditTexts of the TextInputLayouts below, except edtServType, which is looked up
        /// directly; InitControls assigns all of them.
        /// </summary>
        EditText edtEngineHrReadng, edtNextServOn, edtServAmount, edtServType, edtServOdo;
        private TextView ServLog_subtitle;
        TextInputLayout txtServAmount;
        private Button btnSubmit;
        public List<PeriodicService> periodicServices;
        public VehicleServiceSchedule vehicleServiceSchedule;

        /// <summary>
        /// Date of the record. FillData sets it to now, edit mode sets it from the intent, and the
        /// date picker replaces it; SubmitData sends it as dd/MM/yyyy.
        /// </summary>
        private DateTime selectedDate;
        /// <summary>
        /// action is "add" or "edit" and switches on the edit-only behaviour: prefill, the delete
        /// menu and the record id. sid holds the selected service type ids as the picker returns
        /// them, and an empty sid blocks submission.
        /// </summary>
        public string action = "add", sid = "";
        string servTypeDesc = "";
        /// <summary>
        /// Record id in edit mode; SubmitData converts it to a number and sends it as the id, while
        /// add mode sends 0.
        /// </summary>
        string comp_serv_id;
        private Android.App.ProgressDialog mProgressDialog;
        private TextInputLayout txtServType, txtNextServOn, txtServOdo, txtEngineHrReadng;
        /// <summary>
        /// Passed unchanged to both the save and the delete call. It is 0 when no action extra
        /// arrives and the intent string in edit mode; an action other than "edit" leaves it null.
        /// </summary>
        private object servDatetime;
        /// <summary>
        /// Forwarded to ServiceLogList only by the toolbar back arrow.
        /// </summary>
        string origin;
        LinearLayout layoutNote, ll_odometer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.servicelog_add);
                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
                toolbar.NavigationClick += Toolbar_NavigationClick;
                // InitControls runs before the extras are read, so the edit values below overwrite
                // the defaults it fills in (current date, global odometer).
                InitControls();

                sid = "";
                var intent = Intent;
                action = intent.GetStringExtra("EXTRA_ACTION");
                origin = intent.GetStringExtra("EXTRA_ORIGIN");
                // A missing or empty action extra means add mode.
                if (string.IsNullOrEmpty(action))
                {
                    action = "add";
                    servDatetime = 0;
                }
                if (action == "edit")
                {
                    sid = intent.GetStringExtra("EXTRA_SID");
                    var amount = intent.GetStringExtra("EXTRA_AMOUNT");
                    var odo = intent.GetStringExtra("EXTRA_ODO");
                    comp_serv_id = intent.GetStringExtra("EXTRA_COMP_SID");
                    var lastservdate = intent.GetStringExtra("EXTRA_LAST_SERV_DATE");
                    var engHr = intent.GetStringExtra("EXTRA_ENG_HR");
                    servTypeDesc = intent.GetStringExtra("EXTRA_STYPE_DESC");
                    servDatetime = intent.GetStringExtra("EXTRA_SERV_DATETIME");
                    // The last-service date must arrive as yyyy-MM-dd. Any other form makes
                    // ParseExact throw, the catch below logs it, and all event wiring after this
                    // point is skipped.
                    selectedDate = DateTime.ParseExact(lastservdate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    edtNextServOn.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    edtServAmount.Text = amount;
                    edtServOdo.Text = odo;
                    edtEngineHrReadng.Text = engHr;
                    edtServType.Text = servTypeDesc;
                }


                // The filters are attached after the fields are filled, so the prefilled values do
                // not pass through them.
                edtServAmount.TextChanged += edtServAmount_TextChanged;
                edtServOdo.TextChanged += edtServOdo_TextChanged;
                edtEngineHrReadng.TextChanged += edtEngineHrReadng_TextChanged;
                layoutNote.Click += layoutNote_Click;

                edtServOdo.SetBackgroundResource(Resource.Color.border_button);
                layoutNote.SetBackgroundResource(Resource.Color.border_button);

                // The odometer field's focus changes the border of its surrounding layout; see
                // EdtServOdo_FocusChange.
                edtServOdo.FocusChange += EdtServOdo_FocusChange;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Shows the focus state on the container ll_odometer: the focused border while the
        /// odometer field has focus, the plain border otherwise.
        /// </summary>
        private void EdtServOdo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (edtServOdo.IsFocused)
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.TextboxFocusBorder);
            }
            else
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.TextboxBorder);
            }
        }

        private void layoutNote_Click(object sender, EventArgs e)
        {
            // Tapping the note area shows the odometer explanation in an alert with an OK button.
            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.back), Resources.GetString(Resource.String.odometer_note), Resources.GetString(Resource.String.btnok), this);
        }

        /// <summary>
        /// Filters the engine-hour field on every edit. The wrong decimal character is dropped, a
        /// lone separator becomes 0 plus the separator, and the last digit is cut to keep at most
        /// two decimals. Without a decimal part the value may not exceed 9999999999. Each
        /// correction sets Text, which raises this handler again on the shorter text until nothing
        /// changes. Any exception, such as a parse failure, is swallowed. Example in a dot culture:
        /// 12.345 loses its last digit and becomes 12.34.
        /// </summary>
        private void edtEngineHrReadng_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtEngineHrReadng.Text != "")
                {

                    string strEdit = edtEngineHrReadng.Text;
                    // Only the first character of the current culture's decimal separator is used,
                    // for example '.' or ','.
                    var decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        // In a dot culture a typed comma is removed at once. The return ends this
                        // pass because setting Text has already run the handler on the corrected
                        // text.
                        if (edtEngineHrReadng.Text.Substring(edtEngineHrReadng.Text.Length - 1, 1) == ",")
                        {
                            edtEngineHrReadng.Text = edtEngineHrReadng.Text.Remove(edtEngineHrReadng.Text.Length - 1, 1);
                            edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        // In a comma culture a typed dot is removed the same way.
                        if (edtEngineHrReadng.Text.Substring(edtEngineHrReadng.Text.Length - 1, 1) == ".")
                        {
                            edtEngineHrReadng.Text = edtEngineHrReadng.Text.Remove(edtEngineHrReadng.Text.Length - 1, 1);
                            edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                            return;
                        }
                    }
                    // A field holding only the separator, such as ".", becomes "0." so that it
                    // parses as a number.
                    if (edtEngineHrReadng.Text == decimalSeparator.ToString())
                    {
                        edtEngineHrReadng.Text = "0" + edtEngineHrReadng.Text;
                        edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                    }


                    // The text is parsed with the invariant culture, where '.' is the decimal
                    // point, and compared with a ceiling of 9999999999.
                    if (Convert.ToDecimal(edtEngineHrReadng.Text, CultureInfo.InvariantCulture) > 9999999999)
                    {
                        // Above the ceiling, a value with a decimal part is cut only by the
                        // two-decimal rule. A value without one loses its last typed digit, so
                        // 12345678901 becomes 1234567890.
                        if (strEdit.Contains(decimalSeparator))
                        {
                            if (edtEngineHrReadng.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                strEdit = strEdit.Remove(strEdit.Length - 1);
                                edtEngineHrReadng.Text = strEdit;
                                edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                            }
                        }
                        else
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtEngineHrReadng.Text = strEdit;
                            edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                        }

                    }
                    else
                    {
                        // Within the ceiling, a third decimal digit is removed; for example 5.678
                        // becomes 5.67.
                        if (strEdit.Contains(decimalSeparator) && edtEngineHrReadng.Text.Split(decimalSeparator)[1].Length > 2)
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtEngineHrReadng.Text = strEdit;
                            edtEngineHrReadng.SetSelection(edtEngineHrReadng.Text.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same filter as the engine-hour handler, with odometer limits: a ceiling of 9999999 and
        /// one decimal place. Examples: 123.45 becomes 123.4, and 12345678 becomes 1234567; the cut
        /// text re-enters this handler and passes.
        /// </summary>
        private void edtServOdo_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtServOdo.Text != "")
                {
                    string strEdit = edtServOdo.Text;
                    var decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        if (edtServOdo.Text.Substring(edtServOdo.Text.Length - 1, 1) == ",")
                        {
                            edtServOdo.Text = edtServOdo.Text.Remove(edtServOdo.Text.Length - 1, 1);
                            edtServOdo.SetSelection(edtServOdo.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtServOdo.Text.Substring(edtServOdo.Text.Length - 1, 1) == ".")
                        {
                            edtServOdo.Text = edtServOdo.Text.Remove(edtServOdo.Text.Length - 1, 1);
                            edtServOdo.SetSelection(edtServOdo.Text.Length);
                            return;
                        }
                    }
                    if (edtServOdo.Text == decimalSeparator.ToString())
                    {
                        edtServOdo.Text = "0" + edtServOdo.Text;
                        edtServOdo.SetSelection(edtServOdo.Text.Length);
                    }

                    // Above 9999999, a value with a decimal part is cut only if it has two or more
                    // decimals.
                    if (Convert.ToDecimal(edtServOdo.Text, CultureInfo.InvariantCulture) > 9999999)
                    {
                        if (strEdit.Contains(decimalSeparator))
                        {
                            if (edtServOdo.Text.Split(decimalSeparator)[1].Length > 1)
                            {
                                strEdit = strEdit.Remove(strEdit.Length - 1);
                                edtServOdo.Text = strEdit;
                                edtServOdo.SetSelection(edtServOdo.Text.Length);
                            }
                        }
                        else
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtServOdo.Text = strEdit;
                            edtServOdo.SetSelection(edtServOdo.Text.Length);
                        }

                    }
                    else
                    {
                        // Within the ceiling a second decimal digit is dropped, so 45.67 becomes
                        // 45.6.
                        if (strEdit.Contains(decimalSeparator) && edtServOdo.Text.Split(decimalSeparator)[1].Length > 1)
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtServOdo.Text = strEdit;
                            edtServOdo.SetSelection(edtServOdo.Text.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same filter for the amount, with a ceiling of 999999999 and two decimal places. For
        /// example, 1000000000 is cut to 100000000 and 19.999 to 19.99.
        /// </summary>
        private void edtServAmount_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                if (edtServAmount.Text != "")
                {
                    string strEdit = edtServAmount.Text;
                    var decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (decimalSeparator == '.')
                    {
                        if (edtServAmount.Text.Substring(edtServAmount.Text.Length - 1, 1) == ",")
                        {
                            edtServAmount.Text = edtServAmount.Text.Remove(edtServAmount.Text.Length - 1, 1);
                            edtServAmount.SetSelection(edtServAmount.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtServAmount.Text.Substring(edtServAmount.Text.Length - 1, 1) == ".")
                        {
                            edtServAmount.Text = edtServAmount.Text.Remove(edtServAmount.Text.Length - 1, 1);
                            edtServAmount.SetSelection(edtServAmount.Text.Length);
                            return;
                        }
                    }
                    if (edtServAmount.Text == decimalSeparator.ToString())
                    {
                        edtServAmount.Text = "0" + edtServAmount.Text;
                        edtServAmount.SetSelection(edtServAmount.Text.Length);
                    }


                    // Amount ceiling check, parsed with the invariant culture like the other two
                    // fields.
                    if (Convert.ToDecimal(edtServAmount.Text, CultureInfo.InvariantCulture) > 999999999)
                    {
                        if (strEdit.Contains(decimalSeparator))
                        {
                            if (edtServAmount.Text.Split(decimalSeparator)[1].Length > 2)
                            {
                                strEdit = strEdit.Remove(strEdit.Length - 1);
                                edtServAmount.Text = strEdit;
                                edtServAmount.SetSelection(edtServAmount.Text.Length);
                            }
                        }
                        else
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtServAmount.Text = strEdit;
                            edtServAmount.SetSelection(edtServAmount.Text.Length);
                        }

                    }
                    else
                    {
                        if (strEdit.Contains(decimalSeparator) && edtServAmount.Text.Split(decimalSeparator)[1].Length > 2)
                        {
                            strEdit = strEdit.Remove(strEdit.Length - 1);
                            edtServAmount.Text = strEdit;
                            edtServAmount.SetSelection(edtServAmount.Text.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Confirmation dialog for deletion. The positive button disposes the builder and runs
        /// AcceptDelete_Click; the negative button only disposes it.
        /// </summary>
        void BuildAlertDialogDelete(string title, string msg, string accept, string cancel)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder
                .SetTitle(title)
                .SetMessage(msg)
                .SetPositiveButton(accept, (b, c) =>
                {
                    builder.Dispose();
                    AcceptDelete_Click();
                })
                .SetNegativeButton(cancel, (b, c) =>
                {
                    builder.Dispose();
                })
                ;

            builder.Create().Show();
        }

        /// <summary>
        /// Deletes the record identified by servDatetime through ServiceController while a
        /// non-cancelable spinner covers the screen. Any reply other than "E" counts as success and
        /// returns to the list. "E" shows an error alert and keeps this screen open.
        /// </summary>
        async void AcceptDelete_Click()
        {
            try
            {
                if (action.Equals("edit"))
                {
                    // In edit mode comp_serv_id is converted here. A non-numeric id throws, and
                    // the catch ends the delete before any request is sent.
                    Convert.ToInt32(comp_serv_id);
                }
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.communicating_with_server));
                mProgressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                var res = await new ServiceController().deleteCompletedServices(servDatetime);
                mProgressDialog.Dismiss();
                if (!res.Equals("E"))
                {
                    LoadServiceList();
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_problem_deleting_servicelog), Resources.GetString(Resource.String.btnok), this);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Entry point for the delete menu item. It only opens the confirmation dialog; the delete
        /// itself runs later from the dialog's positive button.
        /// </summary>
        void Delete_data()
        {
            try
            {
                BuildAlertDialogDelete(Resources.GetString(Resource.String.delete_vehicle), Resources.GetString(Resource.String.message_do_you_want_to_remove_this_record), Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no));
                return;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Back arrow: finishes this screen and opens ServiceLogList, passing origin through.
        /// </summary>
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            var intent = new Intent(this, typeof(ServiceLogList));
            intent.PutExtra("EXTRA_ORIGIN", origin);
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Hardware back runs the default back handling and then also finishes and starts
        /// ServiceLogList, without the origin extra.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            var intent = new Intent(this, typeof(ServiceLogList));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Looks up the views and wires the date, submit and service type clicks. FillData runs
        /// before layoutNote and ll_odometer are found; OnCreate uses those two only after this
        /// method returns.
        /// </summary>
        private void InitControls()
        {
            try
            {
                ServLog_subtitle = FindViewById<TextView>(Resource.Id.ServLog_subtitle);
                txtServAmount = FindViewById<TextInputLayout>(Resource.Id.txtServAmount);
                edtServAmount = txtServAmount.EditText;
                txtServType = FindViewById<TextInputLayout>(Resource.Id.txtServType);
                // The service type field is a plain EditText that opens a picker on click, not the
                // EditText of its layout.
                edtServType = FindViewById<EditText>(Resource.Id.edServType);
                txtNextServOn = FindViewById<TextInputLayout>(Resource.Id.txtNextServOn);
                edtNextServOn = txtNextServOn.EditText;
                txtServOdo = FindViewById<TextInputLayout>(Resource.Id.txtServOdo);
                edtServOdo = txtServOdo.EditText;
                txtEngineHrReadng = FindViewById<TextInputLayout>(Resource.Id.txtEngineHrReadng);
                edtEngineHrReadng = txtEngineHrReadng.EditText;

                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

                edtNextServOn.Click += EdtNextServOn_Click;

                // Fills the add-mode defaults now that the fields it writes to exist.
                FillData();
                btnSubmit.Click += btnSubmit_Click;
                edtServType.Click += EdtServType_Click;
                layoutNote = FindViewById<LinearLayout>(Resource.Id.layoutNote);
                ll_odometer = FindViewById<LinearLayout>(Resource.Id.ll_odometer);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            SubmitData();

        }
        /// <summary>
        /// Opens a date picker. Its callback stores the chosen date and shows it in MMM dd, yyyy
        /// form with invariant month names.
        /// </summary>
        private void EdtNextServOn_Click(object sender, EventArgs e)
        {
            new DatePickerFragment((date) =>
            {
                selectedDate = date;
                edtNextServOn.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);

            }).Show(FragmentManager, DatePickerFragment.TAG);
        }
        /// <summary>
        /// Default values for a new record: the vehicle name as subtitle when a current vehicle is
        /// set, the amount hint with the global currency in parentheses, the global odometer
        /// reading, and today's date. Errors here are ignored.
        /// </summary>
        void FillData()
        {
            try
            {
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    ServLog_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }

                txtServAmount.Hint = Resources.GetString(Resource.String.hint_addservl_amount) + " (" + SharedUtilityFunctions.gCurrency + ")";

                edtServOdo.Text = SharedUtilityFunctions.gOdometer.ToString();

                selectedDate = DateTime.Now;
                edtNextServOn.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Opens the multi-select service type list with request code 2 and passes the current sid
        /// as EXTRA_SERTYPE_IDS; the result comes back in OnActivityResult.
        /// </summary>
        void EdtServType_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ServiceTypeList_mul));
            intent.PutExtra("EXTRA_SERTYPE_IDS", sid);
            StartActivityForResult(intent, 2);
        }

        /// <summary>
        /// Handles the service type picker (request 2). On OK both the description and sid are
        /// replaced. Otherwise the earlier description is written back and sid stays as it was.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == 2)
                {
                    if (resultCode == Android.App.Result.Ok)
                    {
                        servTypeDesc = data.GetStringExtra("EXTRA_DESC");
                        sid = data.GetStringExtra("EXTRA_ID");
                        edtServType.Text = servTypeDesc;
                    }
                    else
                    {
                        edtServType.Text = servTypeDesc;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The delete item appears only in edit mode; add mode gets an empty menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (action == "edit")
            {
                MenuInflater.Inflate(Resource.Menu.delete_poi_menu, menu);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The delete item only opens the confirmation; base handling still runs for every
            // item, including the toolbar home item.
            if (item.ItemId == Resource.Id.action_delete_poi)
            {
                Delete_data();
            }
            return base.OnOptionsItemSelected(item);

        }
        /// <summary>
        /// Validates and saves the record. Checks run in the order amount, service type, odometer,
        /// and each stops with an alert. Engine hours are optional and default to "0". Decimal
        /// commas become dots for odometer, amount and hours. A reply of "S" is success; "E" and
        /// any other reply show different error messages.
        /// </summary>
        async void SubmitData()
        {
            try
            {
                long _id = 0;
                string _servdue = selectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                string _engHr;
                if (!string.IsNullOrEmpty(edtEngineHrReadng.Text))
                {
                    _engHr = edtEngineHrReadng.Text.Replace(",", ".");
                }
                else
                {
                    _engHr = edtEngineHrReadng.Text;
                }

                if (action.Equals("edit"))
                {
                    // Edit mode sends the stored record id. A non-numeric id throws, and the catch
                    // ends submission before any check runs.
                    _id = Convert.ToInt32(comp_serv_id);
                }

                if (string.IsNullOrWhiteSpace(edtServAmount.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_amount_empty), Resources.GetString(Resource.String.btnok), this);
                    return;
                }
                if (sid == "")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_service_type_empty), Resources.GetString(Resource.String.btnok), this);
                    return;
                }
                if (string.IsNullOrWhiteSpace(edtServOdo.Text))
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_odo_empty), Resources.GetString(Resource.String.btnok), this);
                    return;
                }
                if (string.IsNullOrWhiteSpace(edtEngineHrReadng.Text))
                {
                    _engHr = "0";
                }

                // The spinner cannot be cancelled, so the screen stays blocked until the save call
                // returns.
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.processing));
                mProgressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                string res = await new ServiceController().setCompletedServices(_id, _servdue, edtServOdo.Text.Replace(",", "."), edtServAmount.Text.Replace(",", "."), sid.ToString(), _engHr, servDatetime);
                mProgressDialog.Dismiss();
                if (res.Equals("S"))
                {
                    // After a save, the entered odometer is compared with the global reading. If
                    // they differ, a new record (id 0) asks whether to update the vehicle
                    // odometer, while an edit just returns to the list. Example: a global 1200 and
                    // an entered 1250,0 (read as 1250) on a new record show the question.
                    if (Convert.ToDouble(edtServOdo.Text.Replace(",", "."), CultureInfo.InvariantCulture) != Convert.ToDouble(SharedUtilityFunctions.gOdometer, CultureInfo.InvariantCulture))
                    {
                        if (_id == 0)
                        {
                            BuildAlertDialog(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_service_odo01) + SharedUtilityFunctions.gOdometer.ToString() + Resources.GetString(Resource.String.message_service_odo02), Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no));
                        }
                        else
                        {
                            LoadServiceLogList();
                        }
                    }
                    else
                    {
                        LoadServiceLogList();
                    }
                }
                else if (res == "E")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.servicelist_savecompserv), Resources.GetString(Resource.String.btnok), this);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.message_title), Resources.GetString(Resource.String.message_problem_saveservice), Resources.GetString(Resource.String.btnok), this);
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }

        /// <summary>
        /// Finishes this screen and starts ServiceLogList with no extras; LoadServiceList does the
        /// same.
        /// </summary>
        private void LoadServiceLogList()
        {
            var intent = new Intent(this, typeof(ServiceLogList));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Odometer question dialog: yes runs UpdateOdometer, and no returns to the list without
        /// changing the vehicle's reading.
        /// </summary>
        void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder
                .SetTitle(title)
                .SetMessage(msg)
                .SetPositiveButton(accept, (b, c) =>
                {
                    builder.Dispose();
                    UpdateOdometer();
                })
                .SetNegativeButton(cancel, (b, c) =>
                {
                    builder.Dispose();
                    LoadServiceList();
                })
                ;

            builder.Create().Show();
        }
        private void LoadServiceList()
        {
            var intent = new Intent(this, typeof(ServiceLogList));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Sends the entered odometer, with its comma turned into a dot, to VehicleAPI. Only a
        /// trimmed "S" reply copies it into the global odometer; for example "1250.5" becomes
        /// 1250.5. Once the call returns, the list opens whether or not the update succeeded.
        /// </summary>
        private async void UpdateOdometer()
        {
            try
            {
                mProgressDialog = new Android.App.ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.processing));
                mProgressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                string _odo = edtServOdo.Text.Replace(",", ".");
                string _res = await VehicleAPI.updateOdometer(_odo);

                mProgressDialog.Dismiss();

                if (_res.Trim().Equals("S"))
                {
                    SharedUtilityFunctions.gOdometer = Convert.ToDouble(_odo, CultureInfo.InvariantCulture);
                }
                LoadServiceList();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
