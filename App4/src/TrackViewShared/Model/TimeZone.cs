/*
 * Holds a time zone's name; the service qualifies this type fully because System.TimeZone shares
 * the name.
 */
namespace App4.TrackViewShared.Model
{
    public class TimeZone
    {
        public string name { get; set; }
    }
}
