/*
 * Describes a vehicle track split into segments. TrackListMob gives each segment's start and end
 * place and time, day, status, distance in kilometres and metres, duration, top speed, and
 * formatted durations. Its idle periods are in TrackIdle and its points in
 * VehicleLocatorMobileLite. The point type repeats VehicleLocator data under short names, and
 * three of its flags are fixed read-only values. idleLst and vLocator are public fields rather
 * than properties, so a serializer configured for properties only skips them.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    public class TrackListMob
    {
        // string plateCode
        public string pCode { get; set; }

        public List<TrackIdle> idleLst;

        public string frmLoc { get; set; }

        public string toLoc { get; set; }

        public string frmTm { get; set; }

        public string toTm { get; set; }

        public string day { get; set; }

        public string sta { get; set; }

        public string frmQTm { get; set; }

        public string toQTm { get; set; }

        public string isPoiF { get; set; }

        public string isPoiT { get; set; }

        public double dist { get; set; }

        public double dur { get; set; }

        public string durFor { get; set; }

        public double maxSp { get; set; }

        /// <summary>
        /// Distance in metres as a whole number, alongside dist as a double; nothing here derives
        /// one from the other.
        /// </summary>
        public long distMtr { get; set; }

        public string idlDurFor { get; set; }

        public string stripColor { get; set; }

        public List<VehicleLocatorMobileLite> vLocator;
    }

    public class VehicleLocatorMobileLite
    {
        public string drv { get; set; }

        public string dtDis { get; set; }// display date time

        public double ang { get; set; }

        public double lon { get; set; }

        public double lat { get; set; }

        public double odo { get; set; } // odometervalue

        public double spd { get; set; }

        public string loc { get; set; }

        public int index { get; set; }

        public string igOnOff { get; set; } // ignition on 1/0

        public string movOnOff { get; set; } //  mov 1/0

        public string rfIbCap { get; set; }

        public string rfIbVal { get; set; }

        /// <summary>
        /// Always returns "N" and has no setter, so incoming data cannot change it; the same holds
        /// for parkfence, and igOn always returns "Y", whatever igOnOff says.
        /// </summary>
        public string disConnected
        {
            get { return "N"; }
        }

        public string status { get; set; }

        public string parkfence
        {
            get { return "N"; }
        }

        public string igOn
        {
            get { return "Y"; }
        }
    }

    public class TrackIdle
    {
        public string frmTm { get; set; }

        public string toTm { get; set; }

        public double dur { get; set; }
    }
}
