/*
 * Holds one leave request: its date range and reason as strings, and its status as both a
 * description and an id.
 */
namespace App4.TrackViewShared.Model
{
    public class LeaveList
    {
        public string from_date { get; set; }
        public string to_date { get; set; }
        public string leave_status_desc { get; set; }
        public string reason { get; set; }
        /// <summary>
        /// "1" to "4".
        /// </summary>
        public string leave_status_id { get; set; }
    }
}
