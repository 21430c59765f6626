/*
 * Groups PersonnelTsk lists into a fixed-length array.
 */
using System.Collections.Generic;

namespace TrackViewShared.Model
{
    public class MonthlyPersonalTask
    {
        public List<PersonnelTsk>[] monthlyPersonnelTasks;

        public MonthlyPersonalTask()
        {
            // Makes 30 slots, indexes 0 to 29, each null until a list is stored there.
            monthlyPersonnelTasks = new List<PersonnelTsk>[30];
        }
    }
}
