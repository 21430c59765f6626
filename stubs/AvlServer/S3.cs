// Part of the stand-in for the tracking web service: the camera storage (S3 ListObjectsV2, GetObject, DeleteObject), path style under /s3/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace AvlServer
{
    public sealed record S3Object(byte[] Body, DateTime At);

    /// <summary>Objects by "bucket/key", in S3's listing order.</summary>
    public sealed class S3Store
    {
        public readonly SortedDictionary<string, S3Object> Objects = new SortedDictionary<string, S3Object>(StringComparer.Ordinal);
    }

    static class S3
    {
        static readonly XNamespace Ns = "http://s3.amazonaws.com/doc/2006-03-01/";

        public static void Map(WebApplication app)
        {
            var s3 = app.Services.GetRequiredService<S3Store>();
            // Ignores delimiter, max-keys and continuation tokens; an unknown bucket lists empty,
            // where S3 answers NoSuchBucket.
            app.MapGet("/s3/{bucket}", (HttpContext c, string bucket) =>
            {
                string prefix = c.Request.Query["prefix"].ToString();
                lock (s3)
                {
                    var found = s3.Objects.Where(o => o.Key.StartsWith(bucket + "/" + prefix, StringComparison.Ordinal)).ToList();
                    return Xml(new XElement(Ns + "ListBucketResult",
                        new XElement(Ns + "Name", bucket), new XElement(Ns + "Prefix", prefix), new XElement(Ns + "KeyCount", found.Count),
                        new XElement(Ns + "MaxKeys", 1000), new XElement(Ns + "IsTruncated", false),
                        found.Select(o => new XElement(Ns + "Contents",
                            new XElement(Ns + "Key", o.Key[(bucket.Length + 1)..]), new XElement(Ns + "LastModified", o.Value.At.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture)),
                            new XElement(Ns + "ETag", ETag(o.Value)), new XElement(Ns + "Size", o.Value.Body.Length), new XElement(Ns + "StorageClass", "STANDARD")))));
                }
            });
            app.MapGet("/s3/{bucket}/{**key}", (HttpContext c, string bucket, string key) =>
            {
                S3Object o;
                lock (s3) s3.Objects.TryGetValue(bucket + "/" + key, out o);
                if (o == null) return Xml(new XElement("Error", new XElement("Code", "NoSuchKey"), new XElement("Key", key)), 404);
                c.Response.Headers.ETag = ETag(o);
                // The content type comes from the key's ending, not from the upload as in S3.
                return Results.Bytes(o.Body, key.EndsWith(".mp4") ? "video/mp4" : "image/jpeg", lastModified: o.At, enableRangeProcessing: true);
            });
            // Deleting a missing key succeeds, as in S3.
            app.MapDelete("/s3/{bucket}/{**key}", (string bucket, string key) =>
            {
                lock (s3) s3.Objects.Remove(bucket + "/" + key);
                return Results.NoContent();
            });
        }

        static string ETag(S3Object o) => "\"" + Convert.ToHexString(System.Security.Cryptography.MD5.HashData(o.Body)).ToLowerInvariant() + "\"";

        static IResult Xml(XElement e, int status = 200) =>
            Results.Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + e, "application/xml", statusCode: status);
    }
}
