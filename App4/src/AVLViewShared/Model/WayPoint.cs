/*
 * Holds one waypoint or zone: id, name, category and buffer, a centre point, polygon geometry
 * text, two extra coordinate pairs, zone type, no-go flag and speed limit.
 */
using System;

namespace App4.AVLViewShared.Model
{
    public class WayPoint
    {
        public int slno { get; set; }

        public Int64 wayPointId { get; set; }

        public string wayPointName { get; set; }

        public int wayPointBuffer { get; set; }

        /// <summary>
        /// A float keeps about seven significant digits, so 25.2048493 is stored close to 25.20485,
        /// a loss of a few metres.
        /// </summary>
        public float wayPointLat { get; set; }

        public float wayPointLng { get; set; }

        public Int64 wayPointCategory { get; set; }

        public string polyGeometry { get; set; }

        public float lngXY { get; set; }

        public float latXY { get; set; }

        public float lngXY1 { get; set; }

        public float latXY1 { get; set; }

        public string zoneType { get; set; }

        public string noGoZone { get; set; }

        public int speed { get; set; }
    }
}
