/*
 * Lets a new user create an account. OnCreate inflates the layout and wires the views, then starts
 * loading countries into a list without waiting for it. Tapping a country stores it in
 * selectedCountry and shows its name and dial code. Submit checks for a network connection and
 * that every field and a country are filled, then sends the sign-up while a spinner blocks input.
 * A reply of "S" replaces this screen with LoginUserName, and any other reply shows a failure
 * dialog.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App4.AVLViewShared.Data;
using App4.AVLViewShared.Model;
using App4.ModelAdapter;
using App4.Utils;

namespace App4.Screens
{
    /// <summary>
    /// NoHistory removes this activity from the back stack once the user leaves it, so the screens
    /// it opens never return to it with Back.
    /// </summary>
    [Activity(Label = "RegisterUser", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class RegisterUser : AppCompatActivity
    {
        EditText edtEmail, edtPassword, edtFirstName, edtLastName, edtMobile;
        TextView txtIsdCode;
        ListView lvCountry;
        Button btnSubmit;
        ProgressDialog mProgressDialog;
        List<Country> countries;
        Country selectedCountry;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Layout and view-lookup failures are only logged. FillCountryList is async void, so a
            // failure after its await does not reach this catch.
            try
            {
                SetContentView(Resource.Layout.register_user);
                InitControls();
                FillCountryList();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred: " + ex);
            }
        }

        void InitControls()
        {
            edtEmail = FindViewById<EditText>(Resource.Id.edt_reg_email);
            edtPassword = FindViewById<EditText>(Resource.Id.edt_reg_password);
            edtFirstName = FindViewById<EditText>(Resource.Id.edt_reg_first_name);
            edtLastName = FindViewById<EditText>(Resource.Id.edt_reg_last_name);
            edtMobile = FindViewById<EditText>(Resource.Id.edt_reg_mobile);
            txtIsdCode = FindViewById<TextView>(Resource.Id.txt_reg_isd_code);
            lvCountry = FindViewById<ListView>(Resource.Id.lv_reg_country);
            btnSubmit = FindViewById<Button>(Resource.Id.btn_reg_submit);

            lvCountry.ItemClick += LvCountry_ItemClick;
            btnSubmit.Click += BtnSubmit_Click;
        }

        /// <summary>
        /// The list has no adapter until the await completes, so no row can be tapped before
        /// countries is assigned.
        /// </summary>
        async void FillCountryList()
        {
            CountryList countryList = await new UserController().getCountryList();
            // A null countrylist becomes an empty list, so the adapter and the tap handler index a
            // non-null list.
            countries = countryList.countrylist ?? new List<Country>();
            lvCountry.Adapter = new CountryAdapter(this, countries);
        }

        void LvCountry_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position indexes the same list that was given to the adapter. For example,
            // tapping the third row gives Position 2, which selects countries[2].
            selectedCountry = countries[e.Position];
            txtIsdCode.Text = selectedCountry.countryName + " (+" + selectedCountry.isdCode + ")";
        }

        async void BtnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GeneralUtil.IsNetWorkConnected(this))
                {
                    GeneralUtil.ShowAlertDialogOnError("", Resources.GetString(Resource.String.app_network_error_connect), Resources.GetString(Resource.String.app_ok), this);
                    return;
                }
                // The password is checked with IsNullOrEmpty and is sent untrimmed, so a password
                // of spaces passes. The other text fields must contain non-whitespace and are
                // trimmed when sent.
                if (string.IsNullOrWhiteSpace(edtEmail.Text) || string.IsNullOrEmpty(edtPassword.Text) || string.IsNullOrWhiteSpace(edtFirstName.Text)
                    || string.IsNullOrWhiteSpace(edtLastName.Text) || string.IsNullOrWhiteSpace(edtMobile.Text) || selectedCountry == null)
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.reg_fill_all), Resources.GetString(Resource.String.app_ok), this);
                    return;
                }

                mProgressDialog = new ProgressDialog(this);
                mProgressDialog.SetMessage(Resources.GetString(Resource.String.progress_loading));
                mProgressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                mProgressDialog.SetCancelable(false);
                mProgressDialog.Show();
                // Mobile is passed before the last name, and the country id is sent as a string
                // along with its dial code.
                string result = await new UserController().signupforfree(edtEmail.Text.Trim(), edtPassword.Text, edtFirstName.Text.Trim(), edtMobile.Text.Trim(),
                    edtLastName.Text.Trim(), selectedCountry.countryId.ToString(), selectedCountry.isdCode);
                mProgressDialog.Dismiss();
                // Only an exact "S" counts as success.
                if (result == "S")
                {
                    Toast.MakeText(this, Resources.GetString(Resource.String.reg_success), ToastLength.Long).Show();
                    // This screen is finished before LoginUserName starts, so it does not remain
                    // underneath.
                    Finish();
                    StartActivity(new Intent(this, typeof(LoginUserName)));
                }
                else
                {
                    GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.error), Resources.GetString(Resource.String.reg_failed), Resources.GetString(Resource.String.app_ok), this);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception::RegisterUser: " + ex);
            }
        }

        /// <summary>
        /// Back does not call the base method. It replaces this screen with a new Login screen.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
            StartActivity(new Intent(this, typeof(Login)));
        }
    }
}
