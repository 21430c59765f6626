/*
 * Holds one vehicle's row in a live list: identity, driver and group, status flags as strings,
 * speed, satellite, GSM and engine readings, position, distance and durations. subText is the only
 * derived member. It joins the plate number and vehicle type for a secondary line.
 */
using Android.App;

namespace App4.AVLViewShared.Model
{
    public class VehicleListView
    {
        public long vehicleID { get; set; }
        public string vehicleName { get; set; }
        public string vehicleDisplayName { get; set; }
        public string plateNumber { get; set; }
        public string driverName { get; set; }
        public string vehicleType { get; set; }
        public string vehicleType_en { get; set; }
        public string groupName { get; set; }
        public string make { get; set; }
        public string model { get; set; }
        public string lastUpdate { get; set; }
        public string code { get; set; }
        /// <summary>
        /// seatBelt, acOn, doorOpen, ignitionOn, cameraOn and disconnected are strings, so callers
        /// have to compare them as text, not as booleans.
        /// </summary>
        public string seatBelt { get; set; }
        public string acOn { get; set; }
        public string doorOpen { get; set; }
        public string ignitionOn { get; set; }
        public string cameraOn { get; set; }
        public string disconnected { get; set; }
        public long speed { get; set; }
        public long satellites { get; set; }
        public double odometer_reading { get; set; }
        public long engineHr { get; set; }
        public long gsm { get; set; }
        public string imeiNumber { get; set; }
        public long scount { get; set; }
        public double distance_covered { get; set; }
        public string igDur { get; set; }
        public string movDur { get; set; }
        public string stopDur { get; set; }
        public double longitude { get; set; }
        public double latitude { get; set; }
        public string hoursPlied { get; set; }
        public double angle { get; set; }
        public string parkfence { get; set; }
        public string subText
        {
            get
            {
                // Uses vehicleType, not vehicleType_en. Plate "ABC1" and type "Truck" give "ABC1 |
                // Truck"; null parts become empty, leaving " | ".
                return this.plateNumber + " | " + this.vehicleType;
            }
        }
    }
}
