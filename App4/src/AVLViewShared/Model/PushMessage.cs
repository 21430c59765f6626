/*
 * Pairs a vehicle id string with a message text.
 */
namespace App4.AVLViewShared.Model
{
    public class PushMessage
    {
        public string vid { get; set; }
        public string message { get; set; }

    }
}
