/*
 * Carries one vehicle's summary for list and detail screens. It includes identity and specs,
 * current status, speed and location, driver, tracking device and immobilizer settings, and dash
 * camera settings. It also has trip and ignition durations, distance, fuel and engine figures, and
 * alert and zone counts. Most yes/no states are strings, not bools. Three lists of KeyValuePair
 * entries hold per-vehicle series for usage, distance and fuel.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    public class VehicleLite
    {
        public List<KeyValuePair> objusage { get; set; }

        public List<KeyValuePair> objdst { get; set; }

        public List<KeyValuePair> objfuel { get; set; }

        public long vehicle_id { get; set; }

        public string vehicleName { get; set; }

        public long yearOfManufacture { get; set; }

        public string make { get; set; }

        public string model { get; set; }

        public string vType { get; set; }

        public string plateNumber { get; set; }

        public string vinNum { get; set; }

        public string color { get; set; }

        public double odometer_reading { get; set; }

        public double fuel_reading { get; set; }

        public string vActive { get; set; }

        public string vLocation { get; set; }

        public string driver { get; set; }

        public string group { get; set; }

        public string seat { get; set; }

        public string cam { get; set; }

        public string ac { get; set; }

        public string temp { get; set; }

        public string door { get; set; }

        public string ig { get; set; }

        /// <summary>
        /// Whole-number speed; speed_d holds a double version, so the two can differ by the
        /// fraction cut off here.
        /// </summary>
        public int speed { get; set; }

        public string status { get; set; }

        public string lastUpdate { get; set; }

        public long cnt { get; set; }

        public string fuelConfig { get; set; }

        public string imei { get; set; }

        public string igDur { get; set; }

        public string movDur { get; set; }

        /// <summary>
        /// This flag and the four fields after it hold the immobilizer state, whether the vehicle
        /// supports it, and the web service and path used for it, all as text.
        /// </summary>
        public string immobilized { get; set; }

        public string immobilizable { get; set; }

        public string immobWS { get; set; }

        public string immobWSPath { get; set; }

        public string immobalizationStatus { get; set; }

        public string deviceId { get; set; }

        public string deviceModelCode { get; set; }

        public string mobile { get; set; }

        public string parkalert { get; set; }

        /// <summary>
        /// A long, so engine hours hold only whole hours, for example 12.7 cannot be stored.
        /// </summary>
        public long engineHr { get; set; }

        public double distance_covered { get; set; }

        /// <summary>
        /// Declared as a double although trips are counted, so values from data may carry
        /// fractions.
        /// </summary>
        public double trips { get; set; }

        public double fuel_consumed { get; set; }

        public string device_immobilise_supported { get; set; }

        public string dash_cam_enabled { get; set; }

        public string dash_cam_url { get; set; }

        public double speed_d { get; set; }

        public string driverHrCode { get; set; }

        public string driverIdent { get; set; }

        public string driverIdType { get; set; }

        public string tripStartLoc { get; set; }

        public string tripDur { get; set; }

        public string tripStartTime { get; set; }

        public string ignStartLoc { get; set; }

        public string odoUpdated { get; set; }

        public double avgSpeed { get; set; }

        public int violation { get; set; }

        public double tankCap { get; set; }

        public string lastRemoteImmobilizeTimeDisplay { get; set; }

        public long yesterDayAlertCount { get; set; }

        public long poiZoneCount { get; set; }

        public long fencedPoiZoneCount { get; set; }

        public string fuelSensorEnabled { get; set; }

        /// <summary>
        /// Kept alongside plateNumber and plateCode-style fields elsewhere; nothing here keeps them
        /// in step.
        /// </summary>
        public string plate { get; set; }

        /// <summary>
        /// A second string next to lastUpdate, with no conversion between them in this class.
        /// </summary>
        public string lastUpdateStr { get; set; }

        public string statusValue { get; set; }
    }
}
