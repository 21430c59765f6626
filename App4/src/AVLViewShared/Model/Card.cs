/*
 * Holds a payment card's fields as plain strings, plus a selected flag, and builds display text
 * from them. The Text1, Text2, Text3 and CardNo getters read brand, last4 and the expiry fields
 * each time they run, so they reflect any later property changes. Every getter except CardNo calls
 * Application.Context.GetString, so those three need a live Android application context.
 */
using System;

namespace App4.AVLViewShared.Model
{
    public class Card
    {
        public string id { get; set; }
        public string objects { get; set; }
        public string customer { get; set; }
        public string account { get; set; }
        public string status { get; set; }
        public string expMonth { get; set; }
        public string expYear { get; set; }
        public string last4 { get; set; }
        public string dynamicLast4 { get; set; }
        public string country { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string recipient { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressZip { get; set; }
        public string addressCity { get; set; }
        public string addressState { get; set; }
        public string addressCountry { get; set; }
        public string addressZipCheck { get; set; }
        public string addressLine1Check { get; set; }
        public string cvcCheck { get; set; }
        public string fingerprint { get; set; }
        public string brand { get; set; }
        public string funding { get; set; }
        public string currency { get; set; }
        public object metadata { get; set; }
        public string instanceURL { get; set; }
        public string number { get; set; }
        public bool selected { get; set; }

        /// <summary>
        /// Every new card starts unselected; all other properties stay null until set.
        /// </summary>
        public Card()
        {
            selected = false;
        }

        public string Text1
        {
            get
            {
                // A null brand concatenates as empty, leaving only a leading space before the
                // resource text.
                return this.brand + " " + Android.App.Application.Context.GetString(Resource.String.card);
            }
        }

        public string Text2
        {
            get
            {
                // With last4 "4242" the result is the Ending resource text followed by "
                // xxxxxxxx4242".
                return Android.App.Application.Context.GetString(Resource.String.Ending) + " xxxxxxxx" + this.last4;
            }
        }
        public string CardNo
        {
            get
            {
                // Uses no resources, so it works without an Android context; last4 "1234" gives
                // "**** **** **** 1234".
                return "**** **** **** " + this.last4; ;
            }
        }
        public string Text3
        {
            get
            {
                // Month and year are joined exactly as stored, so "7" and "29" give "7/29", with
                // no zero padding.
                return Android.App.Application.Context.GetString(Resource.String.Expiry)+" "+this.expMonth + "/" + this.expYear;
            }
        }
    }
}
