/*
 * Plain data holder: an integer Id, an integer Valid value and a last-checked date string.
 */
using Mono.Data.Sqlite;
using TrackViewShared.Model;
using Android.Widget;

namespace App4.Dao
{
    public class ValidateMobile
    {
        public int Id { get; set; }
        public int Valid { get; set; }
        public string LastCheckedDate { get; set; }
    }
}
