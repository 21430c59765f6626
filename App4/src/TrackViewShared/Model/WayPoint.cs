/*
 * Gives public access to a waypoint's id and name. Its coordinates and category are private
 * properties.
 */
namespace TrackViewShared.Model
{
    public class WayPoint
    {
        public long wayPointId { get; set; }
        public string  wayPointName{ get; set; }
        private double lat { get; set; }
        private double lon { get; set; }
        private string category { get; set; }      

        public WayPoint()
        {
        }
    }
}
