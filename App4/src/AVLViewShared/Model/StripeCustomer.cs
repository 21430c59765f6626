/*
 * Models a customer record in snake_case shape, nesting a page of card sources and a page of
 * subscriptions. Customer holds Sources and Subscriptions, and each of those carries data,
 * has_more, total_count and url. Sources.data is a list of typed Data card entries, while
 * Subscriptions.data stays a list of untyped objects. A JSON serializer that matches names can
 * bind these properties to keys with the same spelling.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    /// <summary>
    /// Many address and check fields are typed object rather than string, so any value a
    /// deserializer produces is kept without conversion.
    /// </summary>
    public class Data
    {
        public string id { get; set; }
        public object address_city { get; set; }
        public object address_country { get; set; }
        public object address_line1 { get; set; }
        public object address_line1_check { get; set; }
        public object address_line2 { get; set; }
        public object address_state { get; set; }
        public object address_zip { get; set; }
        public object address_zip_check { get; set; }
        public string brand { get; set; }
        public string country { get; set; }
        public string customer { get; set; }
        public string cvc_check { get; set; }
        public object dynamic_last4 { get; set; }
        /// <summary>
        /// Expiry month and year are ints here, unlike the string expMonth and expYear on the model
        /// Card.
        /// </summary>
        public int exp_month { get; set; }
        public int exp_year { get; set; }
        public string funding { get; set; }
        public string last4 { get; set; }
        public object metadata { get; set; }
        public object name { get; set; }
        public object tokenization_method { get; set; }
    }

    public class Sources
    {
        public IList<Data> data { get; set; }
        public bool has_more { get; set; }
        public int total_count { get; set; }
        public string url { get; set; }
    }

    public class Customer
    {
        public string id { get; set; }
        public int account_balance { get; set; }
        /// <summary>
        /// Held as an int, not a DateTime, so it is copied as a raw number with no conversion.
        /// </summary>
        public int created { get; set; }
        public string currency { get; set; }
        public string default_source { get; set; }
        public bool delinquent { get; set; }
        public string description { get; set; }
        public object discount { get; set; }
        public object email { get; set; }
        public bool livemode { get; set; }
        public object metadata { get; set; }
        public object shipping { get; set; }
        public Sources sources { get; set; }
        public Subscriptions subscriptions { get; set; }
    }

    public class Subscriptions
    {
        /// <summary>
        /// Entries are plain objects, so callers must cast or inspect each one themselves.
        /// </summary>
        public IList<object> data { get; set; }
        public bool has_more { get; set; }
        public int total_count { get; set; }
        public string url { get; set; }
    }
}
