/*
 * Carries dashboard figures: seven counts as longs, six lists of KeyValuePair entries and one list
 * of VehicleListView rows. The seven lists are public fields rather than properties and stay null
 * unless assigned.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    public class DashBoardView
    {
        public long o_no_of_vehicles { get; set; }
        public long o_moving_vehicles { get; set; }
        public long o_stopped_vehicles { get; set; }
        public long o_disconnected_devices { get; set; }
        public long o_alerts { get; set; }
        public long o_loss { get; set; }
        public long o_idling { get; set; }
        public List<KeyValuePair> o_no_of_veh_cur;
        public List<KeyValuePair> o_moving_veh_cur;
        public List<KeyValuePair> o_stopped_veh_cur;
        public List<KeyValuePair> o_idling_veh_cur;
        public List<KeyValuePair> o_disconnected_dev_cur;
        public List<KeyValuePair> o_alerts_cur;
        public List<VehicleListView> o_report;
    }
}
