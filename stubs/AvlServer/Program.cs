// Part of the stand-in for the tracking web service: start-up, routing helper and request wrapper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace AvlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--urls");
            Create(i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080").Run();
        }

        /// <summary>Builds the service on 127.0.0.1 at the port of <paramref name="url"/>; the store is
        /// <c>app.Services.GetRequiredService&lt;Store&gt;()</c>.</summary>
        public static WebApplication Create(string url, string seedPath = null)
        {
            var builder = WebApplication.CreateSlimBuilder(new[] { "--hostBuilder:reloadConfigOnChange=false" });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, new Uri(url).Port));
            builder.Services.AddSingleton(new Store(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
            builder.Services.AddSingleton(new S3Store());
            var app = builder.Build();
            Login.Map(app);
            Vehicles.Map(app);
            Logs.Map(app);
            Payments.Map(app);
            S3.Map(app);
            DashCam.Map(app);
            Personnel.Map(app);
            return app;
        }

        /// <summary>Maps one route. The handler runs under the store lock; it returns a string (sent as
        /// text), null (404), an IResult, or any other object (sent as JSON with the C# names as keys). Routes with
        /// auth answer 401 unless the pvtToken header names a session.</summary>
        public static void On(this WebApplication app, string path, Func<Req, object> f, bool auth = true, string method = "GET")
        {
            app.MapMethods(path, new[] { method }, async (HttpContext c, Store store) =>
            {
                string body = method == "POST" ? await new StreamReader(c.Request.Body).ReadToEndAsync() : "";
                lock (store)
                {
                    var s = store.SessionOf(c.Request.Headers["pvtToken"].ToString());
                    if (auth && s == null) return Results.StatusCode(401);
                    return f(new Req(c, store, s, body)) switch
                    {
                        null => Results.NotFound(),
                        string t => Results.Text(t),
                        IResult i => i,
                        object o => Results.Text(JsonSerializer.Serialize(o), "application/json"),
                    };
                }
            });
        }
    }

    public sealed class Req
    {
        public readonly HttpContext Http;
        public readonly Store Store;
        public readonly Session S;
        public readonly string Body;

        public Req(HttpContext http, Store store, Session s, string body) { Http = http; Store = store; S = s; Body = body; }

        public string Q(string name) => Http.Request.Query[name].ToString();
        public double D(string name) => Store.Num(Q(name));
        public JsonObject User => S.User;
        public IEnumerable<JsonObject> Vehicles => Store.All("vehicles").Where(v => (string)v["org"] == S.Org);
        public JsonObject Vehicle(string param) => Vehicles.FirstOrDefault(v => v["vehicleID"].ToString() == Q(param).Trim());
        public IEnumerable<JsonObject> Of(string table, JsonObject vehicle) =>
            Store.All(table).Where(r => r["vehicleId"].ToString() == vehicle["vehicleID"].ToString());
    }
}
