/*
 * Holds a user's profile together with the settings used to send a one-time password.
 * UserModelInfo stores contact details, verification and alert flags as strings, plus a database
 * URL, token and type. OTPSendDetails pairs the generated code with the sender ids, the server
 * connection values and the SMS gateway URL.
 */
namespace App4.AVLViewShared.Model
{
    public class UserModelInfo
    {
        public string user_id { get; set; }

        public string first_name { get; set; }

        public string email { get; set; }

        public string mobile { get; set; }

        public string isd_code_mobile { get; set; }

        /// <summary>
        /// Yes/no states are kept as strings, so callers compare against text values rather than
        /// bools.
        /// </summary>
        public string mobile_verified { get; set; }

        public string mobile_alert_enabled { get; set; }

        public string email_verified { get; set; }

        public string email_alert_enabled { get; set; }

        public string dbUrl { get; set; }

        public string pvtToken { get; set; }

        public string type { get; set; }
    }

    /// <summary>
    /// Because otp is a long, leading zeros are lost, so a code such as 012345 reads back as 12345
    /// unless it is padded when formatted.
    /// </summary>
    public class OTPSendDetails
    {
        //OTP
        public long otp { get; set; }

        //EMAIL
        public string email_sender_id { get; set; }

        //SMS
        public string sms_gate_way_url { get; set; }

        public string ServerHostName { get; set; }

        /// <summary>
        /// The port is text and must be parsed to a number before it is used for a connection.
        /// </summary>
        public string ServerPort { get; set; }

        public string ServerUserName { get; set; }

        public string ServerPassword { get; set; }

        public string SecurityProtocol { get; set; }

        public string email_signature { get; set; }

        public string sms_sender { get; set; }

        public string smtp_server_from_email_id { get; set; }
    }
}
