/*
 * Runs a light sync of log events against a fake entity API that serves JSON envelopes from an
 * in-memory dictionary. The constructor binds an HttpListener to a free loopback port and starts
 * Serve on a background task. It points Settings.VersionedUrl there, registers the logged user and
 * JSON converter in Mvx, and builds the sync service over a temporary SQLite file. Each test seeds
 * the server dictionary and the local table, calls PerformLightSync, then checks both sides.
 * Dispose closes the listener, which ends Serve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Newtonsoft.Json.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.DataBase.Core;
using TELLALIX.Mobile.Core.AccessLayer.WebService;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using Xunit;

namespace TELLALIX.Mobile.Core.Tests
{
    /// <summary>
    /// Light sync of log events through the real contract and RestApi, against an entity API on 127.0.0.1.
    /// </summary>
    [Collection("Mvx container")]
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file, so SQLite opens a fresh database for each
        /// test instance.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Rows the fake server holds, keyed by Id. The test thread seeds it before syncing, and
        /// Serve reads and writes it under a lock.
        /// </summary>
        private readonly Dictionary<int, JObject> _server = new Dictionary<int, JObject>();
        private readonly LogEventDataAccess _events;
        private readonly LogEventSyncService _sync;
        /// <summary>
        /// When set, Serve answers every POST or PUT with an HttpCode 500 envelope and stores
        /// nothing.
        /// </summary>
        private bool _failWrites;

        public SyncTests()
        {
            // Binding to port 0 lets the OS choose a free port. The probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(() => Serve());
            Settings.VersionedUrl = $"http://127.0.0.1:{port}/api";

            var user = new LoggedUser(null, null) { User = new User { Id = 42, Token = "t0ken" } };
            // Mvx registrations are global, so the xUnit collection attribute keeps these tests
            // from running in parallel with others that share the container.
            Mvx.RegisterSingleton<ILoggedUser>(user);
            Mvx.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
            _events = new LogEventDataAccess(new SQLiteConnectionFactory(_file));
            var contract = new LogEventContract(new RestApi(new Version()), user);
            _sync = new LogEventSyncService(_events, contract, new Configuration());
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContext throw, and Serve returns from its
            // catch.
            _listener.Close();
            File.Delete(_file);
        }

        [Fact]
        public void LocalChangesReachTheServerAndServerRowsArriveLocally()
        {
            // Ids 500 and 501 exist on both sides. 700 exists only on the server, so it must
            // arrive locally through the GET.
            _server[500] = Row(500, "Orlando");
            _server[501] = Row(501, "Miami");
            _server[700] = Row(700, "Dispatch");
            var created = new LogEvent { Status = 1, City = "Tampa", Guid = Guid.NewGuid() };
            _events.Insert(created);
            // 500 and 501 are added as existing rows, so only the Tampa row counts as created
            // before the update and delete below.
            _events.InsertAll(new[] { new LogEvent { Id = 500, City = "Orlando" }, new LogEvent { Id = 501, City = "Miami" } }, false);
            var updated = _events.Select(500);
            updated.City = "Ocala";
            _events.Update(updated);
            _events.Delete(_events.Select(501));

            Assert.True(_sync.PerformLightSync());

            // The first POST gets Id 900, because no key is 900 or above yet (900 + 0).
            Assert.Equal("Tampa", (string)_server[900]["City"]);
            Assert.Equal("Ocala", (string)_server[500]["City"]);
            Assert.False(_server.ContainsKey(501));
            Assert.Empty(_events.SelectAllCreated().Concat(_events.SelectAllUpdated()).Concat(_events.SelectAllDeleted()));
            // The created row's local Id is gone and replaced by server Id 900, which keeps the
            // same Guid.
            Assert.Null(_events.HardSelect(created.Id));
            Assert.Equal(created.Guid, _events.Select(900).Guid);
            Assert.Null(_events.HardSelect(501));
            Assert.Equal("Dispatch", _events.Select(700).City);
        }

        [Fact]
        public void AFailedSendKeepsTheMark()
        {
            _failWrites = true;
            _events.Insert(new LogEvent { Status = 2, City = "Tampa" });

            // The POST receives HttpCode 500, so the sync reports failure.
            Assert.False(_sync.PerformLightSync());

            // The row keeps its created mark, so a later sync will send it again.
            Assert.Equal("Tampa", _events.SelectAllCreated().Single().City);
            Assert.Empty(_server);
        }

        private static JObject Row(int id, string city)
        {
            return new JObject { ["Id"] = id, ["Status"] = 1, ["City"] = city, ["Started"] = "2026-12-01T08:00:00Z" };
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var request = context.Request;
                // For "/api/v2/LogEvents/500" the split gives "", "api", "v2", "LogEvents", "500".
                // Skipping four leaves ["500"], and the collection URL leaves an empty array.
                var path = request.Url.AbsolutePath.Split('/').Skip(4).ToArray(); // after /api/v2/LogEvents
                var body = new StreamReader(request.InputStream).ReadToEnd();
                JToken result = null;
                lock (_server)
                {
                    if (request.HttpMethod == "DELETE")
                    {
                        _server.Remove(int.Parse(path[0]));
                        context.Response.StatusCode = 204;
                        context.Response.Close();
                        // A DELETE gets a bare 204 with no envelope. continue leaves the lock and
                        // waits for the next request.
                        continue;
                    }

                    if (request.HttpMethod == "GET")
                    {
                        // A GET on the collection returns every stored row. A GET with an extra
                        // segment gets an empty ids list.
                        result = path.Length == 0
                            ? new JObject { ["logEvents"] = new JArray(_server.Values) }
                            : new JObject { ["ids"] = new JArray() };
                    }
                    else if (!_failWrites)
                    {
                        var row = (JObject)JObject.Parse(body)["logEvent"];
                        if (request.HttpMethod == "POST")
                        {
                            // Gives ids 900, 901, … in order of creation, because each POST adds
                            // one key at 900 or above.
                            row["Id"] = 900 + _server.Keys.Count(k => k >= 900);
                        }

                        // PUT keeps the Id from the body, so it overwrites the row with that Id.
                        _server[(int)row["Id"]] = row;
                        result = new JObject { ["logEvent"] = row };
                    }
                }

                // A null result only happens for a refused write. It becomes an HttpCode 500
                // envelope carrying an error message.
                var envelope = result != null
                    ? new JObject { ["HttpCode"] = 200, ["Result"] = result }
                    : new JObject { ["HttpCode"] = 500, ["ErrorMessage"] = "write refused" };
                var bytes = Encoding.UTF8.GetBytes(envelope.ToString());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private class Version : IVersionInfo
        {
            public string VersionName { get; set; } = "test";
        }

        private class Configuration : IAppConfigurationService
        {
            /// <summary>
            /// Strings are kept in memory. Bool and int getters always return the caller's default,
            /// and their setters discard the value.
            /// </summary>
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

            public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var value) ? value : defaultValue;

            public void SetString(string key, string value) => _values[key] = value;

            public bool GetBool(string key, bool defaultValue) => defaultValue;

            public void SetBool(string key, bool value) { }

            public int GetInt(string key, int defaultValue) => defaultValue;

            public void SetInt(string key, int value) { }

            public int GetAppVersion() => 1;
        }
    }
}
