// Part of the stand-in for the tracking web service: sign-in, account, password reset, plans and countries.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;

namespace AvlServer
{
    static class Login
    {
        public static void Map(WebApplication app)
        {
            app.On("/mobile_login_role_v1", r => SignIn(r, r.Q("username"), r.Q("password"), null), auth: false);
            app.On("/mobile_global_login", r => SignIn(r, r.Q("username"), r.Http.Request.Headers["psToken"].ToString(), r.Q("accountOrgCode")), auth: false);
            app.On("/mobile_verify_username", r => r.Store.UserByName(r.Q("username")) != null ? "S" : "E", auth: false);
            app.On("/getUserInfoByUserNameMobile", UserInfo, auth: false);
            app.On("/mobile_getVersionInfo_lang_v1", r => r.Store.Data["version"].DeepClone(), auth: false);
            app.On("/mobile_getcountrylist_v1", r => new JsonObject { ["countrylist"] = r.Store.Data["countries"].DeepClone() }, auth: false);
            app.On("/mobile_signupforfree_v1", SignUp, auth: false);

            app.On("/generateOTPTokenForPwd", r =>
            {
                var otp = (JsonObject)r.Store.Data["otpMail"].DeepClone();
                int code = Random.Shared.Next(1000, 10000);
                r.User["otp"] = code;
                otp["otp"] = code;
                return otp;
            });
            app.On("/pwdOtpsendEmail", r =>
            {
                r.Store.Outbox.Add($"To: {r.User["user"]["email"]}\nFrom: {r.Q("fromEmail")}\nName: {r.Q("firstname")}\n{r.Q("msg")}");
                // The service's console is the mailbox a person reads the OTP from.
                Console.WriteLine("Mail sent:\n" + r.Store.Outbox[^1]);
                return "S";
            });
            // Any non-empty reply counts as verified on the client, so a wrong code answers "".
            app.On("/otpVerifyResetPassword", r =>
            {
                if (r.User["otp"] == null || r.User["otp"].ToString() != r.Q("otpin").Trim()) return "";
                r.User.Remove("otp");
                r.User["otpVerified"] = true;
                return "S";
            });
            app.On("/resetPasswordMobile", r =>
            {
                if ((bool?)r.User["otpVerified"] != true) return "";
                if (r.Q("newPwd").Length < 6) return "E";
                r.User["password"] = r.Q("newPwd");
                r.User.Remove("otpVerified");
                return "S";
            });

            app.On("/mobile_updatePushNotificationKey_v1", r => { r.User["pushKey"] = r.Q("key"); return "S"; });
            app.On("/mobile_removePushNotificationKey_v1", r => { r.User["pushKey"] = ""; return "S"; });
            app.On("/mobile_getusercurrency_v1", r =>
            {
                var c = Country(r, (string)r.User["user"]["countryCode"]);
                return c == null ? null : new { currencyCode = (string)c["currencyCode"], currencyName = (string)c["currencyName"], currencySymbol = (string)c["currencySymbol"] };
            });
            app.On("/mobile_sendFeedback_v1", r =>
            {
                r.Store.Data["feedback"].AsArray().Add(new JsonObject
                { ["from"] = r.Q("from"), ["fname"] = r.Q("fname"), ["msg"] = r.Q("msg"), ["at"] = Store.Iso(DateTime.Now) });
                return "S";
            });
            app.On("/mobile_getAdminError", r => new JsonObject());
            app.On("/user/getStaffImage", r => new { status = (string)r.Store.Data["staffImages"][r.Q("hrCode")] ?? "" });

            app.On("/mobile_getUserPlans_v2", r => Plans(r));
            app.On("/mobile_getUserSubscriptionCountries", r => Plans(r));
            app.On("/mobile_setPlan", r => SetPlan(r, p => p["countryId"].ToString() == r.Q("countryId") && p["servicePlanId"].ToString() == r.Q("servicePlanId")));
            app.On("/mobile_switchCountry", r => SetPlan(r, p => (string)p["countryCode"] == r.Q("countryCode")));
        }

        /// <summary>Wrong user or password: an empty reply, which the clients read as a failed sign-in. A user of several
        /// organisations who names none of them gets only org_unit, to pick one. org_unit shows
        /// each organisation's previous sign-in.</summary>
        static object SignIn(Req r, string uname, string password, string org)
        {
            var u = r.Store.UserByName(uname);
            if (u == null || (string)u["password"] != password) return "";
            var orgs = u["orgs"].AsArray().Select(o => (string)o).ToList();
            if (!orgs.Contains(org))
            {
                if (org != null && orgs.Count > 1) return new JsonObject { ["org_unit"] = Orgs(r, u) };
                org = orgs[0];
            }
            var orgList = Orgs(r, u);
            var logins = u["logins"] as JsonObject ?? (JsonObject)(u["logins"] = new JsonObject());
            logins[org] = Store.Fmt(DateTime.Now, "dd-MMM-yyyy hh:mm tt");
            var subs = Payments.Subscriptions(r.Store, u);
            int paid = subs.Count(s => (string)s["expStatus"] == "N");
            var user = (JsonObject)u["user"].DeepClone();
            user["dburl"] = org;
            user["orgName"] = (string)r.Store.All("orgs").First(o => (string)o["account_org_code"] == org)["org_unit_name"];
            user["vtCount"] = r.Store.All("vehicles").Count(v => (string)v["org"] == org);
            user["validSubscription"] = paid;
            user["hasvalidSubscription"] = paid > 0 ? "Y" : "N";
            return new JsonObject
            {
                ["user"] = user,
                ["subscriptions"] = new JsonArray(subs.ToArray<JsonNode>()),
                ["assignedPrivileges"] = r.Store.Data["privileges"].DeepClone(),
                ["assignedSubPrivileges"] = new JsonArray(),
                ["org_unit"] = orgList,
                ["pvtToken"] = r.Store.NewSession(u, org),
            };
        }

        static JsonArray Orgs(Req r, JsonObject u) => new JsonArray(u["orgs"].AsArray().Select(code =>
        {
            var o = (JsonObject)r.Store.All("orgs").First(x => (string)x["account_org_code"] == (string)code).DeepClone();
            o["account_user"] = (string)u["user"]["uname"];
            o["loginDateDisplay"] = (string)u["logins"]?[(string)code] ?? "";
            o["selected"] = false;
            return (JsonNode)o;
        }).ToArray());

        static object UserInfo(Req r)
        {
            var u = r.Store.UserByName(r.Q("userName"));
            if (u == null) return new JsonObject { ["user"] = null };
            var p = u["user"];
            string org = (string)u["orgs"][0];
            return new JsonObject
            {
                ["user"] = new JsonObject
                {
                    ["user_id"] = (string)p["userId"], ["first_name"] = (string)p["fname"], ["email"] = (string)p["email"], ["mobile"] = (string)p["mob"],
                    ["isd_code_mobile"] = (string)Country(r, (string)p["countryCode"])?["isdCode"], ["mobile_verified"] = (string)p["mobv"], ["mobile_alert_enabled"] = "Y",
                    ["email_verified"] = (string)p["emailv"], ["email_alert_enabled"] = "Y", ["dbUrl"] = org, ["pvtToken"] = r.Store.NewSession(u, org), ["type"] = (string)p["utype"],
                }
            };
        }

        static object SignUp(Req r)
        {
            string uname = r.Q("userName").Trim();
            if (uname == "" || r.Q("passWord").Length < 6 || r.Store.UserByName(uname) != null) return "E";
            var c = r.Store.All("countries").FirstOrDefault(x => x["countryId"].ToString() == r.Q("countryId"));
            string id = (r.Store.All("users").Max(u => int.Parse((string)u["user"]["userId"])) + 1).ToString(), org = "ORG" + id;
            r.Store.Data["orgs"].AsArray().Add(new JsonObject { ["account_org_code"] = org, ["org_unit_code"] = "U" + id, ["org_unit_name"] = r.Q("firstName") });
            r.Store.Data["users"].AsArray().Add(new JsonObject
            {
                ["password"] = r.Q("passWord"), ["orgs"] = new JsonArray(org), ["pushKey"] = "", ["subscriptions"] = new JsonArray(),
                ["user"] = new JsonObject
                {
                    ["userId"] = id, ["uname"] = uname, ["email"] = r.Q("email"), ["emailv"] = "N", ["mob"] = r.Q("mobileNumber"), ["mobv"] = "N", ["fname"] = r.Q("firstName"),
                    ["lname"] = r.Q("lastName"), ["cntryid"] = r.Q("countryId"), ["uStatus"] = "A", ["vtplanCd"] = 1, ["vtcntryCd"] = (int?)c?["countryId"] ?? 0, ["utype"] = "C",
                    ["role"] = "U", ["countryCode"] = (string)c?["countryCodeAlpha2"],
                },
            });
            return "S";
        }

        static JsonObject Country(Req r, string code) => r.Store.All("countries").FirstOrDefault(c => (string)c["countryCodeAlpha2"] == code);

        /// <summary>The user's plans: one MyPlans per plan and country among the subscriptions.</summary>
        static JsonArray Plans(Req r)
        {
            var u = r.User["user"];
            return new JsonArray(r.User["subscriptions"].AsArray().GroupBy(s => (string)s["countryId"] + "/" + (string)s["servicePlanId"]).Select(g =>
            {
                var s = g.First();
                int plan = int.Parse((string)s["servicePlanId"]), country = int.Parse((string)s["countryId"]);
                return (JsonNode)new JsonObject
                {
                    ["plan"] = (string)s["plan"], ["servicePlanId"] = plan, ["countryId"] = country, ["serviceId"] = int.Parse((string)s["serviceId"]),
                    ["country"] = (string)s["country"], ["countryCode"] = (string)r.Store.All("countries").First(c => (int)c["countryId"] == country)["countryCodeAlpha2"],
                    ["selected"] = plan == (int)u["vtplanCd"] && country == (int)u["vtcntryCd"],
                };
            }).ToArray());
        }

        static object SetPlan(Req r, Func<JsonNode, bool> match)
        {
            var p = Plans(r).FirstOrDefault(match);
            if (p == null) return "E";
            var u = r.User["user"];
            u["vtplanCd"] = (int)p["servicePlanId"];
            u["vtcntryCd"] = (int)p["countryId"];
            u["cntryid"] = p["countryId"].ToString();
            u["countryCode"] = (string)p["countryCode"];
            return "S";
        }
    }
}
