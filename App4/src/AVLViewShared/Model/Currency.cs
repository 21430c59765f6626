/*
 * Holds a currency's code, name and symbol as plain strings.
 */
namespace App4.AVLViewShared.Model
{
    public class Currency
    {
        public string currencyCode { get; set; }
        public string currencyName { get; set; }
        public string currencySymbol { get; set; }
    }
}
