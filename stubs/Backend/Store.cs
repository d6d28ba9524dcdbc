// Stand-in for the app's own backend: the data (drivers, tokens, one generic store for every entity type, deletions, trips from the start file),
// in memory, or kept in the store file given at start.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Backend;

/// <summary>
/// Holds all server data, which callers guard with Gate: drivers, tokens, one id-keyed record map
/// per entity type, a deletion log and the last id per type. A driver sees a record he owns, and
/// everyone sees a record with neither owner nor OwnerLogin. A record with only an OwnerLogin is
/// hidden until Bind, run by AddUser, gives it to the driver with that login. Add keeps a positive
/// id that is not taken and otherwise issues last id + 1. With ids 3 and 7 stored, an item without
/// an id gets 8, while one sent as 5 keeps 5. Canon keeps only the letters and digits of a segment,
/// lowercased, then matches a type name, its plural form or a wrapper key. Zone reads an offset of
/// at most 14 as hours and anything larger as minutes, so -5 and -300 name the same zone. Status
/// gives 3 when the driver has no events. Load replays the saved drivers through AddUser, which
/// also rebinds their trips. Save writes only when the serialized text differs from the last text
/// written.
/// </summary>
sealed class User
{
    public int Id;
    public string Login, Password, FirstName, LastName, Email, FacebookId, TimeZoneName, WeekBegin = "Monday", VersionCode;
    public string SignaturePath, DeviceId, NotificationToken;
    public int? TimeZoneKey;
    public int TimeZoneOffset, DutyCycleRuleId = 1;
    public bool AutoChangeStatus, LogsEnabled = true, JustRegistered, Online;
    public double? Latitude, Longitude;
    public DateTime RegistrationDate = DateTime.UtcNow;
    public byte[] Signature;
}

/// <summary>One stored entity: its JSON as the app sent it, its owner (null: seen by all), and when it last changed.</summary>
sealed class Rec
{
    public JsonObject Item;
    public int? Owner;
    public string OwnerLogin;
    public DateTime Stamp;
    public byte[] File;
    public string FileType;
    public readonly List<string> SharedWith = new();
    public int Id => Item.Int("Id") ?? 0;
}

sealed class Store
{
    public const string LogHeaders = "LogHeaders", LogEvents = "LogEvents", Dvir = "DVIR", TripOrders = "TripOrders",
        TripStops = "TripStops", Pois = "Pois", TripCheckins = "TripCheckins", Documents = "Documents", Images = "Images",
        DriverLocations = "DriverLocations", DriverCompanies = "DriverCompanies", Messages = "Messages";

    // entity type → JSON keys of its index (plural) and item (singular) wrappers
    static readonly Dictionary<string, (string Many, string One)> Keys = new(StringComparer.OrdinalIgnoreCase)
    {
        [LogHeaders] = ("logHeaders", "logHeader"), [LogEvents] = ("logEvents", "logEvent"), [Dvir] = ("dvirs", "dvir"),
        [TripOrders] = ("tripOrders", "tripOrder"), [TripStops] = ("tripStops", "tripStop"), [Pois] = ("pois", "poi"),
        [TripCheckins] = ("tripCheckins", "tripCheckin"), [Documents] = ("documents", "document"), [Images] = ("images", "image"),
        [DriverLocations] = ("locations", "location"), [DriverCompanies] = ("driverCompanies", "driverCompany"),
        [Messages] = ("messages", "message")
    };

    public readonly object Gate = new();
    public readonly List<User> Users = new();
    readonly Dictionary<string, User> _tokens = new();
    readonly Dictionary<string, Dictionary<int, Rec>> _types = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, List<(int Id, int? Owner, DateTime At)>> _deleted = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, int> _lastId = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, (string Type, int Id)> PublicFiles = new();
    int _lastUserId;

    #region types and keys

    /// <summary>The entity type a URL segment names ("logEvents", "log-events", "dvir", "Poi"...).</summary>
    public static string Canon(string segment)
    {
        var s = new string(segment.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        foreach (var k in Keys.Keys)
        {
            var n = k.ToLowerInvariant();
            if (s == n || s + "s" == n || s == Keys[k].Many.ToLowerInvariant()) return k;
        }
        return s switch
        {
            "dvirs" or "vehicleinspection" or "vehicleinspections" => Dvir,
            "dailylogheaders" or "dailylogheader" => LogHeaders,
            "checkins" or "checkin" => TripCheckins,
            "poi" or "pointsofinterest" => Pois,
            _ => segment
        };
    }

    public static string Many(string type) => Keys.TryGetValue(type, out var k) ? k.Many : char.ToLowerInvariant(type[0]) + type[1..];

    public static string One(string type) => Keys.TryGetValue(type, out var k) ? k.One : Many(type).TrimEnd('s');

    #endregion

    #region drivers and tokens

    public User ByLogin(string login) => string.IsNullOrWhiteSpace(login) ? null :
        Users.FirstOrDefault(u => string.Equals(u.Login, login.Trim(), StringComparison.OrdinalIgnoreCase));

    public User ByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null :
        Users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

    public User ByToken(string token) => token != null && _tokens.TryGetValue(token, out var u) ? u : null;

    public string NewToken(User u)
    {
        var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        _tokens[token] = u;
        return token;
    }

    public User AddUser(User u)
    {
        u.Id = u.Id > 0 ? u.Id : _lastUserId + 1;
        _lastUserId = Math.Max(_lastUserId, u.Id);
        Users.Add(u);
        Bind(u);
        return u;
    }

    /// <summary>Hands the driver the trips and fleet memberships the dispatcher gave to his login.</summary>
    public void Bind(User u)
    {
        foreach (var type in new[] { TripOrders, TripStops, DriverCompanies })
            foreach (var r in Of(type).Where(r => r.Owner == null && !string.IsNullOrEmpty(r.OwnerLogin)
                                                  && string.Equals(r.OwnerLogin, u.Login, StringComparison.OrdinalIgnoreCase)))
            {
                r.Owner = u.Id;
                r.OwnerLogin = null;
                r.Stamp = DateTime.UtcNow;
                if (type != TripStops) r.Item["DriverId"] = u.Id;
            }
    }

    #endregion

    #region entities

    public IEnumerable<Rec> Of(string type) => _types.TryGetValue(type, out var d) ? d.Values : Enumerable.Empty<Rec>();

    public static bool Sees(User u, Rec r) => r.Owner == u.Id || (r.Owner == null && r.OwnerLogin == null);

    public IEnumerable<Rec> Visible(string type, User u) => Of(type).Where(r => Sees(u, r)).OrderBy(r => r.Id);

    public Rec Find(string type, int id, User u) =>
        _types.TryGetValue(type, out var d) && d.TryGetValue(id, out var r) && (u == null || Sees(u, r)) ? r : null;

    public Rec Add(string type, JsonObject item, int? owner, string ownerLogin = null)
    {
        var d = _types.TryGetValue(type, out var x) ? x : _types[type] = new Dictionary<int, Rec>();
        var id = item.Int("Id") ?? 0;
        if (id <= 0 || d.ContainsKey(id)) id = (_lastId.TryGetValue(type, out var last) ? last : 0) + 1;
        _lastId[type] = Math.Max(id, _lastId.TryGetValue(type, out var l) ? l : 0);
        item["Id"] = id;
        if (item.Date("Created") is not DateTime c || c == default) item["Created"] = Json.Iso(DateTime.UtcNow);
        var r = new Rec { Item = item, Owner = owner, OwnerLogin = ownerLogin, Stamp = DateTime.UtcNow };
        d[id] = r;
        return r;
    }

    /// <summary>Writes the given fields over the stored ones (the id stays the server's).</summary>
    public static void Merge(Rec r, JsonObject fields)
    {
        foreach (var (k, v) in fields.ToList())
            if (!string.Equals(k, "Id", StringComparison.OrdinalIgnoreCase)) r.Item[k] = Json.Copy(v);
        r.Stamp = DateTime.UtcNow;
    }

    public void Remove(string type, Rec r)
    {
        _types[type].Remove(r.Id);
        var list = _deleted.TryGetValue(type, out var x) ? x : _deleted[type] = new();
        list.Add((r.Id, r.Owner, DateTime.UtcNow));
    }

    public IEnumerable<int> DeletedSince(string type, User u, DateTime? since) =>
        (_deleted.TryGetValue(type, out var x) ? x : new())
        .Where(d => (d.Owner == null || d.Owner == u.Id) && (since == null || d.At >= since)).Select(d => d.Id);

    #endregion

    #region driver's days

    /// <summary>The driver's home time zone: his Olson name, else the offset the app sends (hours, or minutes when large).</summary>
    public static TimeZoneInfo Zone(User u, int? offset)
    {
        if (!string.IsNullOrEmpty(u.TimeZoneName) && TimeZoneInfo.TryFindSystemTimeZoneById(u.TimeZoneName, out var tz)) return tz;
        var o = offset ?? u.TimeZoneOffset;
        var span = Math.Abs(o) <= 14 ? TimeSpan.FromHours(o) : TimeSpan.FromMinutes(o);
        return TimeZoneInfo.CreateCustomTimeZone("home", span, "home", "home");
    }

    /// <summary>The driver's duty events in home time, oldest first.</summary>
    public List<(DateTime Local, JsonObject Event)> Events(User u, TimeZoneInfo zone) =>
        Visible(LogEvents, u)
            .Select(r => (Started: r.Item.Date("Started") ?? r.Item.Date("Created"), r.Item))
            .Where(x => x.Started != null)
            .Select(x => (TimeZoneInfo.ConvertTimeFromUtc(Json.Utc(x.Started.Value), zone), x.Item))
            .OrderBy(x => x.Item1).ToList();

    /// <summary>The events of one home day, led by the status the day began in.</summary>
    public List<(DateTime Local, JsonObject Event)> Day(User u, TimeZoneInfo zone, DateTime day)
    {
        var all = Events(u, zone);
        var result = all.Where(x => x.Local < day.Date).TakeLast(1).ToList();
        result.AddRange(all.Where(x => x.Local >= day.Date && x.Local < day.Date.AddDays(1)));
        return result;
    }

    public Rec Header(User u, DateTime day) =>
        Visible(LogHeaders, u).Where(r => r.Item.Date("Date")?.Date == day.Date).OrderByDescending(r => r.Stamp).FirstOrDefault();

    public int Status(User u) =>
        Visible(LogEvents, u).OrderBy(r => r.Item.Date("Started") is DateTime d ? Json.Utc(d) : DateTime.MinValue)
            .Select(r => r.Item.Int("Status")).LastOrDefault() ?? 3;

    #endregion

    #region store file

    /// <summary>What the store file keeps: the drivers, their tokens (by driver id), the entities, the deletions and the ids.</summary>
    sealed class Saved
    {
        public List<User> Users;
        public Dictionary<string, int> Tokens;
        public Dictionary<string, List<Rec>> Types;
        public Dictionary<string, List<(int Id, int? Owner, DateTime At)>> Deleted;
        public Dictionary<string, int> LastId;
        public Dictionary<string, (string Type, int Id)> PublicFiles;
    }

    static readonly JsonSerializerOptions FileOptions = new()
    {
        IncludeFields = true, PropertyNameCaseInsensitive = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
    };

    string _file, _written;

    /// <summary>Keeps the data in the file from now on (none: in memory only); tells whether the file was there to load.</summary>
    public bool Load(string file)
    {
        _file = file;
        if (file == null || !File.Exists(file)) return false;
        var saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), FileOptions);
        foreach (var u in saved.Users) AddUser(u);
        foreach (var (token, id) in saved.Tokens) _tokens[token] = Users.First(u => u.Id == id);
        foreach (var (type, recs) in saved.Types) _types[type] = recs.ToDictionary(r => r.Id);
        foreach (var (type, list) in saved.Deleted) _deleted[type] = list;
        foreach (var (type, id) in saved.LastId) _lastId[type] = id;
        foreach (var (key, f) in saved.PublicFiles) PublicFiles[key] = f;
        return true;
    }

    /// <summary>Writes the data to the file when it changed: to a new file first, that then takes the old one's place.</summary>
    public void Save()
    {
        if (_file == null) return;
        lock (Gate)
        {
            var text = JsonSerializer.Serialize(new Saved
            {
                Users = Users, Tokens = _tokens.ToDictionary(t => t.Key, t => t.Value.Id),
                Types = _types.ToDictionary(t => t.Key, t => t.Value.Values.ToList()), Deleted = _deleted, LastId = _lastId, PublicFiles = PublicFiles
            }, FileOptions);
            if (text == _written) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
            File.WriteAllText(_file + ".tmp", text);
            File.Move(_file + ".tmp", _file, true);
            _written = text;
        }
    }

    #endregion

    #region trips file

    /// <summary>Loads the dispatcher's data: {Drivers, Pois, DriverCompanies, TripOrders (with TripStops)}; a driver is named by DriverId or DriverLogin.</summary>
    public void LoadTrips(string text)
    {
        var root = Json.Parse(text) as JsonObject ?? throw new InvalidDataException("The trips file holds no JSON object.");
        IEnumerable<JsonObject> List(string name) => (root.P(name) as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(o => (JsonObject)Json.Copy(o));
        foreach (var d in List("Drivers"))
            AddUser(new User
            {
                Id = d.Int("Id") ?? 0, Login = d.Str("Login"), Password = d.Str("Password"), FirstName = d.Str("FirstName"),
                LastName = d.Str("LastName"), Email = d.Str("Email") ?? d.Str("Login"), TimeZoneName = d.Str("TimeZoneId"),
                RegistrationDate = d.Date("RegistrationDate") ?? DateTime.UtcNow
            });
        foreach (var p in List("Pois")) Add(Pois, p, null);
        foreach (var c in List("DriverCompanies")) Assign(DriverCompanies, c);
        foreach (var trip in List("TripOrders"))
        {
            var stops = trip.P("TripStops") as JsonArray ?? new JsonArray();
            trip.Remove("TripStops");
            var r = Assign(TripOrders, trip);
            foreach (var stop in stops.OfType<JsonObject>().Select(s => (JsonObject)Json.Copy(s)))
            {
                stop["TripId"] = r.Id;
                Add(TripStops, stop, r.Owner, r.OwnerLogin);
            }
        }
    }

    /// <summary>Stores an item the dispatcher gave to a driver; one given to nobody stays with the dispatcher.</summary>
    Rec Assign(string type, JsonObject item)
    {
        var login = item.Str("DriverLogin");
        item.Remove("DriverLogin");
        var owner = item.Int("DriverId") ?? ByLogin(login)?.Id;
        if (owner != null) item["DriverId"] = owner;
        return Add(type, item, owner, owner == null ? login ?? "" : null);
    }

    #endregion
}
