/*
 * Describes a periodic service whose frequencies are held as text and whose time, distance and
 * engine-hour intervals are held as numbers.
 */
namespace App4.AVLViewShared.Model
{
    public class PeriodicService
    {
        public string periodicServiceId { get; set; }
        public string periodicServiceDesc { get; set; }
        public string time_based_frequency { get; set; }
        public string mileage_based_frequency { get; set; }
        /// <summary>
        /// Distinct from time_based_frequency; setting one leaves the other unchanged.
        /// </summary>
        public string timeBasedFrequency { get; set; }
        public string mileageBasedFrequency { get; set; }
        public string serviceDescription { get; set; }
        public long timeInterval { get; set; }
        public string timeUnit { get; set; }
        public long distanceInterval { get; set; }
        public int noofEntries { get; set; }
        public int noofReminders { get; set; }
        /// <summary>
        /// A public field, not a property, so it defaults to false.
        /// </summary>
        public System.Boolean IsChecked;
        public string engineHr_based_frequency { get; set; }
        public long engineHrInterval { get; set; }
    }
}
