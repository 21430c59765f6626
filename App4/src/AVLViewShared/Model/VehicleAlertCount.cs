/*
 * Carries alert totals, per vehicle in VehicleAlertCount and per alert type in Alert, each count
 * held as a long.
 */
namespace App4.AVLViewShared.Model
{
    public class VehicleAlertCount
    {
        public string plateCode { get; set; }

        public string plate { get; set; }

        public string vehicleName { get; set; }

        public long alertCount { get; set; }
    }

    public class Alert
    {
        public string alertTypeCode { get; set; }

        public string alertTypeName { get; set; }

        public long alertCount { get; set; }
    }
}
