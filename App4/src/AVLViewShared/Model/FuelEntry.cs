/*
 * Holds one fuel or cost record for a vehicle: plate, cost and reason codes, amount, odometer,
 * engine hours, litres, price per litre, bill paths and vehicle details. Three read-only
 * properties build display text from these values. They use the shared currency and language in
 * SharedUtilityFunctions and localized strings from Android resources. Because they read
 * Android.App.Application.Context, they only work while an Android application context exists.
 */
using System;
using System.Text;
using App4.AVLViewShared.Data;
using Android.App;

namespace App4.AVLViewShared.Model
{
    public class FuelEntry
    {
        public string plateCode { get; set; }
        public string isFull { get; set; }
        public string isReset { get; set; }
        public string accountUser { get; set; }
        public string country { get; set; }
        public string costType { get; set; }
        public string reasonCode { get; set; }
        public double amount { get; set; }
        public string currency { get; set; }
        public string description { get; set; }
        public string hrCodeDriver { get; set; }
        public string serviceTypeCategoryCode { get; set; }
        public string serviceTypeCode { get; set; }
        public string billPath { get; set; }
        public string billPath1 { get; set; }
        public string billPath2 { get; set; }
        public double odometer { get; set; }
        public double engineHours { get; set; }
        public double fuelinLitre { get; set; }
        public double fuelCostPerLitre { get; set; }
        /// <summary>
        /// Typed as Object, so any value can be assigned here, and code reading it must check or
        /// convert its type.
        /// </summary>
        public Object refuelTime { get; set; }
        public Object occurTime { get; set; }
        public string displayrefuelTime { get; set; }
        public string displayrefuelDate { get; set; }
        public string vehicleModelName { get; set; }
        public string vehcileName { get; set; }
        public string vehicleMakeName { get; set; }
        public string yearMake { get; set; }
        public string errorDescription { get; set; }
        public string Month_year { get; set; }
        public string Date_expanded { get; set; }
        public string displayPrice {

            // Puts the shared currency before the amount with one space between, for example
            // currency "X" and amount 12.5 give "X 12.5"; ToString follows the current culture, so
            // the decimal separator can differ by device locale.
            get { return SharedUtilityFunctions.gCurrency + " " + amount.ToString(); }
        }

        public string displayLtrs {

            // Shows litres followed by the localized unit string, for example 40 becomes "40 "
            // plus the resource text.
            get { return fuelinLitre.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.miltranslateLitre); }
        }
        public string displayDesc {

            get {

                // Only the exact value "ar" takes this branch; any other value, including null,
                // uses the "@" form below.
                if (SharedUtilityFunctions.lang == "ar")
                {
                    // Same parts and order as the other branch, except that a fixed Arabic word
                    // takes the place of "@" between the odometer unit and the price.
                    return Android.App.Application.Context.GetString(Resource.String.miltranslateReadingAt) + " " + odometer.ToString() + " " +
                         Android.App.Application.Context.GetString(Resource.String.miltranslateKM) + " بسعر " + SharedUtilityFunctions.gCurrency + " " +
                          fuelCostPerLitre.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.miltranslatePerLitre);
                }
                else
                {
                    return Android.App.Application.Context.GetString(Resource.String.miltranslateReadingAt) + " " + odometer.ToString() + " " +
                     Android.App.Application.Context.GetString(Resource.String.miltranslateKM) + " @ " + SharedUtilityFunctions.gCurrency + " " +
                      fuelCostPerLitre.ToString() + " " + Android.App.Application.Context.GetString(Resource.String.miltranslatePerLitre);
                }

            }
        } 
    }
}
