/*
 * Holds one vehicle's renewal or periodic service schedule and derives button, title and
 * due-status text from localized Android resources. Due, last-service and start dates are kept
 * both as nullable DateTime values and as preformatted strings, together with notification channel
 * fields and a cost. The getters read vehicle_id, service_due_date and due_status each time they
 * run, so they follow later changes. An Android application context must exist before any getter
 * is used.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using App4.AVLViewShared;
using System;
using System.Net.Http;

namespace App4.AVLViewShared.Model
{
    public class VehicleRenewalType
    {
        public long vehicle_id { get; set; }
        public string periodic_service_id { get; set; }
        public string periodic_service_desc { get; set; }
        public System.DateTime? service_due_date { get; set; }
        public string service_due_date_str { get; set; }
        public System.DateTime? last_service_date { get; set; }
        public string last_service_date_str { get; set; }
        public string next_service_time_text { get; set; }
        public string next_renewal_date { get; set; }
        public long time_threshold { get; set; }
        public string sms { get; set; }
        public string email { get; set; }
        public string twitter { get; set; }
        public string service_due_date_text { get; set; }
        public string service_dueSoon_text { get; set; }
        public string due_status { get; set; }
        public DateTime? start_renewal_date { get; set; }
        public string start_renewal_date_str { get; set; }
        public double renewa_cost { get; set; }
        public string Date_expanded { get; set; }
        public string Month_year { get; set; }
        public string ButtonText
        {
            get
            {
                // A vehicle_id of 0, the default for a new instance, selects the Add text; any
                // other id, including a negative one, selects Update1.
                if (this.vehicle_id == 0)
                {
                    return Android.App.Application.Context.GetString(Resource.String.Add);
                }
                else
                {
                    return Android.App.Application.Context.GetString(Resource.String.Update1);
                }
            }
        }

        public string serviceTitle1
        {
            get
            {
                // The title is built from the preformatted text fields, not from service_due_date
                // itself. The date only decides whether they are shown, and null gives the Not_Set
                // resource.
                if (this.service_due_date != null)
                {
                    return this.service_due_date_text + ", " + this.next_service_time_text;
                }
                else
                {
                    return Android.App.Application.Context.GetString(Resource.String.Not_Set);
                }
            }
        }

        public string dueInfo
        {
            get
            {
                return getDueStatusText();
            }
        }

        private string getDueStatusText()
        {
            // Uses string ==, so a null due_status is safe and falls through to the empty result.
            if (this.due_status == "R")
            {
                // "R" returns this text whatever the due date is.
                return Android.App.Application.Context.GetString(Resource.String.ToBeRenwed);
            }
            else if (this.due_status == "A")
            {
                // For "A", a missing due date gives an empty string instead of Due.
                if (this.service_due_date == null)
                {
                    return "";
                }
                return Android.App.Application.Context.GetString(Resource.String.Due);
            }
            else
            {
                return "";
            }

        }

    }
}
