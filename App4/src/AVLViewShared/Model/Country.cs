/*
 * Describes one country by numeric id, two- and three-letter codes, name and dialing code held as
 * a string.
 */
namespace App4.AVLViewShared.Model
{
    public class Country
    {
        public int countryId { get; set; }
        public string countryCodeAlpha2 { get; set; }
        public string countryCodeAlpha3 { get; set; }
        public string countryName { get; set; }
        public string isdCode { get; set; }
    }
}
