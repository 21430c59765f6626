/*
 * Describes one tracked person as GetPersonnel and GetPersonnelByPersonId deserialize it: identity
 * and phone, last report time, battery, satellite count, location mode, signal source, connection
 * flag and position. Android.Graphics is imported only for the image property's Bitmap type.
 */
using Android.Graphics;

namespace App4.TrackViewShared.Model
{
    public class PersonnelList
    {
        public long personId { get; set; }
        public string firstName { get; set; }
        public string mobile { get; set; }
        public string dateTimeDisplay { get; set; }
        public int batteryLevel { get; set; }
        public int noOfSatellite { get; set; }
        /// <summary>
        /// "0" to "3".
        /// </summary>
        public string locationMode { get; set; }
        public string signalSource { get; set; }
        /// <summary>
        /// "Y" or "N".
        /// </summary>
        public string disconnected { get; set; }
        public Bitmap image { get; set; }
        public bool IsChecked { get; set; }
        public double lat { get; set; }
        public double lon { get; set; }
    }
}
