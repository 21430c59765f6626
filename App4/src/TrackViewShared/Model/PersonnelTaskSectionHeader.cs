/*
 * A TaskItem row that holds two header texts. IsSection returns true here and false in
 * PersonnelTsk.
 */
using System;

namespace TrackViewShared.Model
{
    public class PersonnelTaskSectionHeader : TaskItem
    {
        public string SectionHeader1 { get; set; }
        public string SectionHeader2 { get; set; }
        public Boolean IsSection() { return true; }
    }
}
