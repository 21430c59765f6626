/*
 * Holds one user's identity, contact, address, plan, subscription and organization fields as plain
 * properties with no logic.
 */
namespace App4.AVLViewShared.Model
{
    public class User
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
        /// An int that sits alongside the string hasvalidSubscription; the two are independent
        /// properties and nothing here keeps them consistent.
        /// </summary>
        public int validSubscription { get; set; }
        public string pOverDue { get; set; }
        public string pName { get; set; }
        public string pMobNo { get; set; }
        public string countryCode { get; set; }
        /// <summary>
        /// A string, unlike the int validSubscription, so callers compare it as text.
        /// </summary>
        public string hasvalidSubscription { get; set; }
        public string role { get; set; }
    }
}
