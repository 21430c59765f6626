/*
 * Holds one comment on a task: the commenter's id and name, plus date, text and the isMe flag, all
 * as plain strings. taskId is a string here, unlike the long taskId of PTask.
 */
namespace TrackViewShared.Model
{
    public class Comment
    {
        public long commentId { get; set; }
        public long commenterId { get; set; }
        public string commenterName { get; set; }
        public string dateTime { get; set; }
        public string comment { get; set; }
        public string isMe { get; set; }
        public string taskId { get; set; }
        public string commentedBy { get; set; }
       
        public Comment()
        {
        }
    }
}
