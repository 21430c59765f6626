/*
 * Holds one chat message for the service's message queries; every field, including isMe, is a
 * string.
 */
namespace App4.TrackViewShared.Model
{
    public class Chat
    {
        public string message { get; set; }
        public string date_time { get; set; }
        public string isMe { get; set; }
        public string sender_name { get; set; }
        public string SectionHeader1 { get; set; }
        public string SectionHeader2 { get; set; }
    }
}
