/*
 * Records one refuel entry for a vehicle, with numeric readings, nullable timestamps and
 * preformatted string copies, and derives three display strings from them. displayPrice uses the
 * string amountSpnt with the shared gCurrency value. displayLtrs and displayDesc format the
 * numeric liters, odometer and pricePerLiter fields and take their unit words from Android string
 * resources.
 */
using App4.AVLViewShared.Data;
using System;

namespace App4.AVLViewShared.Model
{
    public class FuelLog
    {
        public long vehicleId { get; set; }
        public long refuelId { get; set; }
        public DateTime? fuelLogDate { get; set; }
        public string fuelLogDateStr { get; set; }
        public string fuelLogtime { get; set; }
        public double odometer { get; set; }
        public double liters { get; set; }
        public double amount { get; set; }
        public double pricePerLiter { get; set; }
        public string fullTank { get; set; }
        /// <summary>
        /// Differs from fuelLogtime only in letter case; one is a nullable DateTime and the other a
        /// string, and they are separate properties.
        /// </summary>
        public System.DateTime? fuelLogTime { get; set; }
        public int id { get; set; }
        public string vehicleName { get; set; }
        public string amountSpnt { get; set; }
        public string pricePerLtr { get; set; }
        public string Month_year { get; set; }
        public string Date_expanded { get; set; }
        public System.DateTime? rflDatetime { get; set; }


        public string displayPrice
        {
            get
            {
                // Reads amountSpnt rather than the numeric amount; with gCurrency "USD" and
                // amountSpnt "40" it gives "USD 40".
                return SharedUtilityFunctions.gCurrency + " " + amountSpnt;
            }
        }
        public string displayLtrs
        {
            get
            {
                // Uses the current culture's default double formatting, so 12.5 can print with a
                // comma as decimal separator in some locales.
                return this.liters.ToString()+" "+Android.App.Application.Context.GetString(Resource.String.Ltrs); ;
            }
        }
        public string displayDesc
        {
            get
            {
                // Only the exact value "ar" switches the connector literal. Any other value,
                // including null, takes the " @ " branch.
                if (SharedUtilityFunctions.lang == "ar")
                {
                    return Android.App.Application.Context.GetString(Resource.String.added_) + " " + this.odometer.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.kms)+" بسعر " + SharedUtilityFunctions.gCurrency + " " + this.pricePerLiter.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.Per_Ltr);
                } else { 
                    return Android.App.Application.Context.GetString(Resource.String.added_) + " " + this.odometer.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.kms)+" @ " + SharedUtilityFunctions.gCurrency + " " + this.pricePerLiter.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.Per_Ltr);
                } 
            }
        }
    }
}
