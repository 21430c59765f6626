/*
 * Holds one vehicle's periodic service schedule entry as settable properties and turns them into
 * display text. The read-only properties build a price string, a last-service description, a
 * due-status label and a "next" title. Localized pieces come from Android string resources through
 * Android.App.Application.Context, so reading those properties needs a live app context. Flags are
 * compared with exact strings such as "Y", "R" and "A"; any other value, null included, counts as
 * not set. The title picks one text from the time, distance and engine-hour tracks, falling back
 * to the last service date.
 */
using App4.AVLViewShared;
using App4.AVLViewShared.Data;
using System;

namespace App4.AVLViewShared.Model
{
    /// <summary>
    /// Service schedule entry. Time, distance and engine-hour tracks each have their own frequency
    /// flag, overdue flag and next-service text.
    /// </summary>
    public class VehicleServiceSchedule
    {
        public long vehicleId { get; set; }
        public string periodicServiceId { get; set; }
        public string completedServiceId { get; set; }
        public string vehicleCode { get; set; }
        public string periodicServiceDesc { get; set; }
        public DateTime? serviceDueDate { get; set; }
        public DateTime? lastServiceDate { get; set; }
        public string stringValue { get; set; }
        public string serviceDueMileage { get; set; }
        public string timeInterval { get; set; }
        public string timeUnit { get; set; }
        public string distanceInterval { get; set; }
        public string distanceUnit { get; set; }
        public string alertEnabled { get; set; }
        public string alertMode { get; set; }
        public int reminderDays { get; set; }
        public int currentReminderDays { get; set; }
        public int reminderDistance { get; set; }
        public int currentReminderDistance { get; set; }
        public string odometerValue { get; set; }
        public string milesTo { get; set; }
        /// <summary>
        /// Read by getDueStatusText: only exactly "R" or "A" yields a label; any other value,
        /// including null or a lowercase letter, gives an empty message.
        /// </summary>
        public string dueStatus { get; set; }
        public string serviceDueDateStr { get; set; }
        public string lastServiceDateStr { get; set; }
        /// <summary>
        /// This flag, like the other frequency and overdue flags, counts only when it is exactly
        /// "Y"; otherwise getServiceTitle ignores that track's text.
        /// </summary>
        public string timeBasedFrequency { get; set; }
        public string distanceBasedFrequency { get; set; }
        public long amount { get; set; }
        public string periodicServiceIds { get; set; }
        public string service_interval_text { get; set; }
        public string next_service_time_text { get; set; }
        public string next_service_distance_text { get; set; }
        public long time_threshold { get; set; }
        public long distance_threshold { get; set; }
        public string sms { get; set; }
        public string email { get; set; }
        public string twitter { get; set; }
        public string nextServiceEditStr { get; set; }
        public string manuallySetNextReminder { get; set; }
        public string mileage_overdue { get; set; }
        public string date_overdue { get; set; }
        public long id { get; set; }
        public string tag { get; set; }
        public long currentOdometer { get; set; }
        /// <summary>
        /// Fallback for getServiceTitle when no enabled track yields text; if it is null as well,
        /// the title ends right after " : ", because null concatenates as empty.
        /// </summary>
        public string last_service_date_text { get; set; }
        public string amountSpent { get; set; }
        public string engineHrValue { get; set; }
        public double currentEngineHr { get; set; }
        public string serviceDueEngineHr { get; set; }
        public int remiderEngineHr { get; set; }
        public string engineHrToNextService { get; set; }
        public string engineHrOverdue { get; set; }
        public string engineHrBasedFrequency { get; set; }
        public string next_service_engineHr_text { get; set; }
        public string engineHrInterval { get; set; }
        public long engineHr_threshold { get; set; }
        public string Month_year { get; set; }
        public string Date_expanded { get; set; }
        public string overdue { get; set; }
        public System.DateTime? servDatetime { get; set; }
        /// <summary>
        /// These doubles are separate from the like-named string fields; nothing in this class
        /// converts one into the other, so both must be filled by whoever builds the object.
        /// </summary>
        public double amountSpentDouble { get; set; }
        public double engineHrValueDouble { get; set; }
        public double odometerValueDouble { get; set; }
        public double serviceDueMileageDouble { get; set; }
        public double reminderDistanceDouble { get; set; }
        public double serviceDueEngineHrDouble { get; set; }

        /// <summary>
        /// Uses the numeric amountSpentDouble, not the string amountSpent.
        /// </summary>
        public string displayPrice
        {
            get
            {
                // Uses the double's default ToString, so there are no fixed decimals: under a
                // culture with a dot separator, 12.5 shows as the currency, a space and 12.5,
                // while 12.0 shows as just 12.
                return SharedUtilityFunctions.gCurrency + " " + this.amountSpentDouble.ToString();
            }
        }
        public string displayDesc
        {
            get
            {
                // Only the exact code "ar" picks the Arabic separator word; every other value,
                // null included, uses " @". Both branches look up the prefix and unit resources
                // each time the property is read.
                if (SharedUtilityFunctions.lang == "ar")
                {
                    return Android.App.Application.Context.GetString(Resource.String.svcd_on) + " " + this.lastServiceDateStr + " عند" + this.odometerValue + " " + Android.App.Application.Context.GetString(Resource.String.kms);
                }
                else
                {
                    // Result is prefix, space, the date string, " @", the raw odometerValue string
                    // (not odometerValueDouble), a space and the unit text.
                    return Android.App.Application.Context.GetString(Resource.String.svcd_on) + " " + this.lastServiceDateStr + " @" + this.odometerValue + " " + Android.App.Application.Context.GetString(Resource.String.kms);
                }
            }
        }
        public string overDueMessage
        {
            get
            {
                // Computed again on every read, so a change to dueStatus shows up at once.
                return getDueStatusText();
            }
        }
        /// <summary>
        /// Unlike VehicleRenewalType, "A" gives Due even when no due date is set.
        /// </summary>
        private string getDueStatusText()
        {
            // String equality here is ordinal and case-sensitive, so "r" falls through to the
            // empty result.
            if (this.dueStatus == "R")
            {
                return Android.App.Application.Context.GetString(Resource.String.ToBeRenwed);
            }
            else if (this.dueStatus == "A")
            {
                return Android.App.Application.Context.GetString(Resource.String.Due);
            }
            else
            {
                return "";
            }

        }

        public string serviceTitle1
        {
            get
            {
                return getServiceTitle();
            }
        }
        /// <summary>
        /// Builds the "next :" line from whichever frequency tracks are enabled. Any exception
        /// returns an empty string.
        /// </summary>
        private string getServiceTitle()
        {
            try
            {
                // Each track starts as "" so the equality checks at the end can tell an unused
                // track from one that has text.
                String s = "";
                String m = "";
                String e = "";
                if (this.timeBasedFrequency == "Y")
                {
                    if (this.date_overdue == "Y")
                    {
                        // An overdue track copies its text even when null, which leaves s null and
                        // skips the fallbacks below, so "next : " is shown with nothing after it.
                        s = this.next_service_time_text;
                    }
                    else
                    {
                        // When the track is not overdue and its text is null, the value stays "",
                        // so the fallback logic can still pick another track or the last service
                        // date.
                        if (this.next_service_time_text != null)
                            s = this.next_service_time_text;
                    }
                }
                if (this.distanceBasedFrequency == "Y")
                {
                    if (this.mileage_overdue == "Y")
                    {
                        m = this.next_service_distance_text;
                    }
                    else
                    {
                        if (this.next_service_distance_text != null)
                            m = this.next_service_distance_text;
                    }
                }

                if (this.engineHrBasedFrequency == "Y")
                {
                    if (this.engineHrOverdue == "Y")
                    {
                        e = this.next_service_engineHr_text;
                    }
                    else
                    {
                        if (this.next_service_engineHr_text != null)
                            e = this.next_service_engineHr_text;
                    }
                }

                // With no track text, the last service date is shown instead. The two single-track
                // branches move the one available text into s; with both, the distance text is shown.
                if (s == "" && m == "" && e == "")
                {
                    s = this.last_service_date_text;
                }
                else if (s == "" && e == "")
                {
                    s = m;
                }
                else if (s == "" && m == "")
                {
                    s = e;
                }
                else if (s == "")
                {
                    s = m;
                }
                // Example: time flag off; distance flag "Y" with text "in 500 km"; engine flag
                // "Y", not overdue, text null. Then s and e stay "", the second branch copies m,
                // and the result is the localized next word, " : " and "in 500 km". When s already
                // holds time text, no branch runs, so time text wins over the other two.
                return Android.App.Application.Context.GetString(Resource.String.next) + " : " + s;
            }
            catch (Exception ex)
            {
                // The caller cannot tell a failure, such as one from the resource lookup, from an
                // empty result.
                return "";
            }
        }
    }
}
