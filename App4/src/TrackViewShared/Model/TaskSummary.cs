/*
 * Holds one task list's description, its task count and its colour code.
 */
namespace App4.TrackViewShared.Model
{
    public class TaskSummary
    {
        public string taskListDesc { get; set; }
        public int taskCount { get; set; }
        public string colorCode { get; set; }
    }
}
