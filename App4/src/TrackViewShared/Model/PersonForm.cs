/*
 * Describes one form attached to a task, with its detail rows and one string of image ids.
 */
using System.Collections.Generic;


namespace TrackViewShared.Model
{
    public class PersonForm
    {
        public long formId { get; set; }
        public string formName { get; set; }
        public string taskAttached { get; set; }
        public long taskAttachedId { get; set; }
        /// <summary>
        /// FormDetails comes from the App4.TrackViewShared.Model namespace, not from this one.
        /// </summary>
        public List<App4.TrackViewShared.Model.FormDetails> formDetail { get; set; }
        public string image_ids { get; set; }
        public string attachedBy { get; set; }
        
    }
}
