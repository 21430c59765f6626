/*
 * Holds a subscription's service plan name, the element of GetPersonnelSubscrition's result.
 */
namespace App4.TrackViewShared.Model
{
    public class PersonSubscription
    {
        public string servicePlanName { get; set; }
    }
}
