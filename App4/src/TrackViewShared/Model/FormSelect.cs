/*
 * Pairs an option's string value with whether it is checked.
 */
namespace App4.TrackViewShared.Model
{
    public class FormSelect
    {
        public string Value { get; set; }
        public bool IsChecked { get; set; }
    }
}
