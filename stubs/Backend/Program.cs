// Stand-in for the app's own backend (Settings.Url, .../api/v1): an in-memory server on 127.0.0.1.
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080 --trips stubs/Backend/trips.json
// (or --port 5080; without either it listens on http://127.0.0.1:5080).
using Backend;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
if (string.IsNullOrEmpty(app.Configuration["urls"])) app.Urls.Add($"http://127.0.0.1:{app.Configuration["port"] ?? "5080"}");

var store = new Store();
if (app.Configuration["trips"] is { Length: > 0 } trips) store.LoadTrips(File.ReadAllText(trips));
var api = new Api(store);

app.MapPost("/api/v1/account/{name}", api.Account);
app.MapPost("/api/v1/driver/{name}", api.Driver);
app.MapPost("/api/v1/triporder/{name}", api.TripOrder);
app.Map("/api/{**path}", api.Entity);
app.MapGet("/files/{key}", api.PublicFile);
app.Run();
