/*
 * Lifecycle states of the ambulance, with None as the default zero value.
 */
namespace App4.Core
{
    public enum AmbulanceState
    {
        None,
        Arriving,
        Idling,
        Tapped,
        Departing
    }
}
