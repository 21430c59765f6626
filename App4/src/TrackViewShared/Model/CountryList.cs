/*
 * Pairs an integer Status with a list of Country records. The list stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace TrackViewShared.Model
{
    public class CountryList
    {
        public Int32 Status { get; set; }
        public List<Country> CntryList { get; set; }

        public CountryList()
        {
        }
    }
}
