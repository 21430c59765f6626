/*
 * Groups PersonnelTsk lists into a fixed-length array.
 */
using System.Collections.Generic;

namespace TrackViewShared.Model
{
    public class WeeklyPersonalTask
    {
        public List<PersonnelTsk> [] WeeklyPersonnelTasks;

        public WeeklyPersonalTask()
        {
            // Makes seven slots, indexes 0 to 6, each null until a list is stored there.
            WeeklyPersonnelTasks = new List<PersonnelTsk>[7];
        }
    }
}
