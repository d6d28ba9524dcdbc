// Stand-in for the app's own backend: JSON reading (case-insensitive names, the client's date forms) and the ServiceResponse envelope.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend;

/// <summary>
/// JSON helpers with case-insensitive property names. Str gives a string value as it is and any
/// other value as its JSON text, and Dbl, Int, Bool and Date parse that text. So "5" and 5 both
/// read as 5, and Int truncates 5.9 to 5. Every answer is wrapped by Envelope, and HttpFail also
/// sets the HTTP status.
/// </summary>
static class Json
{
    public static readonly JsonNodeOptions Options = new() { PropertyNameCaseInsensitive = true };
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static JsonObject Obj() => new(Options);

    public static JsonNode Parse(string text) =>
        string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, Options, new JsonDocumentOptions { AllowTrailingCommas = true });

    public static async Task<JsonNode> Body(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body, Encoding.UTF8);
        return Parse(await reader.ReadToEndAsync());
    }

    public static JsonNode P(this JsonObject o, string name) => o != null && o.TryGetPropertyValue(name, out var v) ? v : null;

    public static string Str(this JsonObject o, string name)
    {
        var v = o.P(name);
        if (v == null) return null;
        return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
    }

    public static double? Dbl(this JsonObject o, string name) =>
        double.TryParse(o.Str(name), NumberStyles.Float, Inv, out var d) ? d : null;

    public static int? Int(this JsonObject o, string name) => o.Dbl(name) is double d ? (int)d : null;

    public static bool? Bool(this JsonObject o, string name) => bool.TryParse(o.Str(name), out var b) ? b : null;

    /// <summary>A date as the client writes it: "MM/dd/yyyy" (CustomDateTimeConverter) or ISO 8601.</summary>
    public static DateTime? Date(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return null;
        if (DateTime.TryParseExact(s.Trim(), "MM/dd/yyyy", Inv, DateTimeStyles.None, out var d)) return d;
        return DateTime.TryParse(s, Inv, DateTimeStyles.RoundtripKind, out d) ? d : null;
    }

    public static DateTime? Date(this JsonObject o, string name) => Date(o.Str(name));

    public static DateTime Utc(DateTime d) => d.Kind switch
    {
        DateTimeKind.Local => d.ToUniversalTime(),
        DateTimeKind.Unspecified => DateTime.SpecifyKind(d, DateTimeKind.Utc),
        _ => d
    };

    public static string Iso(DateTime d) => d.ToString(d.Kind == DateTimeKind.Utc ? "yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'" : "yyyy-MM-dd'T'HH:mm:ss", Inv);

    public static string Day(DateTime d) => d.ToString("MM/dd/yyyy", Inv);

    public static JsonNode Copy(JsonNode n) => n == null ? null : Parse(n.ToJsonString());

    /// <summary>The envelope every JSON answer comes in: {HttpCode, ErrorMessage, ErrorField, Result}.</summary>
    public static IResult Envelope(int code, string message, string field, JsonNode result, int status = 200)
    {
        var o = new JsonObject { ["HttpCode"] = code, ["ErrorMessage"] = message, ["ErrorField"] = field, ["Result"] = result };
        return Results.Content(o.ToJsonString(), "application/json; charset=utf-8", Encoding.UTF8, status);
    }

    public static IResult Ok(JsonNode result) => Envelope(200, null, null, result);

    public static IResult Fail(int code, string message, string field = null) => Envelope(code, message, field, null);

    /// <summary>An error sent as the HTTP status itself, for the calls where the client checks the status.</summary>
    public static IResult HttpFail(int status, string message) => Envelope(status, message, null, null, status);
}
