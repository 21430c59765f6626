/*
 * A task stage with an id, a description and a color code. IsChecked is a field that starts false.
 */
using System;

namespace TrackViewShared.Model
{
    public class TaskStage
    {
        public long taskStageId { get; set; }
        public string taskStageDesc { get; set; }
        public string colorCode { get; set; }
        public Boolean IsChecked;

        public TaskStage()
        {
        }
    }
}
