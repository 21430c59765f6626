/*
 * Sorts PersonnelTsk rows into today, yesterday and tomorrow lists, each null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace TrackViewShared.Model
{
    public class RecentPersonnelTask
    {
        public List<PersonnelTsk> today { get; set; }
        public List<PersonnelTsk> yesterday { get; set; }
        public List<PersonnelTsk> tomorrow { get; set; }

        public RecentPersonnelTask() { }
    }
}
