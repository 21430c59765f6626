/*
 * Has no members; it only names the element type GetRegistrationIds returns.
 */
namespace App4.TrackViewShared.Model
{
    public class PersonGCM
    {
    }
}
