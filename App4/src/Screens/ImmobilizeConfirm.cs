/*
 * Defines three portrait screens for vehicle immobilization. ImmobilizeConfirmNew shows a
 * localized notice, checks a typed password against the stored user info, checks connectivity and
 * the caller's privilege, and asks for confirmation in a dialog. For an immobilize ("I") request
 * it also queries the vehicle status before returning Result.Ok with an EXTRA_ACTION extra to the
 * launching screen. ImmobalisationTerms shows the longer localized terms for the vehicle name it
 * is given. NoVehiclePage wipes stored session data and sends the user back to the login screen.
 * The vehicle name travels between screens in the "EXTRA_VEH_NAME" intent extra.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Net.Http;
using App4.Utils;
using System.IO;
using App4.AVLViewShared.Data;
using App4;
using Newtonsoft.Json;
using System.Collections.Generic;
using App4.AVLViewShared.Service;
using Android.Graphics;

namespace App4.Screens
{
    /// <summary>
    /// Launched by another screen for a result: it expects "EXTRA_VEH_NAME" and "EXTRA_IMM_ACTION"
    /// ("I" to immobilize, "M" to mobilize) and finishes with Result.Ok only after the user
    /// confirms.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ImmobilizeConfirmNew : AppCompatActivity
    {
        /// <summary>
        /// Receives the password the user types; BtnOk_Click compares it with the second '~' field
        /// of the stored "userinfo" preference.
        /// </summary>
        private EditText edtPassword;
        private Button btnOk;
        private TextView txtReadMore;
        private TextView txtShort;
        /// <summary>
        /// Read once from the launch intent in OnCreate, inserted into the notice HTML, and passed
        /// on to the terms screen.
        /// </summary>
        private string vehName;
        /// <summary>
        /// Refreshed from shared preferences on every OK tap instead of being cached, so it always
        /// reflects the current login.
        /// </summary>
        private string userInfo;
		/// <summary>
		/// Read from the launch intent in OnCreate and later passed to the confirmation dialog. It
		/// selects both the dialog text and what happens after confirmation.
		/// </summary>
		string action;
        /// <summary>
        /// Setup runs in a fixed order: the layout and its controls must exist before the intent
        /// extras are read, and vehName must be set before DisplayText builds the notice. Any
        /// exception is written to the console and the screen stays open.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.popup_texts);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

                // The toolbar back arrow only finishes this activity and sets no result, so the
                // caller sees a cancellation.
                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.backarrow);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                }
                // Handlers are attached here, before vehName is read. The read-more links only use
                // vehName when they are tapped, by which point OnCreate has set it.
                InitControls();
                Intent data = Intent;
                vehName = data.GetStringExtra("EXTRA_VEH_NAME");
				action = data.GetStringExtra("EXTRA_IMM_ACTION");
                // Needs txtShort from InitControls and vehName from the line above; reversing
                // these steps would leave the control null or the name missing.
                DisplayText();
            }
            catch (System.Exception ex)
            {
                // Failures are only logged, so a layout or extra problem shows up as a partly
                // built screen rather than a crash.
                System.Console.WriteLine("Immobilization Confirm::Exception occurred:" + ex);
            }
        }

        /// <summary>
        /// Looks up the four controls from popup_texts. Both text views open the same terms screen
        /// when tapped.
        /// </summary>
        private void InitControls()
        {
            edtPassword = FindViewById<EditText>(Resource.Id.txtLoginPwd);
            btnOk = FindViewById<Button>(Resource.Id.btnOk);
            txtReadMore = FindViewById<TextView>(Resource.Id.txtReadMore);
            txtShort = FindViewById<TextView>(Resource.Id.txtShort);

            btnOk.Click += BtnOk_Click;
            txtReadMore.Click += TxtReadMore_Click;
            txtShort.Click += TxtReadMore_Click2;
        }

        /// <summary>
        /// Runs a chain of gates before any dialog appears: non-empty password, non-empty stored
        /// user info, non-empty stored password field, an exact match, network connectivity, and
        /// finally the privilege check. An empty password or empty stored data ends silently with
        /// no message.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            
            if (!string.IsNullOrEmpty(edtPassword.Text))
            {
                // "userinfo" is a '~'-separated string in the default shared preferences.
                // NoVehiclePage blanks the same key when it clears the session.
                var prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
                userInfo = prefs.GetString("userinfo", "");

                if (!string.IsNullOrEmpty(userInfo))
                {
                    // Trim applies to the whole string, not to each field. For example "u~p1"
                    // splits to ["u", "p1"], and typing exactly "p1" passes the check.
                    var userInfos = userInfo.Trim().Split('~');

                    if (!string.IsNullOrEmpty(userInfos[1]))
                    {
                        // string.Equals is an ordinal, case-sensitive comparison, so "P1" does not
                        // match a stored "p1".
                        if (edtPassword.Text.Equals(userInfos[1]))
                        {
                            // The connectivity check comes before the privilege check, so an
                            // offline user gets the no-internet alert whether or not they hold the
                            // privilege.
                            if(!GeneralUtil.IsNetWorkConnected(this))
                            {
                                GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.popup_attention), Resources.GetString(Resource.String.NoInternetConnection), Resources.GetString(Resource.String.popup_cancel), this);

                            }
                            else if(SharedUtilityFunctions.hasPrivilege(SharedUtilityFunctions.MenuTypes.sInfoImmobize, this, true))
                            { 
                            // The dialog only asks for confirmation. Nothing is sent and no result
                            // is set until the positive button calls ImmobiliseMobiliseConfirmed.
                            BuildAlertDialogImmobConfirm(Resources.GetString(Resource.String.immobilize_vehicle), Resources.GetString(Resource.String.popup_ok), Resources.GetString(Resource.String.popup_cancel), action);
                            }
                        }
                        else
                        {
                            // Only a wrong password gets an error message; the earlier empty-value
                            // gates show nothing.
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.login_error), Resources.GetString(Resource.String.passwords_netmatch), Resources.GetString(Resource.String.popup_cancel), this);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Opens the full terms screen and forwards vehName so the terms text can name the vehicle.
        /// This screen stays on the back stack beneath it.
        /// </summary>
        private void TxtReadMore_Click(object sender, EventArgs e)
        {
            Intent data = new Intent(this, typeof(ImmobalisationTerms));
            data.PutExtra("EXTRA_VEH_NAME", vehName);
            this.StartActivity(data);
        }

		/// <summary>
		/// Handles taps on the short notice. It does the same as the read-more handler, so tapping
		/// either text view opens the terms.
		/// </summary>
		private void TxtReadMore_Click2(object sender, EventArgs e)
        {
            Intent data = new Intent(this, typeof(ImmobalisationTerms));
            data.PutExtra("EXTRA_VEH_NAME", vehName);
            this.StartActivity(data);
        }

        /// <summary>
        /// Finishes without calling SetResult, so the caller's result callback gets
        /// Result.Canceled.
        /// </summary>
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            this.Finish();
        }

        /// <summary>
        /// async void, so the caller cannot await it and exceptions do not propagate; the try block
        /// keeps a failed status call from crashing the app. Any result is delivered by finishing
        /// the activity.
        /// </summary>
        private async void ImmobiliseMobiliseConfirmed(string actions)
        {
            try
            {
                // Only "I" needs a server-side status check. "M" returns at once, and any other
                // value does nothing.
                if (actions.Equals("I"))
                {
                    // Awaited on the UI thread's context, so the alert or Finish calls below run
                    // back on that thread. A null status skips every branch and leaves the screen
                    // open with no message.
                    var status = await VehicleAPI.CheckStatusOfVehicleNew();

                    if (status != null)
                    {
                        // The request is passed back only when the fetched status is "I". "M" and
                        // any other value both show the same immob_export alert and keep the user
                        // here.
                        if (status["status"].ToString() == "I")
                        {
                            // Reuses the launch Intent as the result, so the caller also gets back
                            // the original EXTRA_VEH_NAME and EXTRA_IMM_ACTION along with
                            // EXTRA_ACTION.
                            Intent data = Intent;
                            data.PutExtra("EXTRA_ACTION", actions);
                            SetResult(Result.Ok, data);
                            this.Finish();
                        }
                        else if (status["status"].ToString() == "M")
                        {
                            //error popup
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.popup_attention), Resources.GetString(Resource.String.immob_export), Resources.GetString(Resource.String.popup_cancel), this);
                        }

                        else
                        {
                            //error popup
                            GeneralUtil.ShowAlertDialogOnError(Resources.GetString(Resource.String.popup_attention), Resources.GetString(Resource.String.immob_export), Resources.GetString(Resource.String.popup_cancel), this);
                        }
                    }

                    
                }
                else if (actions.Equals("M"))
                {
                    // The mobilize path returns its result without any status check, in the same
                    // way as the "I" success branch.
                    Intent data = Intent;
                    data.PutExtra("EXTRA_ACTION", actions);
                    SetResult(Result.Ok, data);
                    this.Finish();
                }
             
            }
            catch (System.Exception ex)
            {
                // The exception is captured but not shown or logged, so a failure here leaves the
                // screen open with no feedback.
                var msg = ex.Message;

            }
        }

        /// <summary>
        /// title is always the immobilize string from BtnOk_Click. The body text, and what the
        /// positive button does, depend on actions. Any value other than "I" or "M" leaves the
        /// message blank.
        /// </summary>
        private void BuildAlertDialogImmobConfirm(string title, string accept, string cancel,string actions)
        {
            string msg = "";
            if (actions.Equals("I"))
            {
                msg = Resources.GetString(Resource.String.are_you_sure) + " " + Resources.GetString(Resource.String.immobilize_vehicle);
            }
            else if (actions.Equals("M"))
            {
                msg = Resources.GetString(Resource.String.are_you_sure) + " " + Resources.GetString(Resource.String.mobilize_vehicle);
            }


            // The lambdas capture actions and builder. The positive button passes actions on to
            // ImmobiliseMobiliseConfirmed, and both buttons dispose the builder. The dialog itself
            // is dismissed by the framework when either button is pressed.
            Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle(title)
                    .SetMessage(msg)
                    .SetPositiveButton(accept, (sender, args) =>
                    {
                        ImmobiliseMobiliseConfirmed(actions);
                        builder.Dispose();
                       })
                    .SetNegativeButton(cancel, (sender, args) =>
                    {
                        builder.Dispose();
                    });

            // Create must follow the builder calls above so the title, message and buttons are
            // applied to the dialog that is shown.
            Android.Support.V7.App.AlertDialog alert = builder.Create();
            alert.Show();
        }

        /// <summary>
        /// Chooses the short notice by SharedUtilityFunctions.lang. "ar", "fr", "es" and "zh" get
        /// their own text, and any other value, including null, falls back to English.
        /// </summary>
        private void DisplayText()
        {

            // All five notices are built on every call with vehName inserted. If the extra was
            // absent, vehName is null and C# concatenation inserts nothing in its place.
            string txtArabic = "<p dir='rtl' lang='ar' style='color:#545454; font-size:16px'>" +
                    "إنك على وشك تقديم طلب لوقف هذه المركبة " + vehName + " عن بعد. عندما" +
                    " تنقر على طلب 'منع حركة' يتم إرسال رسالة نصية/جي بي آر اس إلى بطاقة" +
                    " سيم داخل الجهاز. <br/>" +
                    "يتم اعتبار طلبك لمنع حركة المركبة كإجراء" +
                    " ناجح/غير ناجح على أساس حالة التسليم للرسالة. إذا لم يتم تسليم رسالة" +
                    " نصية/جي بي آر اس في غضون 10 دقائق، يقوم النظام بإلغاء الطلب تلقائيا." +
                    " على كل حال، لا يمكن لنا ضمان تسليم الرسالة خلال 10 دقائق لأنها تعتمد" +
                    " كليا على خدمات بوابة الرسائل." +
                    "</p>" +
                    "<p dir='rtl' lang='ar' style='font-size:16px'><b>الأشياء التي يجب عليك معرفتها:</b></p>";

            // Unlike the Arabic text, which sets dir='rtl' and a colour, the English, French,
            // Spanish and Chinese notices only set a font size.
            string txtEnglish = "<p style = 'font-size:15px'> " +
                     "You are about to raise a request to stop this vehicle " + vehName + " remotely." +
                    "Once you click on 'Immobilize' link, an SMS/GPRS message would be sent to the" +
                    " sim card installed within device." +
                    "<br/>Your request to immobilize the vehicle is considered a success / failure" +
                    " based on the message delivery status. If the SMS / GPRS message is not" +
                    " delivered within 10 minutes, system will automatically cancel the request." +
                    "<br/><br/> However, we cannot guarantee SMS delivery within 10 " +
                    "minutes, as this is totally dependent on SMS gateway services." +
                    "<br/><br/></p></br><b>Things you should know:</b>";


            string txtFrance = "<p style = 'font-size:15px'>" +
                                "Vous êtes sur le point de demander à pouvoir arrêter ce véhicule " + vehName + " à distance." +
                     "Une fois que vous cliquez sur le lien 'Immobiliser ', un message SMS / GPRS sera envoyé à la carte SIM" +
                    " installée dans l'appareil." +
                    "<br/><br/>Votre demande d'immobilisation du véhicule est considérée comme un succès / un échec en" +
                    " fonction de l'état de livraison du message.Si le message SMS / GPRS n’est pas remis " +
                    "dans les 10 minutes, le système annulera automatiquement la demande. <br/><br/>" +
                    "Nous ne pouvons cependant pas garantir la livraison des SMS dans les 10" +
                    " minutes, car cela dépend entièrement des services de passerelle SMS. " +
                    "<br/><br/></p></br><b>Ce qu'il faut savoir:</b>";


            string txtEspanol = "<p style = 'font-size:15px'>" +
                        "Estás a punto de enviar una solicitud para detener este vehículo" + vehName + " de forma remota. Una vez" +
                   " que haga clic en el enlace «Inmovilizar», " +
                   "   se enviará un mensaje SMS/GPRS a la tarjeta" +
                   " SIM instalada en el dispositivo. " +
                   "<br/><br/>Su solicitud para inmovilizar el vehículo" +
                   " se considera un éxito/fallo en función del estado" +
                   " de entrega del mensaje. " +
                   "<br/><br/>Si el mensaje SMS/GPRS no se entrega en 10" +
                   " minutos, " +
                   "   el sistema cancelará automáticamente la solicitud." +
                   " Sin embargo, no podemos garantizar " +
                   "   la entrega de SMS en 10 minutos, ya que esto" +
                   " depende totalmente de los servicios de puerta de " +
                   "enlace SMS." +
                   "<br/><br/></p></br><b> Cosas que debes saber:</b>";


            string txtChinese = "<p style = 'font-size:15px'>" +
                 "您即将提出远程停止此车辆 " + vehName + " 的请求。" +
                "<br/><br/>一旦你点击 “固定” 链接，一个短信/GPRS 消息将被发送到安装在" +
                "设备内的 SIM 卡。 <br/><br/>" +
                " 根据消息传递状态，您的停止运输车辆的请求被视为" +
                "成功/失败。 如果短信/GPRS 消息未在 10 分钟内发送，" +
                "    系统将自动取消请求。 但是，我们无法保证在" +
                " 10 分钟内发送短信，因为这完全依赖于 SMS 网" +
                "关服务。<br/><br/></p></br><b>你应该知道的事情:</b>";


            // The comparison is an exact, case-sensitive match, so a value such as "FR" falls
            // through to English.
            if (SharedUtilityFunctions.lang == "ar")
            {
                // API level 24 introduced the FromHtml overload that takes flags. Older devices
                // use the one-argument form, and ModeLegacy keeps the rendering close to that
                // older behaviour.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtShort.TextFormatted = Html.FromHtml(txtArabic  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtShort.TextFormatted = Html.FromHtml(txtArabic);
                }
            }
            else if(SharedUtilityFunctions.lang =="fr")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtShort.TextFormatted = Html.FromHtml(txtFrance  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtShort.TextFormatted = Html.FromHtml(txtFrance);
                }
            }
            else if (SharedUtilityFunctions.lang == "es")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtShort.TextFormatted = Html.FromHtml(txtEspanol  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtShort.TextFormatted = Html.FromHtml(txtEspanol);
                }
            }
            else if (SharedUtilityFunctions.lang == "zh")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtShort.TextFormatted = Html.FromHtml(txtChinese , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtShort.TextFormatted = Html.FromHtml(txtChinese);
                }
            }
            else
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtShort.TextFormatted = Html.FromHtml(txtEnglish  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtShort.TextFormatted = Html.FromHtml(txtEnglish);
                }
            }
        }
    }

    /// <summary>
    /// Read-only terms screen opened from the confirmation screen. It returns no result, and its
    /// back arrow simply closes it.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ImmobalisationTerms: AppCompatActivity
    {
        /// <summary>
        /// Holds the terms text view. It is assigned inside the toolbar branch of OnCreate.
        /// </summary>
        private TextView txtTerms;
        private string vehName;
        /// <summary>
        /// The text view lookup, the vehName read and DisplayText all sit inside the toolbar check,
        /// so the terms are filled in only when the layout provides a toolbar.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.immobalisation_terms);
                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    toolbar.SetNavigationIcon(Resource.Drawable.backarrow);
                    toolbar.NavigationClick += Toolbar_NavigationClick;
                    
                    txtTerms = FindViewById<TextView>(Resource.Id.textView1);

                    // This extra is set by both tap handlers in ImmobilizeConfirmNew. If it is
                    // missing, vehName is null and the name is omitted from the text.
                    vehName = Intent.GetStringExtra("EXTRA_VEH_NAME");

                    DisplayText();
                    
                }
                
            }
            catch (System.Exception ex)
            {
                // Errors are only logged. The screen remains open, possibly without its text.
                System.Console.WriteLine("Immobilization Confirm Terms::Exception occurred:" + ex);
            }
           
        }
        private void Toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
               this.Finish();
        }

       

        /// <summary>
        /// Uses the same language selection and API-level rendering split as
        /// ImmobilizeConfirmNew.DisplayText, but writes to txtTerms. Each terms text repeats the
        /// short notice and adds a list of things to know.
        /// </summary>
        private void DisplayText()
        {
            string txtArabic = "<p dir='rtl' lang='ar' style='color:#545454; font-size:16px'>" +
                    "إنك على وشك تقديم طلب لوقف هذه المركبة " + vehName + " عن بعد. عندما" +
                    " تنقر على طلب 'منع حركة' يتم إرسال رسالة نصية/جي بي آر اس إلى بطاقة" +
                    " سيم داخل الجهاز. <br/>" +
                    "يتم اعتبار طلبك لمنع حركة المركبة كإجراء" +
                    " ناجح/غير ناجح على أساس حالة التسليم للرسالة. إذا لم يتم تسليم رسالة" +
                    " نصية/جي بي آر اس في غضون 10 دقائق، يقوم النظام بإلغاء الطلب تلقائيا." +
                    " على كل حال، لا يمكن لنا ضمان تسليم الرسالة خلال 10 دقائق لأنها تعتمد" +
                    " كليا على خدمات بوابة الرسائل." +
                    "</p>" +
                    "<p dir='rtl' lang='ar' style='font-size:16px'><b>الأشياء التي يجب عليك معرفتها:</b></p>" +
                    " <p dir='rtl' lang='ar' style = 'color:#545454; font-size:16px'>" +
                    " إنما يمكنك تجميد حركة المركبة التي توقفت لمدة 5 دقائق" +
                    " أو أكثر، لأن تجميد حركة مركبة متحركة تؤدي إلى مخاطر الحوادث." +
                    "<br/><br/> لا يمكن إلغاء طلب/رسالة منع الحركة بعد بداية العملية. التأخر في تسليم الرسالة" +
                    " يجلب مخاطر الحوادث (لأن المركبة قد بدأت حركتها خلال فترة التأخر)." +
                    " <br/> <br/> - قبل رفع طلب لمنع حركة،" +
                    " ، الرجاء التأكد من أن المركبة في مكان مع تغطية شبكة كافية (راجع لوحة" +
                    " المعلومات) مع حركة المرور القليلة" +
                    " (راجع طبقات المرور في خريطة) " +
                    " <br/><br/> يتم تسليم طلب منع الحركة إلى جهاز جي بي أس عن طريق جي بي آر إس" +
                    " أو رسالة قصيرة، استنادا إلى توافق الجهاز." +
                    " <br/><br />" +
                    " - هذه الميزة غير مسموح بها في البلدان المحددة *." +
                    " < br />" +
                    " <br/>" +
                    " * قطر " +
                    "</p>";
            // The English terms join "this vehicle" and vehName with no space between them, so the
            // name is run together with "vehicle" in the rendered text.
            string txtEnglish = "<p  style = 'color:#545454; font-size:15px' > " +
                    "You are about to raise a request to stop" +
                    " this vehicle" + vehName + " remotely." +
                    "Once you click on 'Immobilize' link, an SMS/GPRS message" +
                    " would be sent to the sim card installed within device." +
                    "<br/><br/>Your request to immobilize the vehicle is considered" +
                    " a success / failure based on the message delivery status. If the" +
                    " SMS / GPRS message is not delivered within 10 minutes, system will" +
                    " automatically cancel the request." +
                    "<br/><br/> However, we cannot guarantee SMS " +
                    "delivery within 10 minutes, as this is totally dependent" +
                    " on SMS gateway services." +
                    "</p><br/>" +
                    "<p style='font-size:15px'><b>" +
                    "Things you should know:</b></p><p style='color:#545454; font-size:15px'>" +
                    "- You can only immobilize a vehicle which is stopped for 5" +
                    " minutes or more, as" +
                    " immobilizing a moving vehicle involves high accident risks." +
                    "<br/><br/> - An immobilization request / message once initiated" +
                    " cannot be revoked; delayed SMS delivery involves high accident" +
                    " risks(vehicle may have started to move)." +
                    "<br/><br/>- Before raising an" +
                    " immobilization request, please ensure the vehicle is in a considerably" +
                    " better network coverage area(refer Dashboard) with very less" +
                    " traffic(refer traffic layers in Mapview)." +
                    "<br/><br/>- Immobilization request is delivered to the GPS device" +
                    " over GPRS or SMS(text message), based on device compatibility." +
                    "<br/><br/>This feature is not permissible in select countries *.<br/>" +
                    "* Qatar</p>" +
                    "";

            string txtFrance = "<p  style = 'color:#545454; font-size:15px' >" +
                    "Vous êtes sur le point de demander à" +
                    " pouvoir arrêter ce véhicule " + vehName + " à distance.Une fois que" +
                    " vous cliquez sur le lien 'Immobiliser ', un message SMS / GPRS sera" +
                    " envoyé à la carte SIM installée dans l'appareil." +
                    "<br/><br/>Votre demande d'immobilisation du véhicule est considérée comme" +
                    " un succès / un échec en fonction de l'état de livraison du message.Si" +
                    " le message SMS / GPRS n’est pas remis dans les 10 minutes, le système" +
                    " annulera automatiquement la demande. <br/><br/>Nous ne pouvons cependant" +
                    " pas garantir la livraison des SMS dans les 10 minutes, car cela" +
                    " dépend entièrement des services de passerelle SMS. <br/><br/>" +
                    "</p></br><b>Ce qu'il faut savoir:</b>" +
                    "<p  style = 'color:#545454; font-size:15px' > " +
                    "- Vous ne pouvez immobiliser un véhicule que" +
                    " pendant 5 minutes ou plus, car immobiliser un véhicule en mouvement" +
                    " implique des risques d'accident élevés." +
                    "<br/><br/> -Une demande / message d'immobilisation une fois lancé ne" +
                    " peut être révoqué; En cas de retard dans l'envoi du SMS," +
                    " le risque d'accident est élevé (le véhicule peut avoir commencé à bouger)" +
                    "<br/><br/>- Avant de formuler une demande d'immobilisation, veuillez vous" +
                    " assurer que le véhicule se trouve dans une zone de couverture réseau" +
                    " considérablement meilleure (voir Tableau de bord) avec un trafic" +
                    " très réduit (voir les couches de trafic dans Mapview)." +
                    "<br/><br/> - La demande d '" +
                    "immobilisation est transmise au périphérique GPS via GPRS ou SMS (message texte)" +
                    ", en fonction de la compatibilité du périphérique." +
                    "<br/><br/>Cette fonctionnalité n'est pas autorisée dans certains pays *.<br/>" +
                    " * Qatar</p>" +
                    "";
            string txtEspanol = "<p style = 'font-size:15px'>" +
                    "Estás a punto de enviar una solicitud para detener este vehículo" + vehName +" de forma remota. Una vez" +
                    " que haga clic en el enlace «Inmovilizar», " +
                    "   se enviará un mensaje SMS/GPRS a la tarjeta" +
                    " SIM instalada en el dispositivo. " +
                    "<br/><br/>Su solicitud para inmovilizar el vehículo" +
                    " se considera un éxito/fallo en función del estado" +
                    " de entrega del mensaje. " +
                    "<br/><br/>Si el mensaje SMS/GPRS no se entrega en 10" +
                    " minutos, " +
                    "   el sistema cancelará automáticamente la solicitud." +
                    " Sin embargo, no podemos garantizar " +
                    "   la entrega de SMS en 10 minutos, ya que esto" +
                    " depende totalmente de los servicios de puerta de " +
                    "enlace SMS." +
                    "<br/><br/></p></br><b> Cosas que debes saber:</b>" +
                    "<p  style = 'color:#545454; font-size:15px' >" +
                    "Sólo se puede inmovilizar un vehículo que se" +
                    " detiene durante 5 minutos o más,ya que inmovilizar un vehículo en" +
                    " movimiento implica un alto riesgo de accidente." +
                    "<br/><br/>- Una solicitud/mensaje de inmovilización una vez iniciado" +
                    " no se puede revocar la entrega tardía de SMS implica" +
                    " altos riesgos de accidente (el vehículo puede haber " +
                    "   comenzado a moverse)." +
                    "<br/><br/>- Antes de enviar una solicitud de inmovilización," +
                    " asegúrese de que el " +
                    "   vehículo se encuentra en un área de cobertura de red" +
                    " considerablemente mejor(consulte Panel de control) con muy" +
                    " menos tráfico (consulte capas de tráfico en Mapview)." +
                    "<br/><br/>- La solicitud de inmovilización se entrega al dispositivo" +
                    " GPS a través de GPRS o SMS " +
                    "  (mensaje de texto), en función de la compatibilidad del dispositivo." +
                    "Esta función no " +
                    " está permitida en determinados países*." +
                    "<br/>" +
                    "* Qatar</p>";
            string txtChinese = "<p style = 'font-size:15px'>" +
                    "您即将提出远程停止此车辆 "+ vehName +" 的请求。" +
                    "<br/><br/>一旦你点击 “固定” 链接，一个短信/GPRS 消息将被发送到安装在" +
                    "设备内的 SIM 卡。 <br/><br/>" +
                    " 根据消息传递状态，您的停止运输车辆的请求被视为" +
                    "成功/失败。 如果短信/GPRS 消息未在 10 分钟内发送，" +
                    "    系统将自动取消请求。 但是，我们无法保证在" +
                    " 10 分钟内发送短信，因为这完全依赖于 SMS 网" +
                    "关服务。<br/><br/></p></br><b>你应该知道的事情:</b><p" +
                    "  style = 'color:#545454; font-size:15px' >" +
                    " -您只能将停止 5 分钟或更长时间的车辆固定起来，因为停止运动的车辆涉及很高的事故风险。" +
                    "<br/><br/>-一旦启动的固定请求/消息不能撤销延迟短信传递涉及高事故风险（车辆可能已经开始移动）。" +
                    "<br/><br/>-在提出固定请求之前，请确保车辆位于更好的网络覆盖区域（请参阅仪表板），流量非常少（参考 Mapview 中的流量图层）。" +
                    "<br/><br/> -根据设备兼容性，通过 GPRS 或短信（短信）将固定化请求发送到 GPS 设备。 " +
                    "N 在特定国家/地区不允许使用此功能 *。" +
                    "<br/>* 卡塔尔" +
                    "</p>";

            // The language codes are checked in the order ar, fr, es, zh; any other value,
            // including null, shows the English terms.
            if (SharedUtilityFunctions.lang == "ar")
            {
                // The branch is on API level 24, where the flag-taking FromHtml overload first
                // exists; the one-argument call is used below that level.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtArabic  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtArabic);
                }
            }
            else if (SharedUtilityFunctions.lang == "fr")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtFrance  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtFrance);
                }
            }
            else if (SharedUtilityFunctions.lang == "es")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtEspanol , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtEspanol);
                }
            }
            else if (SharedUtilityFunctions.lang == "zh")
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtChinese  , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtChinese);
                }
            }
            else
            {
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtEnglish , FromHtmlOptions.ModeLegacy);
                }
                else
                {
                    txtTerms.TextFormatted = Html.FromHtml(txtEnglish);
                }
            }
        }
    }



    /// <summary>
    /// Shown when there are no vehicles to display. Its only exit is its OK button, which ends the
    /// session and returns to login.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class NoVehiclePage : AppCompatActivity
    {
        /// <summary>
        /// Wired in InitControls. If the lookup or wiring fails, the exception is swallowed and the
        /// button does nothing.
        /// </summary>
        private Button btnOK;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Any failure while loading the layout or wiring the button is swallowed, leaving
                // a blank or inert screen.
                SetContentView(Resource.Layout.novehicles);
                InitControls();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Would log out and return to login in the same way as the OK button.
        /// </summary>
        private void toolbar_NavigationClick(object sender, Android.Support.V7.Widget.Toolbar.NavigationClickEventArgs e)
        {
            ClearAndShowLogin();
        }

		/// <summary>
		/// Logout sequence: clear the in-memory shared state, blank the stored session keys, drop
		/// the organization details, then replace this screen with LoginUserName. The whole
		/// sequence sits in one try block, so a failure part-way skips the later steps without any
		/// message.
		/// </summary>
		private void ClearAndShowLogin()
		{
			try{
            		// Resets the in-memory state in SharedUtilityFunctions first, so nothing
            		// cached survives while the stored preferences are being blanked.
            		SharedUtilityFunctions.Clear();

				var prefs = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
				var editors = prefs.Edit();

				// The keys are overwritten with empty strings rather than removed.
				// ImmobilizeConfirmNew treats an empty "userinfo" the same as a missing one.
				editors.PutString("userinfo", "");

				editors.PutString("dbUrl", "");
				editors.PutString("fname", "");
				editors.PutString("pvtToken", "");
				editors.PutString("sub_check_success", "");
				// Apply writes the changes asynchronously. The in-memory preference values change
				// at once, so the login screen started below already sees the cleared keys.
				editors.Apply();

				// The organization details live in a separate "USER_ORG_PREFS" file, so they need
				// their own editor and Apply. Mode 0 is the private mode.
				var prefEditor = Android.App.Application.Context.GetSharedPreferences("USER_ORG_PREFS", 0).Edit();
				prefEditor.Remove("orgDetails");
				prefEditor.Apply();
            
                Intent loginIntent = new Intent(this, typeof(LoginUserName));
                 // Finish only marks this activity to close, so StartActivity on the next line
                 // still runs. Because this page is finished, it is not left on the back stack
                 // behind the login screen.
                 this.Finish();
                StartActivity(loginIntent);
				}
                catch(System.Exception)
                {

                }
		}

        /// <summary>
        /// Looks up and wires the single OK button. Failures are swallowed so that OnCreate can
        /// continue.
        /// </summary>
        private void InitControls()
        {
            try{
            btnOK=FindViewById<Android.Widget.Button>(Resource.Id.btnOK);
            btnOK.Click+=btnOK_Click;
            }
            catch(System.Exception)
            {

            }
        }

        /// <summary>
        /// Runs the same logout sequence as ClearAndShowLogin. The extra try block is redundant,
        /// because that method already catches its own exceptions.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try{
            	ClearAndShowLogin();
            }
            catch(System.Exception)
            {

            }
        }
    }
}
