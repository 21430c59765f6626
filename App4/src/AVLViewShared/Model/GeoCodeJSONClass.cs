/*
 * Defines two object trees for geocoding JSON and one for place predictions. The internal tree
 * rooted at GoogleGeoCodeResponse uses public fields and keeps coordinates as strings. The public
 * tree rooted at GeoCodeJSONClass uses properties and doubles and adds place_id.
 * GoogleMapPlaceClass holds autocomplete predictions. Member names are lower-case with underscores
 * to mirror the JSON keys, so with a name-matching deserializer a renamed member would stay
 * unfilled.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    /// <summary>
    /// Internal and made of fields rather than properties, so it can only be used inside this
    /// assembly, and a serializer must be set to read fields to fill it.
    /// </summary>
    class GoogleGeoCodeResponse
    {
        public string status;
        /// <summary>
        /// The element type is named results, the same as the field, so inside this class the name
        /// refers to the field when used as a value.
        /// </summary>
        public results[] results;
    }

    class results
    {
        public string formatted_address;
        public geometry geometry;
        public string[] types;
        public address_component[] address_components;
    }

    class geometry
    {
        public bounds bounds;
        public string location_type;
        public location location;
        public bounds viewport;
    }

    class bounds
    {
        public location northeast;
        public location southwest;
    }

    class location
    {
        /// <summary>
        /// Coordinates are strings here, so they must be parsed before any arithmetic; for example
        /// "25.2" must be converted to a double first.
        /// </summary>
        public string lat;
        public string lng;
    }

    class address_component
    {
        public string long_name;
        public string short_name;
        public string[] types;
    }

    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Has the same shape as Northeast but is a separate type, so viewport corners cannot be
    /// assigned to bounds corners directly.
    /// </summary>
    public class Northeast2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Viewport
    {
        public Northeast2 northeast { get; set; }
        public Southwest2 southwest { get; set; }
    }

    public class Geometry
    {
        public Bounds bounds { get; set; }
        public Location location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
    }

    public class Result
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string place_id { get; set; }
        public List<string> types { get; set; }
    }

    public class GeoCodeJSONClass
    {
        public List<Result> results { get; set; }
        public string status { get; set; }
    }

    public class Prediction
    {
        public string description { get; set; }
        public string id { get; set; }
        /// <summary>
        /// Each entry gives an offset and length into description that mark the part matching the
        /// typed input.
        /// </summary>
        public List<MatchedSubstring> matched_substrings { get; set; }
        public string place_id { get; set; }
        public string reference { get; set; }
        public List<Term> terms { get; set; }
        public List<string> types { get; set; }
    }

    public class GoogleMapPlaceClass
    {
        public List<Prediction> predictions { get; set; }
        public string status { get; set; }
    }

    public class MatchedSubstring
    {
        public int length { get; set; }
        public int offset { get; set; }
    }

    public class Term
    {
        /// <summary>
        /// Character position of this term's value within the prediction's description.
        /// </summary>
        public int offset { get; set; }
        public string value { get; set; }
    }

}
