/*
 * Holds a user's profile, contact, plan and subscription fields. Most of them match User's, but
 * emailId and username appear here instead of User's payment, countryCode and role fields.
 */
namespace App4.AVLViewShared.Model
{
    public class StripeUser
    {
		public string userId { get; set; }
        public string uname { get; set; }
        public string pwd { get; set; }
        public string email { get; set; }
        public string emailv { get; set; }
        public string mob { get; set; }
        public string mobv { get; set; }
        public string addr { get; set; }
        public string city { get; set; }
        public string zip { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string cntryid { get; set; }
        public string photo { get; set; }
        public string uStatus { get; set; }
        public int vtplanCd { get; set; }
        public int vtcntryCd { get; set; }
        public int vtCount { get; set; }
        public string utype { get; set; }
        public string dburl { get; set; }
        public string orgName { get; set; }
        /// <summary>
        /// An int, as in User, where a separate string hasvalidSubscription also exists.
        /// </summary>
        public int validSubscription { get; set; }
        public string emailId { get; set; }
        /// <summary>
        /// Separate from uname; nothing here copies one into the other.
        /// </summary>
        public string username { get; set; }
    }
}
