/*
 * Lets the user fill in or edit a renewal reminder for the current vehicle, send it to the
 * service, and then go back to the renewal reminder list. OnCreate loads the layout and calls
 * InitControls, which sets both dates to today. In edit mode it then overwrites the fields from
 * intent extras set by the list screen. The chosen renewal type id is kept in sid, which comes
 * from the EXTRA_SID extra or from OnActivityResult, and SubmitData refuses to save while sid is
 * still "0". The two dates are held as DateTime fields that the pickers update, and SubmitData
 * sends those fields, not the text shown on screen. In edit mode a menu item leads through a
 * confirmation dialog to deletion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Timers;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.Utils;
using Result = Android.App.Result;
using SearchView = Android.Support.V7.Widget.SearchView;
using TextView = Android.Widget.TextView;

namespace App4.Screens
{
    /// <summary>
    /// The screen is portrait only and uses a theme without an action bar, because OnCreate
    /// installs its own toolbar as the support action bar.
    /// </summary>
    [Activity(Label = "RenewalReminderAdd", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class RenewalReminderAdd : Android.Support.V7.App.AppCompatActivity
    {
        #region VARIABLE WIDGETS

        TextView toolbar_title,toolbar_subtitle;
        EditText edtRenewalType, edt_renrem_valid_f, edt_renrem_valid, edt_renrem_cost;
        Switch schEmail, schSms;
        EditText edt_renrem_reminder;

        public List<PeriodicService> periodicServices;
        public VehicleRenewalType vehicleRenewalType;   
        /// <summary>
        /// Starts as "add", but OnCreate replaces it with the EXTRA_ACTION extra, so it becomes
        /// null when that extra is absent. Only the exact value "edit" turns on the prefill and the
        /// delete menu.
        /// </summary>
        public string action = "add";

        PeriodicService periodicService;        
        string servTypeDesc;
        /// <summary>
        /// Id of the selected renewal type, used for both save and delete. The value "0" means no
        /// type is selected, and SubmitData refuses to save in that case.
        /// </summary>
        public string sid = "0";
        /// <summary>
        /// email and sms hold the raw flags from the edit extras. OnCreate compares them with "Y"
        /// to set the switches.
        /// </summary>
        string rtype_desc,cost,valid_dt,valid_dt_f,email = null,
                        sms = null;
        /// <summary>
        /// These are the dates that get submitted. InitControls sets both to the current time, and
        /// the date pickers or the edit extras replace them.
        /// </summary>
        DateTime renrem_valid, renrem_valid_f;
        ProgressDialog mProgressDialog;              
        Android.Support.Design.Widget.TextInputLayout
                    txtRenewalType, txtrenrem_valid_f, txt_renrem_valid,
                    txt_renrem_cost, txt_renrem_reminder;
        LinearLayout llrenrem_valid_f, ll_renrem_valid;
        Button btnSubmit;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.RenRemAdd);
                Android.Support.V7.Widget.Toolbar toolbar;
                toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white);
                // The back arrow finishes this screen and starts a fresh RenewalReminderList.
                toolbar.NavigationClick += Toolbar_NavigationClick;
                // Must run before the edit prefill and before the TextChanged and Click hookups
                // below, because it looks up every view those steps use, including btnSubmit.
                InitControls();
                Intent data = Intent;
                action = data.GetStringExtra("EXTRA_ACTION");
                // Edit mode: every field is prefilled from the extras that RenewalReminderList
                // puts on the intent.
                if(action == "edit")
                {
                    rtype_desc = data.GetStringExtra("EXTRA_RTYPE_DESC");
                    edtRenewalType.Text = rtype_desc;                   
                    sid = data.GetStringExtra("EXTRA_SID");
                    cost = data.GetStringExtra("EXTRA_COST");
                    // This cost is replaced further down by EXTRA_RENEWAL_COST. The list screen
                    // fills both extras from the same value.
                    edt_renrem_cost.Text = cost;
                    valid_dt = data.GetStringExtra("EXTRA_VALID_DT");
                    // An empty or missing date extra keeps the default of today from InitControls.
                    // A non-empty value must match yyyy-MM-dd exactly; otherwise ParseExact throws
                    // and control jumps to the catch, skipping every hookup below.
                    if (!string.IsNullOrEmpty(valid_dt))
                    {
                        renrem_valid = DateTime.ParseExact(valid_dt, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // The date is shown as "MMM dd, yyyy" in the invariant culture, the same
                        // format the pickers use.
                        edt_renrem_valid.Text = renrem_valid.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    }

                    valid_dt_f = data.GetStringExtra("EXTRA_VALID_F");
                    if (!string.IsNullOrEmpty(valid_dt_f))
                    {
                        renrem_valid_f = DateTime.ParseExact(valid_dt_f, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        edt_renrem_valid_f.Text = renrem_valid_f.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                    }

                    // The reminder threshold is shown as received. SubmitData later sends "30" if
                    // the field is left empty.
                    string treshold = data.GetStringExtra("EXTRA_TIME_THRESHOLD");
                    edt_renrem_reminder.Text = treshold;

                    string renewalCost = data.GetStringExtra("EXTRA_RENEWAL_COST");
                    edt_renrem_cost.Text = renewalCost;

                    email = data.GetStringExtra("EXTRA_EMAIL");
                    
                    // Only the exact string "Y" turns the switch on. Null, empty or any other
                    // value leaves it off. The SMS switch below works the same way.
                    if (email == "Y")
                    {
                        schEmail.Checked = true;
                    }
                    else
                    {
                        schEmail.Checked = false;
                    }
                    sms = data.GetStringExtra("EXTRA_SMS");
                    
                    if (sms == "Y")
                    {
                        schSms.Checked = true;
                    }
                    else
                    {
                        schSms.Checked = false;
                    }
                }
                // Attached after the prefill, so assigning the stored cost does not run the
                // trimming logic on it.
                edt_renrem_cost.TextChanged += Edt_renrem_cost_TextChanged;
                btnSubmit.Click += BtnSubmit_Click;
            }
            catch (Exception ex)
            {
                Console.WriteLine("RenewalReminderAdd::Exception occurred: " + ex);
            }
        }

        /// <summary>
        /// Keeps the cost field to a decimal with at most two decimals, limited by the current
        /// culture's separator. It removes a trailing separator of the other kind, turns a lone
        /// separator into "0" followed by it, and drops the last typed character when there are
        /// more than two decimals. With no separator, it also drops the last character when the
        /// value exceeds 999999999. Every assignment to Text fires this handler again on the new
        /// text.
        /// </summary>
        private void Edt_renrem_cost_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty field is left alone, which also keeps the Substring calls below from
                // using index -1.
                if (edt_renrem_cost.Text != "")
                {
                    // txt keeps the text as it was when this call began. The Contains checks below
                    // test txt, while Split reads the current Text.
                    string txt = edt_renrem_cost.Text;
                    char cc = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (cc == '.')
                    {
                        // With '.' as the separator, a typed ',' is removed at once; for example
                        // "12," becomes "12" and the cursor moves to the end.
                        if (edt_renrem_cost.Text.Substring(edt_renrem_cost.Text.Length - 1, 1) == ",")
                        {
                            edt_renrem_cost.Text = edt_renrem_cost.Text.Remove(edt_renrem_cost.Text.Length - 1, 1);

                            edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                            return;
                        }
                    }
                    else
                    {
                        {
                            // With another separator, a typed '.' is removed in the same way; for
                            // example "12." becomes "12".
                            if (edt_renrem_cost.Text.Substring(edt_renrem_cost.Text.Length - 1, 1) == ".")
                            {
                                edt_renrem_cost.Text = edt_renrem_cost.Text.Remove(edt_renrem_cost.Text.Length - 1, 1);
                                edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                                return;
                            }
                        }
                    }
                    // A lone separator gets a leading zero; for example "." becomes "0.".
                    if (edt_renrem_cost.Text == cc.ToString())
                    {
                        edt_renrem_cost.Text = "0" + edt_renrem_cost.Text;
                        edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                    }
                    if (edt_renrem_cost.Text != cc.ToString())
                    {
                        // The text is parsed with the invariant culture. Text that does not parse
                        // throws into the empty catch and stays as typed.
                        if (Convert.ToDecimal(edt_renrem_cost.Text, CultureInfo.InvariantCulture) > 999999999)
                        {
                            if (txt.Contains(cc))
                            {
                                // Above the limit with a separator, more than two decimals drops
                                // the last character; for example "1234567890.123" becomes
                                // "1234567890.12".
                                if (edt_renrem_cost.Text.Split(cc)[1].Length > 2)
                                {
                                    txt = txt.Remove(txt.Length - 1);
                                    edt_renrem_cost.Text = txt;
                                    edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                                }
                            }
                            else
                            {
                                // Above the limit with no separator, the last digit is dropped;
                                // for example "1000000000" becomes "100000000".
                                txt = txt.Remove(txt.Length - 1);
                                edt_renrem_cost.Text = txt;
                                edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                            }
                        }
                        else
                        {
                            // At or below the limit, only the two-decimal rule applies; for
                            // example "12.345" becomes "12.34".
                            if (txt.Contains(cc))
                            {
                                if (edt_renrem_cost.Text.Split(cc)[1].Length > 2)
                                {
                                    txt = txt.Remove(txt.Length - 1);
                                    edt_renrem_cost.Text = txt;
                                    edt_renrem_cost.SetSelection(edt_renrem_cost.Text.Length);
                                }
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
        /// Runs the base back handling, then finishes this screen and starts a fresh
        /// RenewalReminderList, the same as the toolbar arrow.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Intent intent = new Intent(this, typeof(RenewalReminderList));
            Finish();
            StartActivity(intent);
        }
        void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(RenewalReminderList));
            Finish();
            StartActivity(intent);
        }
    
        /// <summary>
        /// Each EditText is taken from its TextInputLayout wrapper rather than looked up by id. A
        /// missing wrapper throws into the catch and leaves the remaining views unset.
        /// </summary>
        void InitControls()
        {
            try
            {
                toolbar_title = FindViewById<TextView>(Resource.Id.toolbarTitle);
                toolbar_subtitle = FindViewById<TextView>(Resource.Id.toolbar_subtitle);
                txtRenewalType = FindViewById< Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtRenewalType);
                edtRenewalType = txtRenewalType.EditText;

                txtrenrem_valid_f = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtrenrem_valid_f);
                edt_renrem_valid_f = txtrenrem_valid_f.EditText;
                
                txt_renrem_valid = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txt_renrem_valid);
                edt_renrem_valid = txt_renrem_valid.EditText;

                llrenrem_valid_f = FindViewById<LinearLayout>(Resource.Id.llRenRem_ValidF);                
                ll_renrem_valid = FindViewById<LinearLayout>(Resource.Id.ll_renrem_valid);

                txt_renrem_cost = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txt_renrem_cost);
                edt_renrem_cost = txt_renrem_cost.EditText;

                schEmail = FindViewById<Switch>(Resource.Id.switchEmail);
                schSms = FindViewById<Switch>(Resource.Id.switchSms);
                txt_renrem_reminder = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txt_renrem_reminder);
                edt_renrem_reminder = txt_renrem_reminder.EditText;


                // Both dates start at the current moment. Edit mode overwrites them only when its
                // extras carry a date.
                edt_renrem_valid.Text = DateTime.Now.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                renrem_valid = DateTime.Now;
                edt_renrem_valid_f.Text = DateTime.Now.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                renrem_valid_f = DateTime.Now;
                
                toolbar_title.Text = Resources.GetString(Resource.String.title_renewal_reminder);                
                // The date field and its surrounding row both open the same picker, so a tap on
                // either works.
                edt_renrem_valid.Click += Edt_renrem_valid_Click;
                edt_renrem_valid_f.Click += Edt_renrem_valid_f_Click;
                llrenrem_valid_f.Click += Edt_renrem_valid_f_Click;
                ll_renrem_valid.Click += Edt_renrem_valid_Click;
                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);


                // gCurrentVehicle is shared global state. Without it, the subtitle keeps its
                // layout text.
                if (SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    toolbar_subtitle.Text = SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void BtnSubmit_Click(object sender, EventArgs e)
        {
            SubmitData();
        }
        /// <summary>
        /// Confirmation dialog used only for deletion. The positive button disposes the builder and
        /// runs AcceptDelete_Click; the negative button only disposes the builder.
        /// </summary>
        void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);

            builder.SetTitle(title);

            builder.SetMessage(msg);

            builder.SetPositiveButton(accept, (s, e) =>
            {
                builder.Dispose();
                AcceptDelete_Click();
            });
            builder.SetNegativeButton(cancel, (s, e) =>
            {
                builder.Dispose();
            });

            builder.Create().Show();

        }
        /// <summary>
        /// Deletes the reminder whose id is in sid while a non-cancelable spinner is shown.
        /// </summary>
        async void AcceptDelete_Click()
        {
            try
            {
                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.please_wait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                string cSucc = await new ServiceController().deleteRenewalReminder(sid);
                mProgressDialog.Dismiss();
                // The service answers "E" on failure, which shows an error and keeps this screen
                // open. Any other answer returns to the list.
                if (cSucc != "E")
                {
                    StartRenewalReminderList();
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_renewal_reminder), Resources.GetString(Resource.String.msg_err_rem), Resources.GetString(Resource.String.btn_okay), this);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reached from the delete menu item. Deletion happens only after the user confirms in the
        /// dialog.
        /// </summary>
        void Delete_data()
        {
            try
            {
                BuildAlertDialog(Resources.GetString(Resource.String.rem_delete), Resources.GetString(Resource.String.delete_rem), Resources.GetString(Resource.String.confirm), Resources.GetString(Resource.String.cancel));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// The picker callback stores the chosen date in renrem_valid_f and shows it as "MMM dd,
        /// yyyy". SubmitData sends the stored DateTime, not the text.
        /// </summary>
        void Edt_renrem_valid_f_Click(object sender, EventArgs e)
        {
            DatePickerFragment frag = new DatePickerFragment(delegate (DateTime date)
            {
                renrem_valid_f = date;
                edt_renrem_valid_f.Text = renrem_valid_f.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

      /// <summary>
      /// Same as the picker above, but it stores the date in renrem_valid.
      /// </summary>
      void Edt_renrem_valid_Click(object sender, EventArgs e)
        {
            DatePickerFragment frag = new DatePickerFragment(delegate (DateTime date)
            {
                renrem_valid = date;
                edt_renrem_valid.Text = renrem_valid.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

        /// <summary>
        /// The menu that holds the delete item is inflated only in edit mode, so add mode has no
        /// delete action.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (action == "edit")
            {
                MenuInflater.Inflate(Resource.Menu.ServLog_menu, menu);
            }
            return true;
        }
        /// <summary>
        /// Only the llDelete item is handled here; every item still goes on to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.llDelete)
            {
                Delete_data();
            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Call the API service to store or update the records
        /// </summary>
        async void SubmitData()
        {
            try
            {
                string cSucc;
                string s_id;
                {
                    s_id = sid;
                    // This screen always sends the alert-time flag as "N".
                    string sAlertTime = "N";
                    string sThreshold = edt_renrem_reminder.Text;
                    string sCost = "0";
                    // Commas become dots before sending, so "12,50" is sent as "12.50". An empty
                    // field sends "0".
                    if (!string.IsNullOrEmpty(edt_renrem_cost.Text))
                    {
                        sCost = edt_renrem_cost.Text.Replace(",",".");
                    }
                    else
                    {
                        sCost = "0";
                    }

                    // Dates go to the service as dd/MM/yyyy in the invariant culture. renrem_valid
                    // is passed second and renrem_valid_f fifth in setRenewalReminder's argument
                    // list.
                    string sValidFrom = renrem_valid.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    string sValidF = renrem_valid_f.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

                    // Each switch is sent as "Y" when on and "N" when off.
                    string sSms = schSms.Checked ? "Y" : "N";
                    string sEmail = schEmail.Checked ? "Y" : "N";

                    // With no renewal type chosen, an error is shown and nothing is sent. This
                    // check runs before the spinner appears.
                    if (sid == "0")
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_renewal_reminder), Resources.GetString(Resource.String.msg_err_renewal_reminder), Resources.GetString(Resource.String.btn_okay), this);
                        return;
                    }

                    if (sCost == "")
                    {
                        sCost = "0";
                    }

                    // An empty reminder threshold is sent as "30".
                    if (sThreshold == "")
                    {
                        sThreshold = "30";
                    }

                    // A non-cancelable spinner blocks input until the service call returns.
                    mProgressDialog = new ProgressDialog(this);
                    mProgressDialog.SetMessage(Resources.GetString(Resource.String.prg_dialog_save_renrem));
                    mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    mProgressDialog.SetCancelable(false);
                    mProgressDialog.Show();
                    cSucc = await new ServiceController().setRenewalReminder(s_id, sValidFrom, sAlertTime, sThreshold, sValidF, sCost, sSms, sEmail);
                    mProgressDialog.Dismiss();

                    // "E" means the save failed and shows an update error. Any other answer
                    // returns to the list.
                    if (!cSucc.Equals("E"))
                    {
                        StartRenewalReminderList();
                        return;
                    }
                    if (cSucc == "E")
                    {
                        GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.title_renewal_reminder), Resources.GetString(Resource.String.failed_update), Resources.GetString(Resource.String.btn_okay), this);
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Redirect to renewal reminder list
        /// </summary>
        private void StartRenewalReminderList()
        {
            // Finishes this screen and starts a new list instance, whose OnCreate reloads the
            // reminders from the service. No extras are passed.
            Intent intent = new Intent(this, typeof(RenewalReminderList));
            Finish();
            StartActivity(intent);
        }
        /// <summary>
        /// Handles the renewal-type picker result for request code 2. On Ok, the description and id
        /// go into servTypeDesc and sid, and at most 41 characters are shown; a 50-character
        /// description shows its first 41. On any other result, the field shows the last stored
        /// description.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {

            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == 2)
                {
                    if (resultCode == Result.Ok)
                    {
                        servTypeDesc = data.GetStringExtra("EXTRA_DESC");
                        sid = data.GetStringExtra("EXTRA_ID");
                        if (servTypeDesc.Length >= 42)
                        {
                            edtRenewalType.Text = servTypeDesc.Substring(0, 41);
                        }
                        else
                        {
                            edtRenewalType.Text = servTypeDesc;
                        }
                    }
                    else
                    {
                        edtRenewalType.Text = servTypeDesc;
                    }
                }
            }
            catch (Exception)
            {

            }



        }
    }
}
