/*
 * Holds the path of one form image as a single string.
 */
namespace App4.TrackViewShared.Model
{
    public class FormImages
    {
        public string imagepath { get; set; }
    }
}
