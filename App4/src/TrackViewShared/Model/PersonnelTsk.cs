/*
 * A task row of the TaskItem kind, held in the weekly, monthly and recent groupings. IsSection
 * returns false, which separates it from PersonnelTaskSectionHeader.
 */
using System;

namespace TrackViewShared.Model
{
    public class PersonnelTsk : TaskItem
    {
        public long taskId { get; set; }
        public string taskName { get; set; }
        public string priority { get; set; }
        public string hasImage { get; set; }
        public string locName { get; set; }
        public string taskdate { get; set; }
        public string dateformat { get; set; }
        public string updatedTime { get; set; }
        public double lat { get; set; }
        public double lon { get; set; }
        public string taskStatus { get; set; }
        public string taskStatusDesc { get; set; }
        public string elapsedTime { get; set; }
        public int comments { get; set; }
        public long taskScopeId { get; set; }
        public string taskScopeDesc { get; set; }
        public string taskListDesc { get; set; }
        public string colorCode { get; set; }
        public long taskListId { get; set; }
        public long waypointId { get; set; }
        /// <summary>
        /// The due status, status description and comment status are named taskDueStatus,
        /// taskStatusDesc and comment_status here, but dueStatus, statusDesc and commentStatus in
        /// PTask. Copying between the two types must pair these fields by hand.
        /// </summary>
        public string taskDueStatus { get; set; }
        public string  taskImage { get; set; }
        public string taskFullDesc { get; set; }
        public string comment_status { get; set; }
        public Boolean IsSection() { return false; }

    }
}
