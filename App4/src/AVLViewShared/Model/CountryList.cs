/*
 * Wraps a list of Country records in one public field, which is null until assigned.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    public class CountryList
    {
        public List<Country> countrylist;
    }
}
