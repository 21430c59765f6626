/*
 * Carries one task's identity, scope, list, waypoint, coordinates, status and display fields.
 * Dates, times and yes/no flags such as hasImage and hasFormAttached are stored as strings, so the
 * code that reads them must parse or compare them.
 */
using System;

namespace TrackViewShared.Model
{
    public class PTask 
    {
        public long taskId { get; set; }
        public string taskName { get; set; }
        public string priority { get; set; }
        public string hasImage { get; set; }
        public string locName { get; set; }
        public string taskdate { get; set; }
        public string dateformat { get; set; }
        public string updatedTime { get; set; }
        /// <summary>
        /// lat and lon default to 0, so a location that was never set has the same value as the
        /// point 0,0.
        /// </summary>
        public double lat { get; set; }
        public double lon { get; set; }
        public string taskStatus { get; set; }
        public string elapsedTime { get; set; }
        public int comments { get; set; }
        public long taskScopeId { get; set; }
        public string taskScopeDesc { get; set; }
        public string taskListDesc { get; set; }
        public string colorCode { get; set; }
        public long taskListId { get; set; }
        public long waypointId { get; set; }
        public string taskImage { get; set; }
        public string dueStatus { get; set; }
        public string statusDesc { get; set; }
        public string waypointName { get; set; }
        public String taskFullDesc { get; set; }
        public string commentStatus { get; set; }
        /// <summary>
        /// Both personids and personnames are single strings, not lists.
        /// </summary>
        public string personids { get; set;  }
        public string personnames { get; set;  }
        public string hasFormAttached { get; set; }

    }
}
