/*
 * Lets the user create or edit a periodic service reminder for the current vehicle and send it to
 * the server through ServiceController. OnCreate binds the views and hides every due section. In
 * edit mode it copies the Intent extras into fields, fills the form in InitValues, and lets
 * ShowFieldsEdit fetch the service type list to reveal the sections for sid. In add mode, tapping
 * the type field opens ServiceTypeList for a result, and OnActivityResult stores the type's flags
 * and intervals before ShowFields computes the due values from the shared vehicle readings.
 * SubmitData later reads those same fields, and the visibility of each section, to decide what it
 * sends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.Utils;
using Result = Android.App.Result;

namespace App4.Screens
{
    [Activity (Label  = "", Theme = "@style/AppTheme.NoActionBar" , ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ServiceReminderAdd : AppCompatActivity
    {
        /// <summary>
        /// Id of the chosen service type, filled from the edit extras or from the picker result. An
        /// empty value means no type is chosen, and SubmitData stops with a warning in that case.
        /// </summary>
        public string sid ="";
        string servTypeDesc = "";
        /// <summary>
        /// OnCreate replaces this default with the EXTRA_ACTION extra, which is null when the extra
        /// is absent. Any value other than "edit" takes the add path everywhere it is tested.
        /// </summary>
        private string action = "add";
        EditText edtNextserviceon, edtodometer, edtServType;
        LinearLayout llCurrOdoEngHr, llNextOdoOn, llNextserviceon, llRemndrMode;
        Switch schEmail, schSms;
        TextView toolbar_subtitle, toolbar_title, txtEngHrValue, txtNxtServDuratn, txtodoReadng;
        /// <summary>
        /// These are set only by OnActivityResult, from the picker's extras. ShowFields calls
        /// Equals on the three frequency flags and timeUnit directly, so until a type has been
        /// picked they are null and its flag checks end in the logged exception.
        /// </summary>
        string time_based_frequency, timeUnit, mileage_based_frequency, engineHr_based_frequency;
        /// <summary>
        /// The full list from getServiceTypeList, used only in edit mode to find the entry whose id
        /// equals sid.
        /// </summary>
        List<PeriodicService> periodicServices;
        PeriodicService periodicService;
        ProgressDialog mProgressDialog;
        LinearLayout llNextEngHrDue;
        EditText edtNextEngHrDue;
        /// <summary>
        /// Holds the due date that SubmitData formats and sends. It is set by InitValues when a due
        /// date is passed, by the date picker, and by ShowFields.
        /// </summary>
        DateTime selectedDate;
        /// <summary>
        /// Each interval is sent to setServiceReminder as a string and also feeds the due
        /// calculations in ShowFields. They stay 0 until a type is picked or matched.
        /// </summary>
        long timeInterval, distanceInterval,engineHrInterval;
        LinearLayout pnlOdometerDue_b;
        EditText edtodometer_b;
        LinearLayout pnlServiceDtDue_b;
        EditText edtNextserviceon_b;
        LinearLayout pnlEngineHrDue_b;
        EditText edtNextEngHrDue_b;
        LinearLayout pnlReminder;
        LinearLayout llDueArrow;
        LinearLayout pnlDue_b;
        ImageView imgDueArrow;
        DateTime selectedDate_b;
        /// <summary>
        /// Raw string extras from the edit Intent. The flags use "Y" except sms, whose on value is
        /// "S".
        /// </summary>
        string engine_hr, odo, serv_due_date, eng_hr_threshold, remn_dist, remn_days, manuallySetNextReminder, email, sms, serv_desc;
        TextInputLayout txtServType, txtodometer, txtNextserviceon, txttNextEngHrDue, 
        txtodometer_b, txtNextserviceon_b, txtNextEngHrDue_b;
        LinearLayout llLineSwitch;
        Button btnSubmit;

        /// <summary>
        /// The steps run in this order: layout, toolbar, view binding, then the edit extras, then
        /// the input handlers. The handlers are attached last, after InitValues has filled the
        /// fields.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The layout has to be set before any FindViewById call, because InitControls and
                // the toolbar lookup both depend on it.
                SetContentView(Resource.Layout.service_reminder_add);

                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                // The arrow's clicks go to Toolbar_NavigationClick, which opens the list instead
                // of using the default up behaviour.
                toolbar.SetNavigationIcon(Resource.Drawable.back_white_24);
                toolbar.NavigationClick += Toolbar_NavigationClick;

                // Views must be bound before InitValues writes into them; otherwise each
                // assignment would hit a null field.
                InitControls();
                Intent intent = Intent;
                action = intent.GetStringExtra("EXTRA_ACTION");
                if (action == "edit")
                {
                    sid = intent.GetStringExtra("EXTRA_SID");
                    servTypeDesc = intent.GetStringExtra("EXTRA_SERV_DESC");
                    engine_hr = intent.GetStringExtra("EXTRA_ENG_HR");
                    odo = intent.GetStringExtra("EXTRA_ODO");
                    serv_due_date = intent.GetStringExtra("EXTRA_SERV_DUE_DATE");
                    eng_hr_threshold = intent.GetStringExtra("EXTRA_ENG_HR_THRESHOLD");
                    remn_dist = intent.GetStringExtra("EXTRA_REMN_DIST");
                    remn_days = intent.GetStringExtra("EXTRA_REMN_DAYS");
                    manuallySetNextReminder = intent.GetStringExtra("EXTRA_MANLY_SET_REMNDR");
                    email = intent.GetStringExtra("EXTRA_EMAIL");
                    sms = intent.GetStringExtra("EXTRA_SMS");

                    // This fills the form synchronously. The server lookup it ends with runs in
                    // the background.
                    InitValues();
                }


                // InitValues fills the odometer fields before these watchers exist, so the limits
                // are not applied to the values passed in edit mode. Values that ShowFields sets
                // later do go through them.
                edtodometer.TextChanged += EdtOdometer_TextChanged;
                edtodometer_b.TextChanged += edtodometer_b_TextChanged;
                // SubmitData is async void, so the click handler returns at once and the save
                // carries on in the background.
                btnSubmit.Click += btnSubmit_Click;
            }
            catch (Exception ex)
            {
                // A failure during setup is only logged. The screen stays open with whatever had
                // been bound before the exception.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            SubmitData();
        }

        /// <summary>
        /// This is the watcher for the early-warning odometer threshold. It changes the field's own
        /// text, so each change triggers it again.
        /// </summary>
        private void edtodometer_b_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // An empty field is left alone, so the user can clear it completely.
                if (edtodometer_b.Text != "")
                {
                    // A snapshot of the text on entry. The trimming below removes the last
                    // character from this copy, not from any text changed by a nested call.
                    string strOdometer = edtodometer_b.Text;
                    // The decimal separator comes from the device culture, so a comma or a dot is
                    // accepted depending on locale; the other character is stripped as soon as it
                    // is typed.
                    char separator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    if (separator == '.')
                    {
                        // Only the last character is tested, because it is the one just typed. For
                        // example, typing "12," on a dot-decimal device turns back into "12".
                        if (edtodometer_b.Text.Substring(edtodometer_b.Text.Length - 1, 1) == ",")
                        {
                            // Assigning Text raises TextChanged again, so the handler returns here
                            // and lets that nested call check the shortened text.
                            edtodometer_b.Text = edtodometer_b.Text.Remove(edtodometer_b.Text.Length - 1, 1);
                            edtodometer_b.SetSelection(edtodometer_b.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtodometer_b.Text.Substring(edtodometer_b.Text.Length - 1, 1) == ".")
                        {
                            edtodometer_b.Text = edtodometer_b.Text.Remove(edtodometer_b.Text.Length - 1, 1);
                            edtodometer_b.SetSelection(edtodometer_b.Text.Length);
                            return;
                        }
                    }

                    // A lone separator becomes "0." or "0," so that the decimal conversion below
                    // has a leading digit.
                    if (edtodometer_b.Text == separator.ToString())
                    {
                        // For example, typing "." alone becomes "0.". The nested call then sees
                        // "0." and finds no decimals to cut.
                        edtodometer_b.Text = "0" + edtodometer_b.Text;
                        edtodometer_b.SetSelection(edtodometer_b.Text.Length);
                    }

                    // Values above 9999999 are cut back one character at a time. Each assignment
                    // to Text re-enters this handler until the value fits.
                    if (Convert.ToDecimal(edtodometer_b.Text, CultureInfo.InvariantCulture) > 9999999)
                    {
                        if (strOdometer.Contains(separator))
                        {
                            // This threshold field keeps at most two decimals. For example, typing
                            // "120.456" trims it back to "120.45".
                            if (edtodometer_b.Text.Split(separator)[1].Length > 2)
                            {
                                // Each assignment re-enters the handler, and one character comes
                                // off per pass until the check no longer applies.
                                strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                                edtodometer_b.Text = strOdometer;
                                edtodometer_b.SetSelection(edtodometer_b.Text.Length);
                            }
                        }
                        else
                        {
                            // For example, "12345678" becomes "1234567". That is within the limit,
                            // so the nested call stops trimming.
                            strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                            edtodometer_b.Text = strOdometer;
                            edtodometer_b.SetSelection(edtodometer_b.Text.Length);
                        }
                    }
                    else
                    {
                        // Below the limit, only the decimal places are capped, at two for this
                        // field.
                        if (strOdometer.Contains(separator)) // Si no es un valor entero
                        {
                            // For example, "45.678" becomes "45.67", and the nested call then
                            // leaves it as is.
                            if (edtodometer_b.Text.Split(separator)[1].Length > 2)
                            {
                                strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                                edtodometer_b.Text = strOdometer;
                                edtodometer_b.SetSelection(edtodometer_b.Text.Length);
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
        /// This is the watcher for the next-due odometer field. Like the threshold watcher, it
        /// rewrites its own text and re-enters itself.
        /// </summary>
        private void EdtOdometer_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // Clearing the field is always allowed, because empty text skips every check.
                if (edtodometer.Text != "")
                {
                    string strOdometer = edtodometer.Text;
                    // This mirrors edtodometer_b_TextChanged, but the due odometer keeps only one
                    // decimal place.
                    char separator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    if (separator == '.')
                    {
                        // On a dot-decimal device, a typed comma is removed and the handler
                        // returns at once; the nested call sees the shortened text.
                        if (edtodometer.Text.Substring(edtodometer.Text.Length - 1, 1) == ",")
                        {
                            edtodometer.Text = edtodometer.Text.Remove(edtodometer.Text.Length - 1, 1);
                            edtodometer.SetSelection(edtodometer.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        if (edtodometer.Text.Substring(edtodometer.Text.Length - 1, 1) == ".")
                        {
                            edtodometer.Text = edtodometer.Text.Remove(edtodometer.Text.Length - 1, 1);
                            edtodometer.SetSelection(edtodometer.Text.Length);
                            return;
                        }
                    }

                    // A leading lone separator gains a zero. For example, "," becomes "0," on a
                    // comma-decimal device.
                    if (edtodometer.Text == separator.ToString())
                    {
                        edtodometer.Text = "0" + edtodometer.Text;
                        edtodometer.SetSelection(edtodometer.Text.Length);
                    }

                    if (Convert.ToDecimal(edtodometer.Text, CultureInfo.InvariantCulture) > 9999999)
                    {
                        if (strOdometer.Contains(separator))
                        {
                            // One decimal at most here. For example, "15000.25" is trimmed to
                            // "15000.2".
                            if (edtodometer.Text.Split(separator)[1].Length > 1)
                            {
                                strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                                edtodometer.Text = strOdometer;
                                edtodometer.SetSelection(edtodometer.Text.Length);
                            }
                        }
                        else
                        {
                            // For example, "99999999" is cut to "9999999", which stays at the
                            // limit, so no further trimming follows.
                            strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                            edtodometer.Text = strOdometer;
                            edtodometer.SetSelection(edtodometer.Text.Length);
                        }
                    }
                    else
                    {
                        if (strOdometer.Contains(separator)) // Si no es un valor entero
                        {
                            // For example, "15000.25" is cut to "15000.2". Text with one decimal
                            // or none passes unchanged.
                            if (edtodometer.Text.Split(separator)[1].Length > 1)
                            {
                                strOdometer = strOdometer.Remove(strOdometer.Length - 1);
                                edtodometer.Text = strOdometer;
                                edtodometer.SetSelection(edtodometer.Text.Length);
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
        /// Edit mode only. It copies the Intent strings into the fields and then starts the server
        /// lookup that decides which sections appear.
        /// </summary>
        private void InitValues()
        {
            try
            {
                // Edit mode fills the fields from the values passed in the Intent by the reminder
                // list.
                edtNextEngHrDue.Text = engine_hr;
                edtodometer.Text = odo;
                // Today's date is the default. It is replaced only when a due date arrives in
                // "yyyy-MM-dd" form.
                edtNextserviceon.Text = DateTime.Now.ToString("MMM dd, yyyy",
                                            CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(serv_due_date))
                {
                    // ParseExact throws if the text is not exactly "yyyy-MM-dd". The catch below
                    // then skips every later step, including the switches, the description and
                    // ShowFieldsEdit.
                    selectedDate = DateTime.ParseExact(serv_due_date, "yyyy-MM-dd",
                        CultureInfo.InvariantCulture);
                    edtNextserviceon.Text = selectedDate.ToString("MMM dd, yyyy",
                                            CultureInfo.InvariantCulture);
                }
                // These three threshold values go straight from the Intent into the early-warning
                // fields without any conversion.
                edtNextEngHrDue_b.Text = eng_hr_threshold;
                edtodometer_b.Text = remn_dist;
                edtNextserviceon_b.Text = remn_days;
                // The flag "Y" means thresholds were set, so the early-warning panel opens already
                // expanded.
                if (manuallySetNextReminder == "Y")
                {
                    // Only the panel's visibility is set here. ShowFieldsEdit applies the same
                    // rule again once the type list arrives.
                    pnlDue_b.Visibility = ViewStates.Visible;
                }
                else
                {
                    pnlDue_b.Visibility = ViewStates.Gone;
                }
                if (email == "Y")
                {
                    // Email uses "Y" for on, which matches the value SubmitData writes back.
                    schEmail.Checked = true;
                }
                else
                {
                    schEmail.Checked = false;
                }
                // The SMS flag uses "S" for on, not "Y". SubmitData writes the same code back.
                if (sms == "S")
                {
                    schSms.Checked = true;
                }
                else
                {
                    schSms.Checked = false;
                }
                
                // Descriptions of 26 or more characters are shown as their first 25 characters.
                // Shorter ones are shown whole.
                if (servTypeDesc.Length >= 26)
                {
                    // For example, a 30-character description is shown as its first 25 characters.
                    edtServType.Text = servTypeDesc.Substring(0, 25);
                }
                else
                {
                    edtServType.Text = servTypeDesc;
                }
                // ShowFieldsEdit is async void, so InitValues returns while the type list is still
                // loading.
                ShowFieldsEdit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// This rebuilds the edit layout from the server's service type list. It shows the sections
        /// only for the type whose id equals sid.
        /// </summary>
        async void ShowFieldsEdit()
        {
            try
            {
                // A new dialog is created on each call and kept in the shared mProgressDialog
                // field, which the delete and save paths also reuse.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                ServiceController serviceController = new ServiceController();
                // The spinner is non-cancelable and blocks input until the list arrives.
                periodicServices = await serviceController.getServiceTypeList();
                mProgressDialog.Dismiss();

                // A null list leaves every section hidden, because nothing below runs.
                if (periodicServices != null)
                {
                    // With no service type id there is nothing to match, so the layout stays as
                    // InitControls left it.
                    if (sid == "")
                    {
                        return;
                    }
                    if (periodicServices != null)
                    {
                        // The loop does not stop at the first match. If several entries share the
                        // id, the last one decides the fields.
                        for (int i = 0; i < periodicServices.Count; i++)
                        {
                            if (periodicServices[i].periodicServiceId == sid)
                            {
                                periodicService = periodicServices[i];
                                // Storing the matched type's intervals here means SubmitData sends
                                // them even though the user never opened the picker.
                                timeInterval = Convert.ToInt64(periodicService.timeInterval);
                                distanceInterval = Convert.ToInt64(periodicService.distanceInterval);
                                engineHrInterval = Convert.ToInt64(periodicService.engineHrInterval);
                                timeUnit = periodicService.timeUnit;
                                // The full description is written here, without the 25-character
                                // cut that InitValues applies.
                                edtServType.Text = periodicServices[i].periodicServiceDesc;
                                // Every due section is hidden first, and then only those whose
                                // frequency flag is "Y" are shown again.
                                llNextserviceon.Visibility = ViewStates.Gone;
                                pnlServiceDtDue_b.Visibility = ViewStates.Gone;
                                llNextOdoOn.Visibility = ViewStates.Gone;
                                pnlOdometerDue_b.Visibility = ViewStates.Gone;
                                llNextEngHrDue.Visibility = ViewStates.Gone;
                                pnlEngineHrDue_b.Visibility = ViewStates.Gone;
                                pnlReminder.Visibility = ViewStates.Visible;
                                llLineSwitch.Visibility = ViewStates.Visible;

                                // A null or empty flag counts as off, the same as any value other
                                // than "Y".
                                if (!string.IsNullOrEmpty(periodicService.time_based_frequency) && periodicService.time_based_frequency.Equals("Y"))
                                {
                                    llNextserviceon.Visibility = ViewStates.Visible;
                                    pnlServiceDtDue_b.Visibility = ViewStates.Visible;
                                    string strTimeUnit = "";
                                    // Time units: "Y" means years and "M" means months. Anything
                                    // else, including null, is treated as days.
                                    if (!string.IsNullOrEmpty(periodicService.timeUnit) && periodicService.timeUnit.Equals("Y"))
                                    {
                                        strTimeUnit = Resources.GetString(Resource.String.years);
                                    }
                                    else if (!string.IsNullOrEmpty(periodicService.timeUnit) && periodicService.timeUnit.Equals("M"))
                                    {
                                        strTimeUnit = Resources.GetString(Resource.String.months);
                                    }
                                    else
                                    {
                                        strTimeUnit = Resources.GetString(Resource.String.days);
                                    }
                                    // The label reads as the "every" resource, then the interval,
                                    // then the unit. For example, an interval of 6 with unit "M"
                                    // shows that resource, "6" and the months text.
                                    txtNxtServDuratn.Text = Resources.GetString(Resource.String.every) + " " +
                                    periodicService.timeInterval.ToString() + " " + strTimeUnit;
                                }
                                if (!string.IsNullOrEmpty(periodicService.mileage_based_frequency) && periodicService.mileage_based_frequency.Equals("Y"))
                                {
                                    llNextOdoOn.Visibility = ViewStates.Visible;
                                    pnlOdometerDue_b.Visibility = ViewStates.Visible;
                                    // Distance is always labelled with the kilometers resource; no
                                    // other unit is offered.
                                    txtodoReadng.Text = Resources.GetString(Resource.String.every) + " " +
                                       periodicService.distanceInterval.ToString() + " " +
                                       Resources.GetString(Resource.String.kilometers);
                                }
                                if (!string.IsNullOrEmpty(periodicService.engineHr_based_frequency) && periodicService.engineHr_based_frequency.Equals("Y"))
                                {
                                    llNextEngHrDue.Visibility = ViewStates.Visible;
                                    pnlEngineHrDue_b.Visibility = ViewStates.Visible;
                                    txtEngHrValue.Text = Resources.GetString(Resource.String.every) + " " +
                                    periodicService.engineHrInterval.ToString() + " " +
                                    Resources.GetString(Resource.String.hours);
                                }
                                // Section visibility matters beyond display, because SubmitData
                                // sends engineHrFreq "Y" only while this panel is visible.
                                pnlDue_b.Visibility = manuallySetNextReminder == "Y" ? ViewStates.Visible : ViewStates.Gone;
                                pnlReminder.Visibility = ViewStates.Visible;
                                // The current readings and reminder-mode rows are shown only after
                                // a type has been matched.
                                llCurrOdoEngHr.Visibility = ViewStates.Visible;
                                llRemndrMode.Visibility = ViewStates.Visible;
                            }
                        }
                    }
                }
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// This binds the views and hides all due and reminder sections. They appear only after a
        /// service type is known, through ShowFields or ShowFieldsEdit.
        /// </summary>
        private void InitControls()
        {
            try
            {
                // The title is always the add text, even in edit mode.
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbar_title);
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                toolbar_title.Text = Resources.GetString(Resource.String.title_add_service);

                txtServType = FindViewById<TextInputLayout>(Resource.Id.txtServType);
                // The EditText inside each TextInputLayout is kept separately, because the
                // handlers and SubmitData read and write the inner field.
                edtServType = (EditText)txtServType.EditText;
                // Tapping the type field opens the type picker instead of accepting typed input.
                edtServType.Click += EdtServType_Click;

                llNextOdoOn = FindViewById<LinearLayout>(Resource.Id.llNextOdoOn);
                txtodometer = FindViewById<TextInputLayout>(Resource.Id.txtodometer);
                edtodometer = (EditText)txtodometer.EditText;

                llNextserviceon = FindViewById<LinearLayout>(Resource.Id.llNextserviceon);
                txtNextserviceon = FindViewById<TextInputLayout>(Resource.Id.txtNextserviceon);
                edtNextserviceon = (EditText)txtNextserviceon.EditText;
                txtNxtServDuratn = FindViewById<TextView>(Resource.Id.txtNxtServDuratn);

                llNextEngHrDue = FindViewById<LinearLayout>(Resource.Id.llNextEngHrDue);
                txttNextEngHrDue = FindViewById<TextInputLayout>(Resource.Id.txttNextEngHrDue);
                edtNextEngHrDue = (EditText)txttNextEngHrDue.EditText;

                llRemndrMode = FindViewById<LinearLayout>(Resource.Id.llRemndrMode);
                schEmail = FindViewById<Switch>(Resource.Id.schEmail);
                schSms = FindViewById<Switch>(Resource.Id.schSms);

                llCurrOdoEngHr = FindViewById<LinearLayout>(Resource.Id.llCurrOdoEngHr);
                pnlOdometerDue_b = FindViewById<LinearLayout>(Resource.Id.pnlOdometerDue_b);
                txtodometer_b = FindViewById<TextInputLayout>(Resource.Id.txtodometer_b);
                edtodometer_b = (EditText)txtodometer_b.EditText;
                pnlServiceDtDue_b = FindViewById<LinearLayout>(Resource.Id.pnlServiceDtDue_b);
                txtNextserviceon_b = FindViewById<TextInputLayout>(Resource.Id.txtNextserviceon_b);
                edtNextserviceon_b = (EditText)txtNextserviceon_b.EditText;
                pnlEngineHrDue_b = FindViewById<LinearLayout>(Resource.Id.pnlEngineHrDue_b);
                txtNextEngHrDue_b = FindViewById<TextInputLayout>(Resource.Id.txtNextEngHrDue_b);
                edtNextEngHrDue_b = (EditText)txtNextEngHrDue_b.EditText;
                pnlReminder = FindViewById<LinearLayout>(Resource.Id.pnlReminder);
                txtodoReadng = FindViewById<TextView>(Resource.Id.txtodoReadng);
                txtEngHrValue = FindViewById<TextView>(Resource.Id.txtEngHrValue);
                llDueArrow = FindViewById<LinearLayout>(Resource.Id.llDueArrow);
                pnlDue_b = FindViewById<LinearLayout>(Resource.Id.pnlDue_b);
                imgDueArrow = FindViewById<ImageView>(Resource.Id.imgDueArrow);
                llLineSwitch = FindViewById<LinearLayout>(Resource.Id.llLineSwitch);
               
                // Each of these hidden sections is what SubmitData checks later. While a section
                // stays hidden, its field is neither required nor sent.
                llNextOdoOn.Visibility = ViewStates.Gone;
                llNextserviceon.Visibility = ViewStates.Gone;
                llNextEngHrDue.Visibility = ViewStates.Gone;
                llRemndrMode.Visibility = ViewStates.Gone;
                llCurrOdoEngHr.Visibility = ViewStates.Gone;
                pnlReminder.Visibility = ViewStates.Gone;
                pnlServiceDtDue_b.Visibility = ViewStates.Gone;
                pnlOdometerDue_b.Visibility = ViewStates.Gone;
                pnlEngineHrDue_b.Visibility = ViewStates.Gone;
                llLineSwitch.Visibility = ViewStates.Gone;

                // Tapping the date field opens the date picker; the arrow row toggles the
                // early-warning panel.
                edtNextserviceon.Click += EdtNextserviceon_Click;
                llDueArrow.Click += LlDueArrow_Click;
                // The submit button is only looked up here. OnCreate attaches its click handler
                // after the edit values are filled.
                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

                // The subtitle shows the globally selected vehicle, when one is set.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {

                    // When no vehicle is set, the subtitle keeps the layout's text.
                    toolbar_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        //Gets us a plain vanilla alert builder, sets it up and shows it!
        void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            // The positive button goes straight to deletion. The negative button only closes the
            // dialog.
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title)
                    .SetMessage(msg)
                    .SetPositiveButton(accept, (sender, e) =>
                    {
                        // Deletion starts only from the positive button, so closing the dialog any
                        // other way never deletes.
                        builder.Dispose();
                        AcceptDelete_Click();
                    })
                    .SetNegativeButton(cancel, (sender, e) =>
                    {
                        builder.Dispose();
                    });

            // Create builds the dialog from the builder's settings, and Show displays it.
            var dialog = builder.Create();
            dialog.Show();
        }
        /// <summary>
        /// This deletes the reminder for sid. The service answers "E" on failure; any other
        /// response returns to the list.
        /// </summary>
        async void AcceptDelete_Click()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.deleting));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                ServiceController serviceController = new ServiceController();
                // Deletion is keyed only by sid, the service type id of this reminder.
                string response = await serviceController.deleteServiceReminder(sid);

                mProgressDialog.Dismiss();
                // If the service returns null, Equals throws here, and the catch only logs it.
                if (!response.Equals("E"))
                {
                    StartServiceReminderList();
                }
                else
                {
                    // On failure the form stays open, so the user can try deleting again.
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_add_service), Resources.GetString(Resource.String.error_deleting), Resources.GetString(Resource.String.btn_try_again), this);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// The menu's delete item runs this. It asks for confirmation first, and nothing is deleted
        /// until the positive button is pressed.
        /// </summary>
        void Delete_data()
        {
            try
            {
                BuildAlertDialog(Resources.GetString(Resource.String.are_you_sure), Resources.GetString(Resource.String.message_confirm_deletion), Resources.GetString(Resource.String.btn_yes), Resources.GetString(Resource.String.btn_no));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// This toggles the early-warning panel. Outside edit mode, expanding it calls ShowFields, which also
        /// re-derives the due date, odometer and engine hours from current data, so any edits there
        /// are overwritten.
        /// </summary>
        private void LlDueArrow_Click(object sender, EventArgs e)
        {
            if (pnlDue_b.Visibility == ViewStates.Gone)
            {
                // The arrow image is switched to the close icon whenever the panel opens.
                imgDueArrow.SetImageResource(Resource.Drawable.mapbar_arrow_close);
                if (action == "edit")
                {
                    // In edit mode, opening the panel only shows it. The values already in the
                    // fields are kept.
                    pnlDue_b.Visibility = ViewStates.Visible;
                }
                else
                {
                    // ShowFields makes pnlDue_b visible as its first step, so the panel opens even
                    // if a later step fails.
                    ShowFields();
                }
            }
            else
            {
                imgDueArrow.SetImageResource(Resource.Drawable.mapbar_arrow);
                // Hiding the panel makes SubmitData send all three thresholds as "0".
                pnlDue_b.Visibility = ViewStates.Gone;
            }
        }

        private void EdtNextserviceon_Click(object sender, EventArgs e)
        {
            // The picker callback stores the date in selectedDate. SubmitData sends that field,
            // not the displayed text.
            DatePickerFragment datePickerFragment = new DatePickerFragment(date =>
            {
                // The picked date overwrites any date that ShowFields computed, and the field
                // shows it as "MMM dd, yyyy".
                selectedDate = date;
                edtNextserviceon.Text = selectedDate.ToString("MMM dd, yyyy",
                                            CultureInfo.InvariantCulture);


            });
            // The dialog is shown through the platform FragmentManager, not the support one.
            datePickerFragment.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void EdtServType_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(ServiceTypeList));
                // The origin extra identifies this screen to ServiceTypeList.
                intent.PutExtra("EXTRA_ORIGIN", "SERV_REMNDR_ADD");
                // Request code 2 must match the check in OnActivityResult.
                StartActivityForResult(intent, 2);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// It handles only the type picker's result. Other request codes are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == 2)
                {
                    // On OK, the picked type replaces any earlier choice. Any other result only
                    // re-shows the current description.
                    if (resultCode == Result.Ok)
                    {
                        // The chosen type's frequency flags and intervals arrive as strings. The
                        // intervals are converted to long for the due value calculations.
                        servTypeDesc = data.GetStringExtra("EXTRA_DESC");
                        sid = data.GetStringExtra("EXTRA_ID");
                        time_based_frequency = data.GetStringExtra("TIME_BASD_FREQ");
                        timeUnit = data.GetStringExtra("TIME_UNIT");
                        mileage_based_frequency = data.GetStringExtra("MILEAGE_BASD_FREQ");
                        engineHr_based_frequency = data.GetStringExtra("ENGINE_HR_BASD_FREQ");
                        // Convert.ToInt64 returns 0 for a null string and throws on non-numeric
                        // text. The empty catch below absorbs that.
                        timeInterval = Convert.ToInt64(data.GetStringExtra("TIME_INTERVAL"));
                        distanceInterval = Convert.ToInt64(data.GetStringExtra("DISTANCE_INTERVAL"));
                        engineHrInterval = Convert.ToInt64(data.GetStringExtra("ENGINE_HR_INTERVAL"));

                        if (servTypeDesc.Length >= 26)
                        {
                            edtServType.Text = servTypeDesc.Substring(0, 25);
                        }
                        else
                        {
                            edtServType.Text = servTypeDesc;
                        }
                        // ShowFields recomputes every due value from the new intervals and
                        // replaces anything already in the fields.
                        ShowFields();
                    }else
                    {
                        // servTypeDesc starts as "", so cancelling before any type is chosen
                        // leaves the field empty.
                        if (servTypeDesc.Length >= 26)
                        {
                            edtServType.Text = servTypeDesc.Substring(0, 25);
                        }
                        else
                        {
                            edtServType.Text = servTypeDesc;
                        }
                    }
                }
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// This shows the reminder sections for a newly chosen type and fills in the due values,
        /// counting from today and from the current vehicle readings.
        /// </summary>
        void ShowFields()
        {
            // In add mode, the steps run in this order: show the sections, take default values
            // from today and the shared readings, then add the intervals for each enabled
            // frequency.
            try {
                // The early-warning panel is expanded here, so a new reminder sends engineHrFreq
                // "Y" unless the user collapses it.
                pnlDue_b.Visibility = ViewStates.Visible;
                pnlReminder.Visibility = ViewStates.Visible;
                llCurrOdoEngHr.Visibility = ViewStates.Visible;
                llLineSwitch.Visibility = ViewStates.Visible;
                llRemndrMode.Visibility = ViewStates.Visible;
                // Today is the default due date. It is replaced below only when the type is
                // time-based.
                selectedDate = DateTime.Now;
                edtNextserviceon.Text = selectedDate.ToString("MMM dd, yyyy",
                                            CultureInfo.InvariantCulture);
                // The current odometer is written first. For a mileage-based type it is replaced
                // with the current reading plus the interval.
                edtodometer.Text = Convert.ToString(SharedUtilityFunctions.gOdometer);
                // This reads gCurrentVehicle without a null check. Any exception is only logged.
                edtNextEngHrDue.Text = Convert.ToString(SharedUtilityFunctions.gCurrentVehicle.engineHr);
                if (time_based_frequency.Equals("Y"))
                {
                    llNextserviceon.Visibility = ViewStates.Visible;
                    pnlServiceDtDue_b.Visibility = ViewStates.Visible;
                    string strTimeUnit = "";
                    // x ends as today plus timeInterval in the chosen unit. A unit other than "Y"
                    // or "M" means days.
                    DateTime x = DateTime.Now;
                    if (timeUnit.Equals("Y"))
                    {
                        strTimeUnit = Resources.GetString(Resource.String.years);
                        // The next due date is today plus the interval. For example, timeUnit "M"
                        // with an interval of 6 gives today plus 6 months.
                        x = DateTime.Now.AddYears((int)timeInterval);
                    }
                    else if (timeUnit.Equals("M"))
                    {
                        strTimeUnit = Resources.GetString(Resource.String.months);
                        // For example, an interval of 6 in months moves the date 6 months past
                        // today.
                        x = DateTime.Now.AddMonths((int)timeInterval);
                    }
                    else
                    {
                        strTimeUnit = Resources.GetString(Resource.String.days);
                        // For example, an interval of 30 with unit "D" gives a date 30 days from
                        // today.
                        x = DateTime.Now.AddDays((int)timeInterval);
                    }
                    // The computed date is kept in selectedDate, because SubmitData sends that
                    // field, not the displayed text.
                    selectedDate = x;
                    edtNextserviceon.Text = x.ToString("MMM dd, yyyy",
                                            CultureInfo.InvariantCulture);

                    txtNxtServDuratn.Text = Resources.GetString(Resource.String.every) + " " +
                    timeInterval.ToString() + " " + strTimeUnit;
                }
                if (mileage_based_frequency.Equals("Y"))
                {
                    llNextOdoOn.Visibility = ViewStates.Visible;
                    pnlOdometerDue_b.Visibility = ViewStates.Visible;
                    // The due odometer is the current reading plus the interval. For example,
                    // 15000 + 5000 gives 20000.
                    edtodometer.Text = Convert.ToString(SharedUtilityFunctions.gOdometer + distanceInterval);
                    // The hint repeats the interval, so the user sees how the due value was
                    // derived.
                    txtodoReadng.Text = Resources.GetString(Resource.String.every) + " " +
                       distanceInterval.ToString() + " " +
                       Resources.GetString(Resource.String.kilometers);
                }
                if (engineHr_based_frequency.Equals("Y"))
                {
                    llNextEngHrDue.Visibility = ViewStates.Visible;
                    pnlEngineHrDue_b.Visibility = ViewStates.Visible;
                    // The due engine hours are the current hours plus the interval. For example,
                    // 1200 + 250 gives 1450.
                    edtNextEngHrDue.Text = Convert.ToString(SharedUtilityFunctions.gCurrentVehicle.engineHr + engineHrInterval);
                    // For example, an interval of 250 shows the "every" resource, then "250", then
                    // the hours text.
                    txtEngHrValue.Text = Resources.GetString(Resource.String.every) + " " +
                    engineHrInterval.ToString() + " " +
                    Resources.GetString(Resource.String.hours);
                }
            }catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }

           
        }

        /// <summary>
        /// action is set in OnCreate before this runs, so the test sees the mode the screen was
        /// opened in.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The delete menu is inflated only in edit mode, because a new reminder has nothing to
            // delete.
            if (action == "edit")
            {
                MenuInflater.Inflate(Resource.Menu.menu_er, menu);
            }
            // Returning true shows the menu, which is empty in add mode.
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_er_del:
                    Delete_data();
                    break;
            }
            // Every item is also passed to the base class, including the delete item after
            // Delete_data has run.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// This validates the form, normalizes the values and saves the reminder. It returns to the
        /// list unless the service answers "E".
        /// </summary>
        async void SubmitData()
        {
            try
            {
                // The odometer stays "" when the field is empty, and it is sent that way if the
                // section is hidden.
                string strOdometer_x = "";
                // Threshold defaults are "0", while the due date defaults to "" and stays that way
                // unless its section is visible.
                string strOdometerDue_b = "0";
                string strNextServDue_b = "";
                string engineHrDue = "";
                string engineHrDue_b="0";
                string strNextServDuratn_b="0";

                string engineHrFreq = "";

                // The early-warning panel's visibility decides this flag. When it is "N", all
                // three thresholds are sent as "0".
                if (pnlDue_b.Visibility == ViewStates.Visible)
                {
                    // This "Y" or "N" value is sent as engineHrFreq, but it only reflects whether
                    // the panel is expanded. It does not depend on the engine-hour frequency.
                    engineHrFreq = "Y";
                }
                else
                {
                    engineHrFreq = "N";
                }
                if (schSms.Checked == true)
                {
                    // The SMS switch writes "S" for on, which InitValues reads back the same way.
                    sms = "S";
                }
                else
                {
                    sms = "N";
                }
                if (schEmail.Checked == true)
                {

                    email = "Y";
                }
                else
                {

                    email = "N";
                }
                // A service type is required. The odometer and engine hours are required only when
                // their sections are visible.
                if (sid == "")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_add_service), Resources.GetString(Resource.String.warning_select_service), Resources.GetString(Resource.String.btn_try_again), this);
                    return;
                }
                else if (edtodometer.Text.Trim().Equals("") && llNextOdoOn.Visibility == ViewStates.Visible)
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_add_service), Resources.GetString(Resource.String.warning_select_service), Resources.GetString(Resource.String.btn_try_again), this);
                    return;
                }
                if (!string.IsNullOrEmpty(edtodometer.Text))
                {
                    // A comma decimal is normalized to a dot before sending.
                    strOdometer_x = edtodometer.Text.Trim().Replace(",", ".");
                }


                // The dot test works after normalization, so comma input is treated the same way
                // here.
                if (strOdometer_x.Contains("."))
                {
                    // Odometer text longer than 9 characters is cut to 7 integer digits and 1
                    // decimal. For example, "12345678.99" becomes "1234567.9".
                    if (strOdometer_x.Length > 9)
                    {
                        string[] values = strOdometer_x.Split('.');
                        // A string with several dots still takes only the first two pieces.
                        if (values.Length >= 2)
                        {
                            if (values[0].Length > 7)
                            {
                                strOdometer_x = values[0].Trim().Substring(0, 7);
                            }
                            else
                            {
                                strOdometer_x = values[0].Trim();
                            }

                            if (values[1].Length > 1)
                            {
                                // For example, "1234567.89" is 10 characters long and becomes
                                // "1234567.8".
                                strOdometer_x = strOdometer_x + "." + values[1].Trim().Substring(0, 1);
                            }
                            else
                            {
                                strOdometer_x = strOdometer_x + "." + values[1].Trim();
                            }
                        }
                    }
                }
                else
                {
                    // Without a decimal part, only the first 7 digits are kept. For example,
                    // "123456789" becomes "1234567".
                    if (strOdometer_x.Length > 7)
                    {
                        strOdometer_x = strOdometer_x.Substring(0, 7);
                    }
                }

                // Engine hours are required only while their section is visible.
                if (edtNextEngHrDue.Text.Trim().Equals("") && llNextEngHrDue.Visibility == ViewStates.Visible)
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_add_service), Resources.GetString(Resource.String.warning_select_service), Resources.GetString(Resource.String.btn_try_again), this);
                    return;
                }

                if (!string.IsNullOrEmpty(edtNextEngHrDue.Text))
                {
                    // Engine hours get the comma-to-dot change but no length or decimal trimming.
                    engineHrDue = edtNextEngHrDue.Text.Trim().Replace(",", ".");
                }
  
                if (llNextserviceon.Visibility == ViewStates.Visible)
                {
                    // The due date is sent as dd/MM/yyyy, although it is received in edit mode as
                    // yyyy-MM-dd.
                    strNextServDue_b = selectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }

                // The odometer threshold is read only when its panel is visible and the field has
                // text; otherwise it stays "0".
                if (pnlOdometerDue_b.Visibility == ViewStates.Visible && !string.IsNullOrEmpty(edtodometer_b.Text))
                {
                    strOdometerDue_b = edtodometer_b.Text.Trim().Replace(",", ".");
                }
                if (pnlEngineHrDue_b.Visibility == ViewStates.Visible)
                {
                    engineHrDue_b = edtNextEngHrDue_b.Text.Trim();
                }
                if (pnlServiceDtDue_b.Visibility == ViewStates.Visible )
                {
                    // This is the time threshold from the early-warning panel, sent as typed after
                    // Trim.
                    strNextServDuratn_b = edtNextserviceon_b.Text.Trim();
                }
                // Collapsing the panel discards any threshold the user typed, because all three
                // are reset to "0".
                if (engineHrFreq.Equals("N"))
                {
                    strOdometerDue_b = "0";
                    engineHrDue_b = "0";
                    strNextServDuratn_b = "0";
                }
                else
                {
                    // Empty thresholds default to "0" even when the panel is expanded.
                    if (strOdometerDue_b.Trim().Equals(""))
                    {
                        strOdometerDue_b = "0";
                    }
                    if (engineHrDue_b.Trim().Equals(""))
                    {
                        engineHrDue_b = "0";
                    }
                    if (strNextServDuratn_b.Trim().Equals(""))
                    {
                        strNextServDuratn_b = "0";
                    }
                }

                // The spinner appears only after validation has passed, so the warnings above
                // never leave a dialog open.
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                ServiceController serviceController = new ServiceController();
                // Arguments are positional strings: the id, the three intervals with the time
                // unit, the flag, the due odometer and engine hours, the two channel flags, then
                // the three thresholds and the due date.
                string response = await serviceController.setServiceReminder(sid, timeInterval.ToString(), 
                    timeUnit, distanceInterval.ToString(), engineHrInterval.ToString(),
                    engineHrFreq, strOdometer_x, engineHrDue, sms, email, strNextServDuratn_b,
                    strOdometerDue_b, engineHrDue_b, strNextServDue_b);

                mProgressDialog.Dismiss();
                // Any answer other than "E" counts as success. A null answer throws here, and the
                // empty catch swallows it.
                if (!response.Equals("E"))
                {
                    StartServiceReminderList();
                }
                else
                {
                    if (response == "E")
                    {
                        // On failure the form and its values stay on screen so the user can
                        // resubmit.
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_add_service), Resources.GetString(Resource.String.error_adding_service), Resources.GetString(Resource.String.btn_try_again), this);
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// This activity is finished before the list is started, so going back does not return to
        /// this form.
        /// </summary>
        void StartServiceReminderList()
        {
            // A fresh list activity is started, so the list reloads and shows the saved or deleted
            // reminder.
            Intent intent = new Intent(this, typeof(ServiceReminderList));
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// The toolbar back arrow opens the reminder list as a new activity rather than popping the
        /// back stack.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Like StartServiceReminderList, this finishes the form first, so the list is not
            // stacked on top of it.
            Intent intent = new Intent(this, typeof(ServiceReminderList));
            Finish();
            StartActivity(intent);
        }
    }
}
