/*
 * Holds a named numeric entry with a second value, an id and two string tags, and turns the first
 * tag into show or hide button text.
 */
namespace App4.AVLViewShared.Model
{

    public class KeyValuePair
    {
        public string keyName { get; set; }
        public double keyValue { get; set; }
        public double keyValue2 { get; set; }
        public long keyId { get; set; }
        public string keyTag1 { get; set; }
        public string keyTag2 { get; set; }
        /// <summary>
        /// Sets id, name and value; keyValue2 is set to 0 and both tags stay null.
        /// </summary>
        public KeyValuePair(long keyid, string keyname, double keyvalue)
        {
            this.keyId = keyid;
            this.keyName = keyname;
            this.keyValue = keyvalue;
            this.keyValue2 = 0;
        }

        public string fenceButtonText
        {
            get
            {
                // keyTag1 must be non-null before this getter runs, because Equals is called on it
                // directly; only the exact string "Y" selects the Hide resource.
                if (this.keyTag1.Equals("Y"))
                {
                    return Android.App.Application.Context.GetString(Resource.String.Hide);
                }
                else
                {
                    return Android.App.Application.Context.GetString(Resource.String.Show);
                }
            }
        }
    }
}
