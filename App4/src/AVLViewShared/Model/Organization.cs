/*
 * Describes one organization unit open to an account user, with a login date for display and a
 * selection flag that starts at false.
 */
namespace App4.AVLViewShared.Model
{
    public class Organization
    {
        #region Properties

        public string account_user { get; set; }

        public string account_org_code { get; set; }

        public string org_unit_code { get; set; }

        public string org_unit_name { get; set; }

        public string loginDateDisplay { get; set; }

        public bool selected { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Sets selected to false, which is already the default for a bool.
        /// </summary>
        public Organization()
        {
            selected = false;
        }

        #endregion Constructor
    }
}
