/*
 * Android broadcast receiver that turns the result of a location poll into stored location rows.
 * OnReceive lazily creates the shared database helper and geocoder, stores a cell-only row when
 * the poll reports "LOC_OFF", then passes either the fresh fix or the cached network location to
 * onLocationChangedAsync. That method hands the location to InsertData before updating the shared
 * GPSConstants fields. InsertData fills a GPSLocation record with coordinates, cell and operator
 * codes, battery level, time, source letter, reverse-geocoded address and speed, and inserts it
 * through GPSLocationDao. State carries across broadcasts through static fields and GPSConstants,
 * and InsertData relies on the context saved by OnReceive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Text;

using Android.Util;
using App4.Utils;
using App4.Services;
using Android.Telephony;
using Android.Telephony.Gsm;
using App4.Dao;

namespace App4.Services
{
    //Works with 'LocationPoller' to receive either the location fix snapshot or 'last known' location saved by OS + timeout


    [BroadcastReceiver]
    public class LocationReceiverConventional : BroadcastReceiver
    {
        private string TAG = "LocationReceiverConventional";
        /// <summary>
        /// Shared by all receiver instances; while it is null, onLocationChangedAsync stores
        /// nothing.
        /// </summary>
        public static App4.Utils.DBUtil dbUtil;
        /// <summary>
        /// Created once with the default locale and reused for every address lookup in InsertData.
        /// </summary>
        public static Geocoder reversegeo;
        /// <summary>
        /// Context of the latest broadcast; InsertData reads the telephony service through it, so
        /// OnReceive must set it before any insert.
        /// </summary>
        Context thisContex;

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {

                // Created on the first broadcast and reused by later ones.
                if (dbUtil == null)
                {
                    dbUtil = DBUtil.GetInstance();
                }

                if (reversegeo == null)
                {
                    reversegeo = new Geocoder(context, Java.Util.Locale.Default);
                }

                thisContex = context;

                String cellError = intent.GetStringExtra(LocationPoller.EXTRA_ERROR);


                // Only the "LOC_OFF" error is acted on here; it records the tower identifiers as a
                // row with zero coordinates.
                if (cellError != null)
                {
                    if (cellError.Equals("LOC_OFF"))
                    {
                        string cid = intent.GetStringExtra(LocationPoller.EXTRA_CID);
                        string lac = intent.GetStringExtra(LocationPoller.EXTRA_LAC);
                        string mcc = intent.GetStringExtra(LocationPoller.EXTRA_MCC);
                        string mnc = intent.GetStringExtra(LocationPoller.EXTRA_MNC);
                        insertCellInfo(cid, lac, mcc, mnc);
                        // Blanks the last-known extra before the bundle is read below, so the
                        // fallback branch finds no last-known location.
                        intent.PutExtra(LocationPoller.EXTRA_LAST_KNOWN, (String)null);
                    }
                }

                if (GPSConstants.CurrentNetWorkLocation != null)
                {
                    Console.WriteLine("Mira current network" + GPSConstants.CurrentNetWorkLocation.ToString());
                }



                String errorMsg = "";

                Bundle extra = intent.Extras;

                // A missing bundle throws here and ends up in the catch below.
                Location newLoc = (Location)extra.Get(LocationPoller.EXTRA_LOCATION);
                if (newLoc == null)
                {
                    newLoc = (Location)extra.Get(LocationPoller.EXTRA_LAST_KNOWN);

                    if (newLoc == null)
                    {
                        errorMsg = intent.GetStringExtra(LocationPoller.EXTRA_ERROR);
                    }
                    else
                    {
                        errorMsg = "TIMEOUT, lastKnown=" + newLoc.ToString();

                    }


                    // Whether or not a last-known fix exists, the cached network location from an
                    // earlier network fix is recorded; if none is cached, nothing is stored.
                    onLocationChangedAsync(GPSConstants.CurrentNetWorkLocation);
                }
                else
                {
                    if (newLoc != null)
                    {
                        errorMsg = newLoc.ToString();
                    }
                    onLocationChangedAsync(newLoc);
                }

                if (errorMsg == null)
                {
                    errorMsg = "Invalid dcast received!";
                }

            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the broadcast never stores a partial result from
                // this method.
                Console.WriteLine("LocationReceiverConventional::" + ex.Message);
            }
        }


        /// <summary>
        /// Does nothing for a null location or before dbUtil exists. The insert gets the previous
        /// LastLocation because the shared fields are updated only after it.
        /// </summary>
        public void onLocationChangedAsync(Android.Locations.Location location)
        {
            if (dbUtil != null)
            {
                try
                {
                    if (location == null)
                    {
                        return;
                    }


                    InsertData(location, GPSConstants.LastLocation);


                    GPSConstants.LastLocation = location;

                    // Routes by provider, so a fallback call with CurrentNetWorkLocation writes a
                    // non-GPS location back into the same field.
                    if (location.Provider.Equals(LocationManager.GpsProvider))
                    {
                        GPSConstants.LastGPSLocation = location;
                    }
                    else
                    {
                        GPSConstants.CurrentNetWorkLocation = location;
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine("LocationReceiverConv::" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Skips only when all four identifiers are null; any single value still produces a row
        /// with "0" coordinates, zero distance and source "N".
        /// </summary>
        public static void insertCellInfo(string cid,
                            string lac,
                            string mcc,
                            string mnc)
        {

            if (cid == null && lac == null && mcc == null && mnc == null)
            {
                return;
            }
            try
            {
                GPSLocation gpsdao = new GPSLocation();
                string userId = "kk";
                gpsdao.UserId = userId;
                gpsdao.Lattitude = "0";
                gpsdao.Longitude = "0";
                gpsdao.Status = "N";
                gpsdao.Cid = cid;
                gpsdao.Lac = lac;
                gpsdao.Mcc = mcc;
                gpsdao.Mnc = mnc;
                gpsdao.Source = "N";
                // Uses the current clock, unlike InsertData, which stamps the row with the fix's
                // own time.
                gpsdao.Time = GeneralUtil.ToEpochTime(DateTime.Now);
                gpsdao.Distance = 0;
                gpsdao.BatteryLevel = GPSConstants.BatteryLevel;
                GPSLocationDao gpsLocationDao = new GPSLocationDao();
                gpsLocationDao.InsertLocation(dbUtil.DB, gpsdao);
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationReceiverConv::" + ex.Message);
            }
        }

        /// <summary>
        /// Returns 0 only when both arguments are null; otherwise 1, whether or not a row was
        /// written, since each stage catches and logs its own exceptions.
        /// </summary>
        public long InsertData(Location loc, Location lastlocation)
        {
            if (loc == null && lastlocation == null)
            {
                return 0L;
            }
            GPSLocation gpsdao = new GPSLocation();
            GPSLocationDao gpsLocationDao = new GPSLocationDao();
            // Three separate try blocks: a failure in one stage still lets the later stages run
            // with whatever fields were already set.
            try
            {

                gpsdao.Lattitude = loc.Latitude.ToString();
                gpsdao.Longitude = loc.Longitude.ToString();
                string userId = "kk";
                gpsdao.UserId = userId;
                gpsdao.Status = "N";


                TelephonyManager telephony = (TelephonyManager)(thisContex.GetSystemService(Context.TelephonyService));
                // A non-GSM cell location or none gives a null tower, and Cid and Lac then stay 0
                // like the operator codes.
                GsmCellLocation tower = telephony.CellLocation as GsmCellLocation;

                int iCid = tower != null ? tower.Cid : 0;
                int iLac = tower != null ? tower.Lac : 0;
                int iMcc = 0;
                int iMnc = 0;

                string networkOperator = telephony.NetworkOperator;

                // The operator string joins MCC and MNC, with the first three digits as MCC:
                // "310260" gives MCC 310 and MNC 260.
                if (!(TextUtils.IsEmpty(networkOperator)))
                {

                    iMcc = Java.Lang.Integer.ParseInt(networkOperator.Substring(0, 3));
                    iMnc = Java.Lang.Integer.ParseInt(networkOperator.Substring(3));

                }

                gpsdao.Cid = iCid.ToString();
                gpsdao.Lac = iLac.ToString();
                gpsdao.Mcc = iMcc.ToString();
                gpsdao.Mnc = iMnc.ToString();

                gpsdao.BatteryLevel = GPSConstants.BatteryLevel;
                gpsdao.Time = loc.Time;
                gpsdao.Accuracy = loc.Accuracy.ToString();

                // GPS fixes are marked "G" and network fixes "N"; each kind is compared only
                // against its own reference fix.
                if (loc.Provider.Equals(LocationManager.GpsProvider))
                {
                    gpsdao.Source = "G";
                    GPSConstants.LastGPSTimeInSec = loc.Time;
                    GPSConstants.LastActualGPSTime = loc.Time;
                    // Smoothing: if the reference fix is under 180000 ms older and the new
                    // accuracy value exceeds it by more than 1, the row keeps the reference
                    // coordinates and the reference stays. Example: reference accuracy 5, new 8,
                    // two minutes apart: 8 - 5 = 3 > 1, so the old coordinates are stored.
                    // Otherwise the new fix becomes the reference.
                    if (GPSConstants.LastActualGPSLocation != null)
                    {
                        if ((loc.Time - GPSConstants.LastActualGPSLocation.Time) < 180000L)
                        {
                            // Only latitude and longitude are swapped; time, accuracy and source
                            // still come from the new fix.
                            if ((loc.Accuracy - GPSConstants.LastActualGPSLocation.Accuracy) > 1)
                            {
                                gpsdao.Lattitude = GPSConstants.LastActualGPSLocation.Latitude.ToString();
                                gpsdao.Longitude = GPSConstants.LastActualGPSLocation.Longitude.ToString();

                            }
                            else
                            {
                                GPSConstants.LastActualGPSLocation = loc;
                            }
                        }
                        else
                        {
                            GPSConstants.LastActualGPSLocation = loc;
                        }
                    }
                    else
                    {
                        GPSConstants.LastActualGPSLocation = loc;
                    }
                }
                else
                {
                    // Same smoothing rule as for GPS, using the separate network reference fix.
                    if (GPSConstants.LastActualNetworklocation != null)
                    {
                        if ((loc.Time - GPSConstants.LastActualNetworklocation.Time) < 180000L)
                        {
                            if ((loc.Accuracy - GPSConstants.LastActualNetworklocation.Accuracy) > 1)
                            {
                                gpsdao.Lattitude = GPSConstants.LastActualNetworklocation.Latitude.ToString();
                                gpsdao.Longitude = GPSConstants.LastActualNetworklocation.Longitude.ToString();

                            }
                            else
                            {
                                GPSConstants.LastActualNetworklocation = loc;
                            }
                        }
                        else
                        {
                            GPSConstants.LastActualNetworklocation = loc;
                        }
                    }
                    else
                    {
                        GPSConstants.LastActualNetworklocation = loc;
                    }

                    // Set for every network fix, including ones whose coordinates were replaced
                    // above.
                    GPSConstants.LastNetTimeInSec = loc.Time;
                    gpsdao.Source = "N";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationReceiverConv::" + ex.Message);
            }

            try
            {
                String addressFromLoc = "";

                // Asks for at most one result and keeps its first address line; if the lookup
                // throws, Address stays unset and the insert still happens.
                IList<Android.Locations.Address> addresses = reversegeo.GetFromLocation(loc.Latitude, loc.Longitude, 1);
                if (addresses.Any())
                {
                    addressFromLoc = addresses.ToList()[0].GetAddressLine(0);
                }
                else
                {
                    addressFromLoc = "";
                }


                gpsdao.Address = addressFromLoc;
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationReceiverConv::" + ex.Message);
            }
            try
            {

                // A fix without speed is stored as speed 0.
                if (loc.HasSpeed)
                {

                    gpsdao.Speed = loc.Speed;
                }

                else
                {
                    gpsdao.Speed = 0;
                }
                // Runs even if earlier stages failed, so a row may lack coordinates or an address.
                gpsLocationDao.InsertLocation(dbUtil.DB, gpsdao);
                Console.WriteLine("LocationReceiverConv::" + "Mira a new location inserted");
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationReceiverConv::" + ex.Message);
            }
            return 1;
        }

    }

}
