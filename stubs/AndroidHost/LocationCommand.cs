// Stand-in for the device's location provider: "location LAT LON [gps|network]" (or, bare, the setting
// ANDROID_LOCATION="LAT,LON") hands a fix to the app's broadcast receivers and to the fused provider's listeners
// as a location update; the setting
// ANDROID_CELL gives the device a SIM (without it there is none).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Locations;
using Android.StandIn;
using Android.Telephony;
using Android.Telephony.Gsm;

namespace AndroidHost
{
    static class LocationCommand
    {
        public static void Register() => Program.On("location", a =>
        {
            if (a.Length == 0) a = (Environment.GetEnvironmentVariable("ANDROID_LOCATION") ?? throw new InvalidOperationException("No location given and ANDROID_LOCATION is not set")).Split(',');
            var fix = new Location(a.Length > 2 ? a[2] : LocationManager.GpsProvider)
            {
                Latitude = double.Parse(a[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(a[1], CultureInfo.InvariantCulture),
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            // The device's SIM: ANDROID_CELL="CID,LAC,MCCMNC" (e.g. "17,4,404045") gives it a serving cell and an operator.
            if (Environment.GetEnvironmentVariable("ANDROID_CELL")?.Split(',') is { Length: 3 } cell)
            {
                TelephonyManager.DeviceCell = new GsmCellLocation { Cid = int.Parse(cell[0]), Lac = int.Parse(cell[1]) };
                TelephonyManager.DeviceNetworkOperator = cell[2];
            }
            var context = (Context)Host.Current ?? new ContextWrapper();
            foreach (var receiver in Directory.GetFiles(AppContext.BaseDirectory, "App4*.dll").Select(f => Assembly.Load(Path.GetFileNameWithoutExtension(f)))
                         .SelectMany(x => x.GetTypes()).Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute), false)))
            {
                context.SendBroadcast(new Intent(context, receiver).PutExtra(LocationManager.KeyLocationChanged, fix));
                Console.WriteLine("Location " + fix + " delivered to " + receiver.FullName);
            }
            Android.Gms.Location.LocationServices.Deliver(fix);
            return true;
        });
    }
}
