/*
 * Collects the details of a completed service for the reminder passed in through EXTRA_ID and
 * EXTRA_SID: amount, odometer, engine-hour reading and next service date. It submits them with
 * ServiceController.setCompletedServices. On a success result, if the entered odometer differs
 * from SharedUtilityFunctions.gOdometer, the user is asked whether to update it through
 * VehicleAPI.updateOdometer. Leaving the form goes to ServiceReminderList. The fields start from
 * shared state: the current vehicle's name and engine hours, the stored odometer, and today's
 * date.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Support.V7.Widget;
using App4.ModelAdapter;
using App4.AVLViewShared.Model;
using App4.Utils;
using App4.AVLViewShared.Data;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Provider;
using Android.Support.Design.Widget;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Globalization;
using Android.Net;
using Newtonsoft.Json;
using Android.Views.InputMethods;
using SearchView = Android.Support.V7.Widget.SearchView;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using App4.AVLViewShared.Service;
using App4.AVLViewShared;
using Android.Preferences;
using DialogFragment = Android.App.DialogFragment;

namespace App4.Screens
{
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar",
                    ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ServiceReminderDone : AppCompatActivity
    {
        

        EditText edtServAmount, edtNextServOn, edtServOdo,edtEngineHrReadng;
        TextInputLayout txtServAmount,txtEngineHr;
        DateTime selectedDate;
        /// <summary>
        /// Both are kept as the raw extra strings and converted with Convert.ToInt32 only at
        /// submit; a missing extra is null, which converts to 0.
        /// </summary>
        string id, sid;
        ProgressDialog mProgressDialog;
        TextView ServDone_title, ServDone_subtitle;
        TextInputLayout txtNextServOn, txtServOdo;
        /// <summary>
        /// Passed unchanged to setCompletedServices. OnCreate sets it to a boxed 0, and no other
        /// code here changes it.
        /// </summary>
        object servDatetime;
        Button btnSubmit;
        LinearLayout layoutNote,ll_odometer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_service_reminder_done);
                var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);


                toolbar.SetNavigationIcon(Resource.Drawable.ic_action_back);
                toolbar.NavigationClick += Toolbar_NavigationClick;

                var intent = Intent;
                id = intent.GetStringExtra("EXTRA_ID");
                sid = intent.GetStringExtra("EXTRA_SID");
                servDatetime = 0;

                InitControls();
                // These lines run after InitControls because that is where layoutNote and
                // edtServOdo are assigned. If InitControls stopped before assigning them, these
                // lines throw and the rest of OnCreate is skipped.
                layoutNote.Click += LayoutNote_Click;
                edtServOdo.SetBackgroundResource(Resource.Drawable.editext_focus_round_custom);
                layoutNote.SetBackgroundResource(Resource.Drawable.editext_focus_round_custom);

                edtServOdo.FocusChange += EdtServOdo_FocusChange;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);

            }
        }

        /// <summary>
        /// Mirrors the odometer field's focus onto the surrounding layout by switching its
        /// background between the blue and gray round drawables.
        /// </summary>
        private void EdtServOdo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (edtServOdo.IsFocused)
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.custom_layout_round_blue);
            }
            else
            {
                ll_odometer.SetBackgroundResource(Resource.Drawable.custom_layout_round_gray);
            }
        }

        /// <summary>
        /// Tapping the note area only shows an informational alert and changes no form state.
        /// </summary>
        private void LayoutNote_Click(object sender, EventArgs e)
        {
            GeneralUtil.ShowAlertDialogOnError(this.Resources.GetString(Resource.String.messages_warning), this.Resources.GetString(Resource.String.messages_servicereminder_done_timestamp), this.Resources.GetString(Resource.String.label_ok), this);

        }

        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {

            var activity = new Intent(this, typeof(ServiceReminderList));
            Finish();
            StartActivity(activity);
        }
        /// <summary>
        /// base.OnBackPressed already finishes the activity; the Finish and StartActivity after it
        /// still open the reminder list, the same target as the toolbar icon.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            var activity = new Intent(this, typeof(ServiceReminderList));
            Finish();
            StartActivity(activity);
        }

        private void InitControls()
        {
            try
            {
                ServDone_title = FindViewById<TextView>(Resource.Id.Tv_page_name);
                ServDone_subtitle = FindViewById<TextView>(Resource.Id.Tv_page_subtitle);
                // Each EditText is taken from its TextInputLayout rather than found by id, so each
                // layout must wrap an EditText for these fields to be non-null.
                this.txtServAmount = FindViewById<TextInputLayout>(Resource.Id.txtInput_Serv_Done_ServiceAmount);
                    this.edtServAmount = txtServAmount.EditText;
                this.txtEngineHr = FindViewById<TextInputLayout>(Resource.Id.txtInput_EngineHr);
                    this.edtEngineHrReadng = txtEngineHr.EditText;
                this.txtNextServOn = FindViewById<TextInputLayout>(Resource.Id.txtInput_Serv_Done_NextApplyOn);
                    this.edtNextServOn = txtNextServOn.EditText;
                this.txtServOdo = FindViewById<TextInputLayout>(Resource.Id.txtInput_Serv_Done_Odometer);
                    this.edtServOdo = txtServOdo.EditText; 
                // The subtitle and the engine-hour line below are both guarded against a missing
                // vehicle.
                if (AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    ServDone_subtitle.Text = AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle.vehicleName;
                }
                // The shared currency is appended in parentheses to both hints. The engine-hour
                // hint is built from its own current text, so each InitControls call adds the
                // suffix once.
                txtServAmount.Hint = this.Resources.GetString(Resource.String.label_servicereminder_done_service_amount) + " (" + AVLViewShared.Data.SharedUtilityFunctions.gCurrency + ")";
                txtEngineHr.Hint = txtEngineHr.Hint + " (" + AVLViewShared.Data.SharedUtilityFunctions.gCurrency + ")";
                // Prefilled from the stored odometer. SubmitData compares the entered value with
                // this same stored value to decide whether to offer an update.
                this.edtServOdo.Text = AVLViewShared.Data.SharedUtilityFunctions.gOdometer.ToString();
                if (AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle != null)
                {
                    this.edtEngineHrReadng.Text = AVLViewShared.Data.SharedUtilityFunctions.gCurrentVehicle.engineHr.ToString();
                }
                edtNextServOn.Click += EdtNextServOn_Click;
               
                // Defaults the next service date to now, so submitting without opening the picker
                // sends today's date.
                selectedDate = DateTime.Now;
                this.edtNextServOn.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmitPayment);
                btnSubmit.Click += btnSubmit_Click;
                this.layoutNote = FindViewById<LinearLayout>(Resource.Id.layout_serv_done_info);
                ll_odometer = FindViewById<LinearLayout>(Resource.Id.layout_odometer);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }


        private void btnSubmit_Click(object sender, EventArgs e)
        {
            SubmitData();
        }

        /// <summary>
        /// The picker callback sets selectedDate and the shown text together, so the display and
        /// the submitted value stay in step. The display uses an abbreviated month name, and
        /// SubmitData reformats the same DateTime as day/month/year.
        /// </summary>
        private void EdtNextServOn_Click(object sender, EventArgs e)
        {
            new DatePickerFragment(delegate (DateTime date)
            {
                // holds the date value as the user saves a date
                selectedDate = date;

                // we then display it in the field
                edtNextServOn.Text = selectedDate.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
            }).Show(this.FragmentManager, DatePickerFragment.TAG);
        }
        /// <summary>
        /// Returning true without inflating a menu resource shows an options menu with no items.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            return base.OnOptionsItemSelected(item);
        }
        
        /// <summary>
        /// Checks the fields in order: sid must convert to non-zero, amount and odometer must be
        /// non-blank, and a blank engine reading becomes 0. Commas in the odometer and amount are
        /// replaced with periods before sending, so "1250,5" goes out as "1250.5".
        /// </summary>
        private async void SubmitData()
        {

            try
            {
                String amount = edtServAmount.Text;
                String _odo = edtServOdo.Text;
                String nextDate = selectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                string sEngineReading = edtEngineHrReadng.Text;

                // A null EXTRA_SID converts to 0 and is rejected here with the new-service error.
                if (Convert.ToInt32(sid) == 0)
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.messages_error),
                                                    Resources.GetString(Resource.String.error_serv_done_new_service),
                                                    Resources.GetString(Resource.String.label_ok), this);
                    return;
                }
                if (amount.Trim() == "")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.messages_error),
                                                    Resources.GetString(Resource.String.messages_servicereminder_done_amount),
                                                    Resources.GetString(Resource.String.label_ok), this);
                    return;
                }
                if (_odo.Trim() == "")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.messages_error),
                                                    Resources.GetString(Resource.String.error_serv_done_odometer),
                                                    Resources.GetString(Resource.String.label_ok), this);
                    return;
                   
                }
                // Only the engine reading has a default. It is sent without the comma replacement
                // that is applied to the amount and odometer.
                if(sEngineReading.Trim() == "")
                {
                    sEngineReading = "0";
                }

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.messages_please_wait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);

                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();

                ServiceController control = new ServiceController();
                String res = await control.setCompletedServices(Convert.ToInt32(id), nextDate, _odo.Replace(",", "."), amount.Replace(",", "."), sid.ToString(), sEngineReading, servDatetime);

                mProgressDialog.Dismiss();

                
                // The server result is read as S, E or anything else. S leads on to the odometer
                // check; E and every other value show an error and keep the form open for another
                // try.
                if (res.Equals("S"))
                {
                    /*  prompt to update odometer  */

                    if (Convert.ToDouble(_odo) != Convert.ToDouble(SharedUtilityFunctions.gOdometer))
                    {
                        BuildAlertDialog(this.Resources.GetString(Resource.String.messages_error),
                                      this.Resources.GetString(Resource.String.label_serv_done_odometer) + SharedUtilityFunctions.gOdometer.ToString() + this.Resources.GetString(Resource.String.label_serv_done_odometer_diff),
                                            this.Resources.GetString(Resource.String.label_update_odometer),
                                            this.Resources.GetString(Resource.String.label_mytookkit_cancelalert));
                    }
                    else
                    {
                        LoadServiceReminderList();
                    }
                }
                else if (res == "E")
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.messages_error),
                                                    Resources.GetString(Resource.String.error_serv_done_service_not_done),
                                                    Resources.GetString(Resource.String.label_ok), this);
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.messages_error),
                                                   Resources.GetString(Resource.String.error_server_not_responding),
                                                   Resources.GetString(Resource.String.label_ok), this);
                }


            }
            catch (Exception ex)
            {
                
            }

        }

        /// <summary>
        /// Both buttons end on ServiceReminderList: accept goes through UpdateOdometer first, and
        /// cancel goes there directly. Each click handler disposes the builder after the dialog has
        /// already been created from it.
        /// </summary>
        private void BuildAlertDialog(string title, string msg, string accept, string cancel)
        {
            /* Build an alert dialog to display the error */
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title);
            builder.SetMessage(msg);
            builder.SetPositiveButton(accept, (s, e) =>
            {
                builder.Dispose();
                UpdateOdometer();
               
            });
            builder.SetNegativeButton(cancel, (s, e) =>
            {
                builder.Dispose();
                LoadServiceReminderList();

            });

            builder.Create().Show();
        }

        /// <summary>
        /// Finish comes before StartActivity so the list replaces this form and pressing back from
        /// the list does not return here.
        /// </summary>
        private  void LoadServiceReminderList()
        {
            var activity = new Intent(this, typeof(ServiceReminderList));
            Finish();
            StartActivity(activity);
        }

        /// <summary>
        /// Sends the odometer text with commas turned into periods, and stores the parsed value in
        /// gOdometer only when the trimmed result is S. The list is loaded whether or not the
        /// update succeeded.
        /// </summary>
        private async void UpdateOdometer()
        {
            try
            {

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.messages_please_wait));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                string _odo = edtServOdo.Text;
                string res = await VehicleAPI.updateOdometer(_odo.Replace(",", "."));
                mProgressDialog.Dismiss();

                if (res.Trim().Equals("S"))
                {
                    SharedUtilityFunctions.gOdometer = Convert.ToDouble(_odo);
                }
                LoadServiceReminderList();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

            }

        }
    }
}
