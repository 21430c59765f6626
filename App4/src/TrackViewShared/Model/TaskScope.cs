/*
 * A task scope with an id and a description. IsChecked is a plain field that starts false.
 */
using System;

namespace TrackViewShared.Model
{
    public class TaskScope
    {
        public long taskScopeId { get; set; }
        public string taskScopeDesc { get; set; }
        public Boolean IsChecked;

        public TaskScope()
        {
        }
    }
}
