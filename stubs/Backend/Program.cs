// Stand-in for the app's own backend (Settings.Url, .../api/v1): a server on 127.0.0.1, its data in memory or in a store file.
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080 --trips stubs/Backend/trips.json --store data/backend.json
// (or --port 5080; without either it listens on http://127.0.0.1:5080). The store file is loaded at start and written as the
// data changes; the trips file is read only while there is no store file yet.
using Backend;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
if (string.IsNullOrEmpty(app.Configuration["urls"])) app.Urls.Add($"http://127.0.0.1:{app.Configuration["port"] ?? "5080"}");

var store = new Store();
if (!store.Load(app.Configuration["store"]) && app.Configuration["trips"] is { Length: > 0 } trips) store.LoadTrips(File.ReadAllText(trips));
var api = new Api(store);

app.Use(async (ctx, next) =>
{
    await next();
    store.Save();
});

app.MapPost("/api/v1/account/{name}", api.Account);
app.MapPost("/api/v1/driver/{name}", api.Driver);
app.MapPost("/api/v1/triporder/{name}", api.TripOrder);
app.Map("/api/{**path}", api.Entity);
app.MapGet("/files/{key}", api.PublicFile);
app.Run();
