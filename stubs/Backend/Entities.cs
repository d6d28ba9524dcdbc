// Stand-in for the app's own backend: the generic entity API (Index with since, GetDeleted, Get, Create, Update, Delete) for every entity type, with document share, image upload and public URL.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Backend;

sealed partial class Api
{
    /// <summary>
    /// Routes every /api/{path} call. Entity drops version segments and takes the first non-numeric
    /// segment as the entity type through Store.Canon. Among the later segments, the last number
    /// becomes the id and the last word the action. It then dispatches on HTTP method and action
    /// under store.Gate. Create and Update accept the item under its singular or plural key, under
    /// a sole key, or bare, and an array creates each element. Index narrows the records the user
    /// sees by each query parameter. "since" compares against the change stamp. Begin and end keys
    /// compare against the item's own date, and an end date at midnight takes in that whole day.
    /// Any other key needs a case-insensitive equal field. A documents index also returns those
    /// documents' images. Upload reads the file before taking the lock, then authenticates. It tags
    /// the bytes as PNG or JPEG from their first bytes, or as octet-stream otherwise.
    /// </summary>
    static readonly string[] BeginKeys = { "begin", "beginDate", "from", "start", "startDate", "allAfter" };
    static readonly string[] EndKeys = { "end", "endDate", "to" };
    static readonly string[] FileKeys = { "Data", "Bytes", "File", "Content" };

    /// <summary>{prefix}/{entity}[/{action}][/{id}]: the type is the first segment that is neither a version ("v2") nor a number.</summary>
    public async Task<IResult> Entity(string path, HttpContext ctx)
    {
        var segments = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries)
            .Where(s => !Regex.IsMatch(s, @"^v\d+$", RegexOptions.IgnoreCase)).ToList();
        var at = segments.FindIndex(s => !int.TryParse(s, out _));
        if (at < 0) return Json.HttpFail(404, "No such resource.");
        var type = Store.Canon(segments[at]);
        int? id = null;
        var action = "";
        foreach (var s in segments.Skip(at + 1))
            if (int.TryParse(s, out var n)) id = n;
            else action = s.ToLowerInvariant();
        var method = ctx.Request.Method.ToUpperInvariant();
        if (method == "POST" && action.Contains("upload")) return await Upload(ctx, type);
        var body = method is "POST" or "PUT" ? await Json.Body(ctx.Request) : null;
        lock (store.Gate)
        {
            var u = Auth(ctx, null);
            if (u == null) return Unauthorized();
            if (action.Contains("share")) return Share(u, type, body as JsonObject);
            if (action.Contains("url")) return PublicUrl(ctx, u, type, id ?? 0);
            return method switch
            {
                "GET" when action.Contains("deleted") => Json.Ok(new JsonObject
                {
                    ["ids"] = new JsonArray(store.DeletedSince(type, u, Since(ctx.Request.Query["since"])).Select(x => (JsonNode)x).ToArray())
                }),
                "GET" when id != null => store.Find(type, id.Value, u) is Rec r
                    ? Json.Ok(new JsonObject { [Store.One(type)] = Json.Copy(r.Item) })
                    : Json.Fail(404, $"{type} {id} not found."),
                "GET" => Index(ctx, u, type),
                "POST" when id == null || action != "update" => Create(u, type, body),
                "POST" or "PUT" => Update(u, type, id, body),
                "DELETE" => store.Find(type, id ?? 0, u) is Rec gone ? Remove(type, gone) : Json.HttpFail(404, $"{type} {id} not found."),
                _ => Json.HttpFail(405, "Method not allowed.")
            };
        }
    }

    static DateTime? Since(string value) => Json.Date(value) is DateTime d ? Json.Utc(d) : null;

    IResult Remove(string type, Rec r)
    {
        store.Remove(type, r);
        return Results.NoContent();
    }

    static DateTime? When(JsonObject item) =>
        item.Date("Date") ?? item.Date("Started") ?? item.Date("CreatedAt") ?? item.Date("Created");

    IResult Index(HttpContext ctx, User u, string type)
    {
        var recs = store.Visible(type, u);
        foreach (var (key, values) in ctx.Request.Query)
        {
            var value = values.ToString();
            var bound = Json.Date(value);
            if (key.Equals("since", StringComparison.OrdinalIgnoreCase))
                recs = Since(value) is DateTime since ? recs.Where(r => r.Stamp >= since) : recs;
            else if (BeginKeys.Contains(key, StringComparer.OrdinalIgnoreCase) && bound != null)
                recs = recs.Where(r => When(r.Item) >= bound);
            else if (EndKeys.Contains(key, StringComparer.OrdinalIgnoreCase) && bound is DateTime end)
                recs = recs.Where(r => end.TimeOfDay == TimeSpan.Zero ? When(r.Item) < end.AddDays(1) : When(r.Item) <= end);
            else
                recs = recs.Where(r => string.Equals(r.Item.Str(key), value, StringComparison.OrdinalIgnoreCase));
        }
        var list = recs.ToList();
        var result = new JsonObject { [Store.Many(type)] = new JsonArray(list.Select(r => Json.Copy(r.Item)).ToArray()) };
        if (type == Store.Documents)
        {
            var ids = list.Select(r => r.Id).ToHashSet();
            result[Store.Many(Store.Images)] = new JsonArray(store.Visible(Store.Images, u)
                .Where(i => ids.Contains(i.Item.Int("DocumentId") ?? 0)).Select(i => Json.Copy(i.Item)).ToArray());
        }
        return Json.Ok(result);
    }

    /// <summary>The item a body carries: under the type's wrapper key, under a body's only key, or the body itself.</summary>
    static (string Key, JsonNode Value) Unwrap(string type, JsonNode body)
    {
        if (body is not JsonObject o) return (Store.One(type), body);
        if (o.P(Store.One(type)) is JsonNode one) return (Store.One(type), one);
        if (o.P(Store.Many(type)) is JsonNode many) return (Store.Many(type), many);
        if (o.Count == 1 && o.First().Value is JsonObject or JsonArray) return (o.First().Key, o.First().Value);
        return (Store.One(type), o);
    }

    IResult Create(User u, string type, JsonNode body)
    {
        var (key, value) = Unwrap(type, body);
        if (value is JsonArray list)
            return Json.Ok(new JsonObject { [key] = new JsonArray(list.OfType<JsonObject>().Select(i => Json.Copy(CreateOne(u, type, i).Item)).ToArray()) });
        if (value is not JsonObject item) return Json.Fail(400, $"No {Store.One(type)} to create.");
        return Json.Ok(new JsonObject { [key] = Json.Copy(CreateOne(u, type, item).Item) });
    }

    /// <summary>Stores a new item under a new id; an item sent again (same Guid), or a DVIR for a day that has one, is answered with the stored one.</summary>
    Rec CreateOne(User u, string type, JsonObject item)
    {
        var guid = item.Str("Guid");
        var same = string.IsNullOrEmpty(guid) ? null : store.Visible(type, u)
            .FirstOrDefault(r => r.Owner == u.Id && string.Equals(r.Item.Str("Guid"), guid, StringComparison.OrdinalIgnoreCase));
        if (same != null) return same;
        var copy = (JsonObject)Json.Copy(item);
        copy.Remove("Id");
        if (type == Store.Dvir && item.Date("Date") is DateTime day && Dvir(u, day) is Rec kept)
        {
            Store.Merge(kept, copy); // one inspection a day, as AddDvir keeps them
            return kept;
        }
        return store.Add(type, copy, u.Id);
    }

    IResult Update(User u, string type, int? id, JsonNode body)
    {
        var (key, value) = Unwrap(type, body);
        if (value is not JsonObject item) return Json.Fail(400, $"No {Store.One(type)} to update.");
        var r = store.Find(type, id ?? item.Int("Id") ?? 0, u);
        if (r == null) return Json.Fail(404, $"{type} {id ?? item.Int("Id")} not found.");
        Store.Merge(r, item);
        return Json.Ok(new JsonObject { [key] = Json.Copy(r.Item) });
    }

    IResult Share(User u, string type, JsonObject body)
    {
        var email = body.Str("email");
        if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) return Json.Fail(400, "A valid email is required.", "email");
        var ids = (body.P("ids") ?? body.P("documentIds")) as JsonArray ?? new JsonArray();
        if (ids.Count == 0) return Json.Fail(400, "No documents to share.", "ids");
        var recs = new List<Rec>();
        foreach (var n in ids)
        {
            var r = int.TryParse(n?.ToJsonString().Trim('"'), out var id) ? store.Find(type, id, u) : null;
            if (r == null) return Json.Fail(404, $"{type} {n?.ToJsonString()} not found.", "ids");
            recs.Add(r);
        }
        foreach (var r in recs.Where(r => !r.SharedWith.Contains(email, StringComparer.OrdinalIgnoreCase))) r.SharedWith.Add(email.Trim());
        // the mail itself is not sent by the stand-in: it prints what it would send
        Console.WriteLine($"[mail] To: {email.Trim()}; Subject: Shared documents" + string.Concat(recs.Select(r =>
            $"{Environment.NewLine}  {r.Item.Str("DocumentType")} (pages: {store.Visible(Store.Images, u).Count(i => i.Item.Int("DocumentId") == r.Id)})")));
        return Json.Ok(true);
    }

    /// <summary>The app asks the images' URL by a document's id: the document's first page answers.</summary>
    IResult PublicUrl(HttpContext ctx, User u, string type, int id)
    {
        if (type == Store.Images)
            id = store.Visible(type, u).Where(i => i.Item.Int("DocumentId") == id).OrderBy(i => i.Item.Int("PageNumber") ?? 0).FirstOrDefault()?.Id ?? 0;
        if (store.Find(type, id, u) == null) return Json.Fail(404, $"{type} {id} not found.");
        var key = store.PublicFiles.FirstOrDefault(p => p.Value == (type, id)).Key;
        if (key == null) store.PublicFiles[key = Guid.NewGuid().ToString("N")] = (type, id);
        return Json.Ok(new JsonObject { ["imageUrl"] = $"{ctx.Request.Scheme}://{ctx.Request.Host}/files/{key}" });
    }

    public IResult PublicFile(string key)
    {
        lock (store.Gate)
            return store.PublicFiles.TryGetValue(key, out var f) && store.Find(f.Type, f.Id, null) is { File: not null } r
                ? Results.Bytes(r.File, r.FileType)
                : Json.HttpFail(404, "No such file.");
    }

    /// <summary>An image's file: multipart (fields or a JSON part, and the file part), or JSON with the bytes in base64.</summary>
    async Task<IResult> Upload(HttpContext ctx, string type)
    {
        var meta = Json.Obj();
        byte[] data = null;
        string token = null;
        if (ctx.Request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true)
        {
            var (fields, files) = await ReadMultipart(ctx.Request);
            foreach (var (k, v) in fields)
                if (v.TrimStart().StartsWith('{') && Unwrap(type, Json.Parse(v)).Value is JsonObject part)
                    foreach (var (pk, pv) in part) meta[pk] = Json.Copy(pv);
                else meta[k] = v;
            data = files.Select(f => f.Data).FirstOrDefault(d => d.Length > 0);
            token = fields.GetValueOrDefault("Token");
        }
        else if (Unwrap(type, await Json.Body(ctx.Request)).Value is JsonObject item)
        {
            meta = item;
            var encoded = FileKeys.Select(item.Str).FirstOrDefault(s => !string.IsNullOrEmpty(s));
            try { data = encoded == null ? null : Convert.FromBase64String(encoded); }
            catch (FormatException) { return Json.Fail(400, "The file is not base64.", "Data"); }
        }
        foreach (var k in FileKeys.Append("Token")) meta.Remove(k);
        lock (store.Gate)
        {
            var u = Auth(ctx, null, token);
            if (u == null) return Unauthorized();
            if (data == null) return Json.Fail(400, "No file to upload.");
            var r = meta.Int("Id") is int id && id > 0 ? store.Find(type, id, u) : null;
            if (r == null) r = CreateOne(u, type, meta);
            else Store.Merge(r, meta);
            r.File = data;
            r.FileType = data.Take(4).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) ? "image/png"
                : data.Take(2).SequenceEqual(new byte[] { 0xFF, 0xD8 }) ? "image/jpeg" : "application/octet-stream";
            return Json.Ok(new JsonObject { [Store.One(type)] = Json.Copy(r.Item) });
        }
    }
}
