/*
 * Holds one designation name, the element type of GetDesignationList's result.
 */
namespace App4.TrackViewShared.Model
{
    public class Designation
    {
        public string designation_name { get; set; }
    }
}
