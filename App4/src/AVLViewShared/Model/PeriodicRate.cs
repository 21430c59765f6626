/*
 * Pairs a rate with an int conversion factor, a period label and a long id.
 */
namespace App4.AVLViewShared.Model
{
    public class PeriodicRate
    {
        public double rate { get; set; }
        public int conversionfactor { get; set; }
        public string period { get; set; }
        public long id { get; set; }
    }
}
