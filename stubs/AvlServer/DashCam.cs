// Part of the stand-in for the tracking web service: the vehicles' dash cameras (the commands of AVLStreamAPI.ControlCamera), shots put into S3Store.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace AvlServer
{
    static class DashCam
    {
        // Placeholders: a 1x1 grey baseline JPEG and an MP4 header (ftyp and free boxes).
        static readonly byte[] Jpeg = Convert.FromBase64String("/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");
        static readonly byte[] Mp4 = Convert.FromBase64String("AAAAGGZ0eXBpc29tAAACAGlzb21tcDQxAAAACGZyZWU=");

        public static void Map(WebApplication app)
        {
            var store = app.Services.GetRequiredService<Store>();
            var s3 = app.Services.GetRequiredService<S3Store>();
            string bucket = (string)store.Data["dashCamBucket"];
            foreach (var c in store.All("dashCamShots"))
                Capture(s3, bucket, (string)c["imei"], (string)c["kind"], (string)c["cam"], Store.At(c));

            // The app calls dash_cam_url + command + "/" + imei with "PICTURE,OUT|IN", "VIDEO,OUT|IN,seconds",
            // "RTMP,ON,OUT|IN" or "RTMP,OFF", and takes only "true" as done. An IMEI without a dash camera is 404.
            app.On("/dashcam/{command}/{imei}", r =>
            {
                string imei = (string)r.Http.Request.RouteValues["imei"], command = (string)r.Http.Request.RouteValues["command"];
                if (!r.Store.All("vehicles").Any(v => (string)v["imei"] == imei && (string)v["dashCam"] == "Y")) return null;
                var a = command.Split(',');
                bool ok = a switch
                {
                    ["PICTURE", "OUT" or "IN"] or ["RTMP", "ON", "OUT" or "IN"] or ["RTMP", "OFF"] => true,
                    ["VIDEO", "OUT" or "IN", var s] => int.TryParse(s, out int n) && n > 0,
                    _ => false,
                };
                r.Store.Data["dashCamCommands"].AsArray().Add(new JsonObject { ["imei"] = imei, ["command"] = command, ["at"] = Store.Iso(DateTime.Now), ["done"] = ok });
                if (ok && a[0] != "RTMP")
                    lock (s3) Capture(s3, bucket, imei, a[0], a[1], DateTime.Now);
                return ok ? "true" : "false";
            }, auth: false);
        }

        /// <summary>Puts a shot and its thumbnail, named {yyyyMMdd_HHmmss}_{OUT|IN}: a picture at {imei}/images/{name}.jpg and
        /// {imei}/images/thumbnail/{name}.jpg, a video at {imei}/video/{name}.mp4 and {imei}/video/thumbnail/{name}.jpg.</summary>
        public static void Capture(S3Store s3, string bucket, string imei, string kind, string cam, DateTime at)
        {
            string name = Store.Fmt(at, "yyyyMMdd_HHmmss") + "_" + cam, dir = $"{bucket}/{imei}/{(kind == "VIDEO" ? "video" : "images")}/";
            s3.Objects[dir + "thumbnail/" + name + ".jpg"] = new S3Object(Jpeg, at);
            s3.Objects[dir + name + (kind == "VIDEO" ? ".mp4" : ".jpg")] = new S3Object(kind == "VIDEO" ? Mp4 : Jpeg, at);
        }
    }
}
