/*
 * Holds one country's numeric id, its two- and three-letter codes, its display name and its
 * dialing code.
 */
namespace TrackViewShared.Model
{
    public class Country
    {
        public int countryId { get; set; }  
        public string countryCodeAlpha2 { get; set; }
        public string countryCodeAlpha3 { get; set; }
        public string countryName { get; set; }
        public string isdCode { get; set; }

        public Country()
        {
        }
    }
}
