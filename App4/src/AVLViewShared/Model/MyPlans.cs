/*
 * Describes a plan offered for a country and service, with a selected flag that the constructor
 * sets to false.
 */
namespace App4.AVLViewShared.Model
{
    public class MyPlans
    {
        public string plan { get; set; }
        public int servicePlanId { get; set; }
        public int countryId { get; set; }
        public int serviceId { get; set; }
        public string country { get; set; }
        public string countryCode { get; set; }
        public bool selected { get; set; }

        public MyPlans()
        {
            this.selected = false;
        }
    }
}
