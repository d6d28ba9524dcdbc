// Stand-in for the app's own backend: the account/*, driver/* and triporder/* calls under /api/v1.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace Backend;

sealed partial class Api(Store store)
{
    static readonly string[] StatusNames = { "", "Driving", "On Duty", "Off Duty", "Sleeper" };

    #region sign-in

    /// <summary>The driver of the Bearer token, else of the Token the body or form carries.</summary>
    User Auth(HttpContext ctx, JsonObject body, string formToken = null)
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        var bearer = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
        return store.ByToken(bearer) ?? store.ByToken(body.Str("Token")) ?? store.ByToken(formToken);
    }

    static IResult Unauthorized() => Json.HttpFail(401, "Authorization has been denied for this request.");

    static JsonObject Now(User u) => new() { ["Modified"] = Json.Iso(DateTime.UtcNow), ["ModifiedBy"] = u.Id };

    JsonObject LoginResult(User u, bool withPass)
    {
        var o = new JsonObject
        {
            ["userId"] = u.Id, ["token"] = store.NewToken(u), ["FirstName"] = u.FirstName, ["LastName"] = u.LastName,
            ["Login"] = u.Login, ["Email"] = u.Email, ["TimeZoneId"] = u.TimeZoneName, ["AutoChangeStatus"] = u.AutoChangeStatus,
            ["DutyCycleRuleId"] = u.DutyCycleRuleId, ["RegistrationDate"] = Json.Iso(u.RegistrationDate), ["LogsEnabled"] = u.LogsEnabled,
            ["JustRegistered"] = u.JustRegistered, ["SignaturePath"] = u.SignaturePath, ["DriverStatus"] = store.Status(u),
            ["MessageCount"] = store.Visible(Store.Messages, u).Count(), ["Pass"] = withPass ? u.Password : null
        };
        u.JustRegistered = false; // told once, on the first sign-in after sign-up
        u.Online = true;
        return o;
    }

    static void Seen(User u, JsonObject b)
    {
        u.Latitude = b.Dbl("Latitude") ?? u.Latitude;
        u.Longitude = b.Dbl("Longitude") ?? u.Longitude;
        u.VersionCode = b.Str("VersionCode") ?? u.VersionCode;
    }

    #endregion

    #region account

    public async Task<IResult> Account(string name, HttpContext ctx)
    {
        var node = await Json.Body(ctx.Request);
        var b = node as JsonObject ?? Json.Obj();
        lock (store.Gate)
            switch (name.ToLowerInvariant())
            {
                case "login":
                    var login = b.Str("Login");
                    var user = store.ByLogin(login) ?? store.ByEmail(login);
                    if (user?.Password == null || user.Password != b.Str("Password")) return Json.Fail(401, "Incorrect login or password or you are not a driver.");
                    Seen(user, b);
                    return Json.Ok(LoginResult(user, false));
                case "logoff":
                    var driver = store.Users.FirstOrDefault(u => u.Id == b.Int("DriverId"));
                    if (driver == null) return Json.Fail(404, "Driver not found.", "DriverId");
                    driver.Online = false;
                    return Json.Ok(true);
                case "driverregistration": return Register(b);
                case "changeprofile":
                    var me = Auth(ctx, b);
                    return me == null ? Unauthorized() : ChangeProfile(me, b);
                case "facebooklogin": return Facebook(b);
                case "forgotpassword":
                    var email = node is JsonValue v ? v.ToString() : b.Str("Email");
                    if (string.IsNullOrWhiteSpace(email)) return Json.Fail(400, "An email is required.", "Email");
                    // the mail itself is not sent by the stand-in: it tells whether a driver has this address
                    return (store.ByEmail(email) ?? store.ByLogin(email)) == null ? Json.Fail(404, "No driver has this email.", "Email") : Json.Ok(true);
                case "completeguestregistration": return CompleteGuest(b);
                default: return Json.HttpFail(404, $"No account call '{name}'.");
            }
    }

    IResult Register(JsonObject b)
    {
        var login = b.Str("Login")?.Trim();
        var email = b.Str("Email")?.Trim();
        var password = b.Str("Password");
        if (string.IsNullOrEmpty(login)) return Json.Fail(400, "A login is required.", "Login");
        if (string.IsNullOrEmpty(password)) return Json.Fail(400, "A password is required.", "Password");
        if (store.ByLogin(login) != null || store.ByEmail(login) != null) return Json.Fail(409, $"The login {login} is already taken.", "Login");
        if (!string.IsNullOrEmpty(email) && email != login && (store.ByEmail(email) ?? store.ByLogin(email)) != null)
            return Json.Fail(409, $"The email {email} is already registered.", "Email");
        var u = store.AddUser(new User
        {
            Login = login, Password = password, Email = email, FirstName = b.Str("FirstName"), LastName = b.Str("LastName"),
            TimeZoneOffset = b.Int("TimeZone") ?? 0, TimeZoneName = b.Str("TimeZoneName"), TimeZoneKey = b.Int("TimeZoneId"), JustRegistered = true
        });
        Seen(u, b);
        var result = LoginResult(u, false);
        u.JustRegistered = true; // the sign-in that follows the sign-up still tells it
        return Json.Ok(result);
    }

    IResult ChangeProfile(User u, JsonObject b)
    {
        if (b.Int("DriverId") is int id && id != 0 && id != u.Id) return Json.Fail(403, "A driver can change only his own profile.", "DriverId");
        u.FirstName = b.Str("FirstName") ?? u.FirstName;
        u.LastName = b.Str("LastName") ?? u.LastName;
        var pass = b.Str("Pass") ?? b.Str("Password");
        if (!string.IsNullOrEmpty(pass)) u.Password = pass;
        u.TimeZoneOffset = b.Int("TimeZone") ?? u.TimeZoneOffset;
        u.TimeZoneName = b.Str("TimeZoneName") ?? u.TimeZoneName;
        u.TimeZoneKey = b.Int("TimeZoneId") ?? u.TimeZoneKey;
        u.AutoChangeStatus = b.Bool("AutoChangeStatus") ?? u.AutoChangeStatus;
        u.DutyCycleRuleId = b.Int("DutyCycleRuleId") ?? u.DutyCycleRuleId;
        u.WeekBegin = b.Str("WeekBegin") ?? u.WeekBegin;
        u.LogsEnabled = b.Bool("LogsEnabled") ?? u.LogsEnabled;
        u.VersionCode = b.Str("VersionCode") ?? u.VersionCode;
        return Json.Ok(true);
    }

    /// <summary>Facebook sign-in is not rebuilt: the profile the app hands on is taken as it is.</summary>
    IResult Facebook(JsonObject b)
    {
        var fbId = b.Str("FacebookId");
        var email = b.Str("Email");
        if (string.IsNullOrWhiteSpace(fbId)) return Json.Fail(400, "A Facebook id is required.", "FacebookId");
        var u = store.Users.FirstOrDefault(x => x.FacebookId == fbId) ?? store.ByEmail(email) ?? store.ByLogin(email);
        if (u == null)
        {
            var login = string.IsNullOrWhiteSpace(email) ? "fb" + fbId : email;
            if (store.ByLogin(login) != null) login = "fb" + fbId;
            u = store.AddUser(new User
            {
                Login = login, Email = email, FirstName = b.Str("FirstName"), LastName = b.Str("LastName"),
                Password = Guid.NewGuid().ToString("N")[..12], JustRegistered = true
            });
        }
        u.FacebookId = fbId;
        Seen(u, b);
        return Json.Ok(LoginResult(u, true));
    }

    IResult CompleteGuest(JsonObject b)
    {
        var u = store.ByLogin(b.Str("currentLogin"));
        var newLogin = b.Str("newLogin")?.Trim();
        var password = b.Str("password");
        if (u == null) return Json.Fail(404, "No guest with this login.", "currentLogin");
        if (string.IsNullOrEmpty(newLogin)) return Json.Fail(400, "A new login is required.", "newLogin");
        if (string.IsNullOrEmpty(password)) return Json.Fail(400, "A password is required.", "password");
        var other = store.ByLogin(newLogin) ?? store.ByEmail(newLogin);
        if (other != null && other != u) return Json.Fail(400, $"The login {newLogin} is already taken.", "newLogin");
        u.Login = u.Email = newLogin;
        u.Password = password;
        store.Bind(u);
        return Json.Ok(true);
    }

    #endregion

    #region driver

    public async Task<IResult> Driver(string name, HttpContext ctx)
    {
        var n = name.ToLowerInvariant();
        if (n == "sendsignature") return await SendSignature(ctx);
        var body = await Json.Body(ctx.Request) as JsonObject ?? Json.Obj();
        var b = n == "setdevicetoken" ? body.P("viewModel") as JsonObject ?? body : body;
        lock (store.Gate)
        {
            var u = Auth(ctx, b);
            if (u == null) return Unauthorized();
            var day = b.Date("Date");
            if (day == null && n is "getdriverlogs" or "addoreditlogheader" or "getlogheaderbydate" or "signheader"
                    or "issignatureexist" or "getdvir" or "adddvir")
                return Json.Fail(400, "A date is required.", "Date");
            switch (n)
            {
                case "getdriverlogs":
                    var logs = new JsonArray();
                    foreach (var (_, e) in store.Day(u, Store.Zone(u, b.Int("TimeZone")), day.Value))
                        logs.Add(new JsonObject
                        {
                            ["Id"] = e.Int("Id"), ["Date"] = Json.Iso(Json.Utc((e.Date("Started") ?? e.Date("Created")).Value)),
                            ["DriverStatus"] = e.Int("Status"), ["City"] = e.Str("City"), ["State"] = e.Str("State"), ["Note"] = e.Str("Notes")
                        });
                    return Json.Ok(logs);
                case "addoreditlogheader": return AddOrEditLogHeader(u, b, day.Value);
                case "getlogheaderbydate":
                    var header = store.Header(u, day.Value);
                    if (header == null) return Json.Fail(404, $"No log header for {Json.Day(day.Value)}.");
                    var h = (JsonObject)Json.Copy(header.Item);
                    h["Date"] = Json.Day(day.Value);
                    h["SignLog"] = header.Item.Bool("IsSigned") ?? false;
                    h["Driver"] = new JsonObject { ["UserId"] = u.Id, ["FirstName"] = u.FirstName, ["LastName"] = u.LastName };
                    return Json.Ok(h);
                case "signheader":
                    var today = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Store.Zone(u, null)).Date;
                    if (day.Value.Date >= today) return Json.HttpFail(400, "The log of the current day cannot be signed yet.");
                    var signed = store.Header(u, day.Value);
                    if (signed == null) return Json.Fail(404, $"No log header for {Json.Day(day.Value)}.");
                    var change = Now(u);
                    change["IsSigned"] = b.Bool("SignLog") ?? true;
                    Store.Merge(signed, change);
                    return Json.Ok(true);
                case "issignatureexist":
                    return Json.Ok(new JsonObject
                    {
                        ["Header"] = store.Header(u, day.Value) == null ? 0 : 1, ["Signature"] = u.Signature == null ? 0 : 1
                    });
                case "getsignature":
                    return u.Signature == null ? Json.HttpFail(404, "No signature.") : Results.Bytes(u.Signature, "image/png");
                case "getpdf": return GetPdf(u, b);
                case "getdvir":
                    var dvir = Dvir(u, day.Value);
                    return Json.Ok(dvir != null ? Json.Copy(dvir.Item)
                        : new JsonObject { ["Id"] = -1, ["DriverId"] = u.Id, ["Date"] = Json.Iso(day.Value.Date) });
                case "adddvir": return AddDvir(u, b, day.Value);
                case "checkin": return Checkin(u, b);
                case "setdevicetoken":
                    u.DeviceId = b.Str("DeviceId") ?? u.DeviceId;
                    u.NotificationToken = b.Str("NotificationToken");
                    return Json.Ok(true);
                default: return Json.HttpFail(404, $"No driver call '{name}'.");
            }
        }
    }

    IResult AddOrEditLogHeader(User u, JsonObject b, DateTime day)
    {
        var fields = (JsonObject)Json.Copy(b);
        foreach (var k in new[] { "Id", "Token", "TimeZone", "Driver", "SignLog", "Vehicle", "Trailer", "DutyCycles" }) fields.Remove(k);
        fields["Date"] = Json.Iso(day.Date);
        fields["DriverId"] = u.Id;
        foreach (var (k, v) in Now(u)) fields[k] = Json.Copy(v);
        var r = store.Header(u, day); // one header a day: the Id the app sends may be its own row's
        if (r != null)
        {
            Store.Merge(r, fields);
            return Json.Ok(true);
        }
        fields["IsSigned"] = false;
        fields["CreatedBy"] = u.Id;
        fields["Guid"] = Guid.NewGuid().ToString();
        store.Add(Store.LogHeaders, fields, u.Id);
        return Json.Ok(true);
    }

    Rec Dvir(User u, DateTime day) =>
        store.Visible(Store.Dvir, u).Where(r => r.Item.Date("Date")?.Date == day.Date).OrderByDescending(r => r.Stamp).FirstOrDefault();

    IResult AddDvir(User u, JsonObject b, DateTime day)
    {
        var fields = (JsonObject)Json.Copy(b);
        foreach (var k in new[] { "Id", "Token", "TimeZone" }) fields.Remove(k);
        fields["Date"] = Json.Iso(day.Date);
        fields["DriverId"] = u.Id;
        var r = Dvir(u, day); // one inspection a day, as the app keeps them
        if (r != null)
        {
            foreach (var (k, v) in Now(u)) fields[k] = Json.Copy(v);
            Store.Merge(r, fields);
            return Json.Ok(true);
        }
        fields["CreatedBy"] = u.Id;
        fields["Guid"] = Guid.NewGuid().ToString();
        store.Add(Store.Dvir, fields, u.Id);
        return Json.Ok(true);
    }

    IResult Checkin(User u, JsonObject b)
    {
        var tripId = b.Int("TripId") ?? 0;
        if (tripId > 0 && store.Find(Store.TripOrders, tripId, u) == null) return Json.Fail(404, "Trip order not found.", "TripId");
        if (string.IsNullOrWhiteSpace(b.Str("Type"))) return Json.Fail(400, "A check-in type is required.", "Type");
        var created = b.Date("Created") is DateTime c && c != default ? Json.Iso(c) : Json.Iso(DateTime.UtcNow);
        store.Add(Store.TripCheckins, new JsonObject(Json.Options)
        {
            ["Guid"] = Guid.NewGuid().ToString(), ["DriverId"] = u.Id, ["TripId"] = tripId, ["Type"] = b.Str("Type"),
            ["Lat"] = b.Dbl("Latitude"), ["Long"] = b.Dbl("Longitude"), ["Accuracy"] = b.Dbl("Accuracy"), ["Notes"] = b.Str("Notes"),
            ["Created"] = created, ["CreatedBy"] = b.Int("CreatedBy") is int by && by > 0 ? by : u.Id, ["POI_Id"] = b.Int("PoiId") ?? 0
        }, u.Id);
        return Json.Ok(true);
    }

    async Task<IResult> SendSignature(HttpContext ctx)
    {
        if (!MediaTypeHeaderValue.TryParse(ctx.Request.ContentType, out var type) || type.Boundary.Length == 0)
            return Json.HttpFail(400, "A multipart body is expected.");
        var (fields, files) = await ReadMultipart(ctx.Request);
        lock (store.Gate)
        {
            var u = Auth(ctx, null, fields.GetValueOrDefault("Token"));
            if (u == null) return Unauthorized();
            var picture = files.Select(f => f.Data).FirstOrDefault(d => d.Length > 0);
            if (picture == null) return Json.Fail(400, "The signature picture is missing.", "signature");
            u.Signature = picture;
            u.SignaturePath = fields.GetValueOrDefault("Path") ?? u.SignaturePath;
            return Json.Ok(true);
        }
    }

    /// <summary>Reads every part of a multipart body; ReadFormAsync would drop a part that has no name (the signature picture).</summary>
    static async Task<(Dictionary<string, string> Fields, List<(string Name, byte[] Data, string Type)> Files)> ReadMultipart(HttpRequest request)
    {
        var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var files = new List<(string, byte[], string)>();
        var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
        var reader = new MultipartReader(boundary, request.Body);
        for (var part = await reader.ReadNextSectionAsync(); part != null; part = await reader.ReadNextSectionAsync())
        {
            using var data = new MemoryStream();
            await part.Body.CopyToAsync(data);
            ContentDispositionHeaderValue.TryParse(part.ContentDisposition, out var cd);
            var name = HeaderUtilities.RemoveQuotes(cd?.Name ?? default).Value;
            var file = cd?.FileName.Value ?? cd?.FileNameStar.Value;
            if (file == null && name != null) fields[name] = Encoding.UTF8.GetString(data.ToArray());
            else files.Add((name, data.ToArray(), part.ContentType));
        }
        return (fields, files);
    }

    IResult GetPdf(User u, JsonObject b)
    {
        var days = (b.Str("Dates") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(Json.Date).Where(d => d != null).Select(d => d.Value.Date).ToList();
        if (days.Count == 0 && b.Date("Date") is DateTime one && one.Year > 1) days.Add(one.Date);
        if (days.Count == 0) return Json.HttpFail(400, "No dates to print.");
        var zone = Store.Zone(u, b.Int("TimeZone"));
        var now = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);
        var lines = new List<string> { $"Driver's daily logs - {u.FirstName} {u.LastName} (driver {u.Id})", "" };
        foreach (var day in days.Distinct().OrderBy(d => d))
        {
            lines.Add($"Log of {Json.Day(day)}");
            var h = store.Header(u, day)?.Item;
            lines.Add(h == null ? "  No log header" :
                $"  Vehicle {h.Str("VehicleNumber")}  Trailer {h.Str("TrailerNumber")}  Carrier {h.Str("CarrierName")}  " +
                $"Odometer {h.Str("OdemeterStart")}-{h.Str("OdometerEnd")}  {(h.Bool("IsSigned") == true ? "Signed" : "Not signed")}");
            var events = store.Day(u, zone, day);
            if (events.Count == 0) lines.Add("  No duty events");
            var totals = new TimeSpan[5];
            for (var i = 0; i < events.Count; i++)
            {
                var start = events[i].Local < day ? day : events[i].Local;
                var end = i + 1 < events.Count ? events[i + 1].Local : day.AddDays(1) < now ? day.AddDays(1) : now;
                if (end < start) end = start;
                var status = Math.Clamp(events[i].Event.Int("Status") ?? 3, 1, 4);
                totals[status] += end - start;
                var place = string.Join(", ", new[] { events[i].Event.Str("City"), events[i].Event.Str("State") }.Where(x => !string.IsNullOrEmpty(x)));
                lines.Add($"  {start:HH:mm}-{(end == day.AddDays(1) ? "24:00" : end.ToString("HH:mm", CultureInfo.InvariantCulture))}  " +
                          $"{StatusNames[status],-9} {Hours(end - start)}  {place}  {events[i].Event.Str("Notes")}");
            }
            lines.Add("  Totals: " + string.Join("  ", Enumerable.Range(1, 4).Select(s => $"{StatusNames[s]} {Hours(totals[s])}")));
            lines.Add("");
        }
        return Results.Bytes(Pdf.Build(lines), "application/pdf");
    }

    static string Hours(TimeSpan t) => $"{(int)t.TotalHours:00}:{t.Minutes:00}";

    #endregion

    #region trip orders

    public async Task<IResult> TripOrder(string name, HttpContext ctx)
    {
        var b = await Json.Body(ctx.Request) as JsonObject ?? Json.Obj();
        lock (store.Gate)
        {
            var u = Auth(ctx, b);
            if (u == null) return Unauthorized();
            switch (name.ToLowerInvariant())
            {
                case "gettriporder":
                    var trip = store.Find(Store.TripOrders, b.Int("TripOrderId") ?? 0, u);
                    return trip == null ? Json.Fail(404, "Trip order not found.", "TripOrderId") : Json.Ok(TripView(trip));
                case "changestatus":
                    var r = store.Find(Store.TripOrders, b.Int("TripOrderId") ?? 0, u);
                    if (r == null) return Json.Fail(404, "Trip order not found.", "TripOrderId");
                    var status = b.Int("Status") ?? 0;
                    if (status is < 1 or > 10) return Json.Fail(400, "Unknown trip status.", "Status");
                    if (status == 3 && store.Visible(Store.TripOrders, u).Any(t => t != r && t.Item.Int("TripStatus") == 3))
                        return Json.HttpFail(400, "Another trip is already in progress.");
                    var change = Now(u);
                    change["TripStatus"] = status;
                    Store.Merge(r, change);
                    return Json.Ok(true);
                case "gettriporderlist":
                    return Json.Ok(new JsonArray(store.Visible(Store.TripOrders, u).Select(t => (JsonNode)TripView(t)).ToArray()));
                default: return Json.HttpFail(404, $"No trip order call '{name}'.");
            }
        }
    }

    /// <summary>A trip order as the dispatcher's answer has it: its stops with their places, weights as text.</summary>
    JsonObject TripView(Rec trip)
    {
        var o = (JsonObject)Json.Copy(trip.Item);
        foreach (var (from, to) in new[] { ("VechicleId", "VehicleId"), ("ThirdPartyCompanyName", "ThirdPartyCompany"), ("ThirdPartyManagerName", "ThirdPartyManager") })
            if (o.P(to) == null && o.Remove(from, out var v)) o[to] = v;
        o["TotalWeight"] = o.Str("TotalWeight");
        var stops = new JsonArray();
        foreach (var s in store.Of(Store.TripStops).Where(s => s.Item.Int("TripId") == trip.Id).OrderBy(s => s.Item.Int("Sequence") ?? 0))
        {
            var stop = (JsonObject)Json.Copy(s.Item);
            stop["StopWeight"] = stop.Str("StopWeight");
            stop["PointOfInterest"] = Json.Copy(store.Find(Store.Pois, stop.Int("PoiId") ?? 0, null)?.Item);
            stops.Add(stop);
        }
        o["TripStops"] = stops;
        return o;
    }

    #endregion
}
