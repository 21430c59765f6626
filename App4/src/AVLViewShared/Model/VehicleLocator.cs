/*
 * Records one position sample for a vehicle: coordinates, heading angle, speed, odometer, raw and
 * display time strings, and place name. It also has driver, ignition and movement durations, and
 * state flags as text. Engine hours are a whole number and fuel is in litres and as a level. An
 * index orders the sample within a list.
 */
namespace App4.AVLViewShared.Model
{
    public class VehicleLocator
    {
        public long vehicleId { get; set; }

        public double speed { get; set; }

        public double angle { get; set; }

        public string datetime { get; set; }

        public double longitude { get; set; }

        public double latitude { get; set; }

        public string locationname { get; set; }

        public double odometervalue { get; set; }

        public string driver { get; set; }

        public string datetimedisp { get; set; }

        public string disConnected { get; set; }

        public string igDur { get; set; }

        public string movDur { get; set; }

        public string parkfence { get; set; }

        public string igOn { get; set; }

        public long enginehrs { get; set; }

        public double fuellitre { get; set; }

        public double fuellevel { get; set; }

        public int index { get; set; }

        public string status { get; set; }
    }
}
