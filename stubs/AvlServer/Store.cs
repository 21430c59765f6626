// Part of the stand-in for the tracking web service: the in-memory store, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace AvlServer
{
    public sealed record Session(JsonObject User, string Org);

    public sealed class Store
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Every table of seed.json; writes change it in place. In the seed, "day": n (with
        /// "time") becomes "at" and "xDay": n becomes "x": dates n days from the load day.</summary>
        public readonly JsonObject Data;
        /// <summary>Mails the service "sent" (OTP mails), newest last.</summary>
        public readonly List<string> Outbox = new List<string>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public Store(string seedPath)
        {
            Data = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
            Dates(Data);
            // A subscription becomes paid only through MarkPaid; nothing in the seed can set it.
            foreach (var u in All("users"))
                foreach (var s in u["subscriptions"].AsArray()) s.AsObject().Remove("paid");
        }

        void Dates(JsonNode n)
        {
            if (n is JsonArray a) { foreach (var x in a) Dates(x); return; }
            if (n is not JsonObject o) return;
            foreach (var (k, v) in o.ToList())
            {
                if (k == "day")
                {
                    var t = DateTime.Today.AddDays((int)v) + TimeSpan.Parse((string)o["time"] ?? "00:00", Inv);
                    o.Remove("day"); o.Remove("time"); o["at"] = Iso(t);
                }
                else if (k.EndsWith("Day") && v is JsonValue) { o.Remove(k); o[k[..^3]] = Iso(DateTime.Today.AddDays((int)v)); }
                else Dates(v);
            }
        }

        public IEnumerable<JsonObject> All(string table) => Data[table].AsArray().Select(n => n.AsObject());

        public JsonObject UserByName(string uname) =>
            All("users").FirstOrDefault(u => string.Equals((string)u["user"]["uname"], uname?.Trim(), StringComparison.OrdinalIgnoreCase));

        public string NewSession(JsonObject user, string org)
        {
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = new Session(user, org);
            return token;
        }

        public Session SessionOf(string token) => token != null && sessions.TryGetValue(token, out var s) ? s : null;

        /// <summary>For tests only: from now on card payments of the user's own subscriptions are
        /// accepted (and mark them paid); otherwise every payment is declined.</summary>
        public bool PaymentsAccepted { get; private set; }

        public void AcceptPayments() => PaymentsAccepted = true;

        /// <summary>For tests only: marks a subscription paid for a year from today.</summary>
        public void MarkPaid(string subscriptionId)
        {
            lock (this)
                foreach (var u in All("users"))
                    foreach (var s in u["subscriptions"].AsArray().Select(x => x.AsObject()).Where(x => (string)x["subscriptionId"] == subscriptionId))
                    { s["paid"] = true; s["end"] = Iso(DateTime.Today.AddYears(1)); }
        }

        /// <summary>A new id for a row of <paramref name="table"/>; ids are read back as long.</summary>
        public long NextId(string table) => All(table).Select(r => (long?)r["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;

        public static string Iso(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss", Inv);
        public static DateTime At(JsonNode n, string key = "at") => DateTime.Parse((string)n[key], Inv);
        public static string Fmt(DateTime t, string f) => t.ToString(f, Inv);

        /// <summary>Reads a date the client wrote: d/M/yyyy [H:m:s], yyyy-MM-dd [HH:mm:ss].</summary>
        public static DateTime? Date(string s)
        {
            string[] f = { "d/M/yyyy H:m:s", "d/M/yyyy", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss" };
            return DateTime.TryParseExact(s?.Trim(), f, Inv, DateTimeStyles.None, out var d) ? d : null;
        }

        /// <summary>True when the client echoed <paramref name="t"/> back as <paramref name="s"/>
        /// (a DateTime it printed with its own culture, or one of the formats of Date).</summary>
        public static bool Same(DateTime t, string s) =>
            t.ToString(Inv) == s?.Trim() || t.ToString(CultureInfo.CurrentCulture) == s?.Trim() || Date(s) == t;

        public static double Num(string s) =>
            double.TryParse(s?.Trim(), NumberStyles.Float, Inv, out var d) ? d
            : double.TryParse(s?.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : 0;
    }
}
