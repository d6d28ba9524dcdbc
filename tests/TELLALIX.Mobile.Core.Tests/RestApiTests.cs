/*
 * Tests RestApi, and the contracts built on it, against a local HTTP listener that records the
 * last request and answers with a canned reply. The constructor registers the JSON converter and
 * points both the plain and the versioned base URL at the listener, so every call in a test goes
 * there. A reply set with Reply stays in force for all later requests until it is replaced, which
 * is why some calls below reuse the previous reply. The three tests cover the request's shape,
 * entity URLs from BuildActionForEntity, and how envelope and HTTP errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using TELLALIX.Mobile.Core.AccessLayer.WebService;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using Xunit;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.Tests
{
    /// <summary>
    /// The Settings collection keeps these tests from running in parallel with other tests that
    /// change the static Settings URLs.
    /// </summary>
    [Collection("Settings")]
    public class RestApiTests : IDisposable
    {
        private readonly Listener _server = new Listener();
        /// <summary>
        /// VersionInfo supplies the version name that ends the user agent.
        /// </summary>
        private readonly RestApi _api = new RestApi(new VersionInfo());

        public RestApiTests()
        {
            Mvx.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
            Settings.Url = _server.Root + "/api/v1";
            Settings.VersionedUrl = _server.Root + "/api";
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public void PostsSendJsonOrFormsWithTheAppNameAndReadTheResult()
        {
            _server.Reply(200, "{\"HttpCode\":200,\"Result\":{\"userId\":7,\"token\":\"abc\"}}");
            var login = new AccountContract(_api).Login(new LogIn { Login = "driver", Password = "pw" });
            Assert.Equal(7, login.userId);
            Assert.Equal("abc", login.token);
            Assert.Equal("POST /api/v1/account/login", _server.Line);
            Assert.Contains("\"Login\":\"driver\"", _server.Body);
            // Login sends JSON and no Authorization header, since there is no token yet.
            Assert.StartsWith("application/json", _server.ContentType);
            Assert.Equal("BelraNia Android 2.1", _server.UserAgent);
            Assert.Null(_server.Authorization);

            // SendSignature still gets the login reply set above; an envelope HttpCode of 200 is
            // enough for true.
            Assert.True(new DriverContract(_api).SendSignature(7, "abc", new byte[] { 1, 2 }, "0,0;5,5"));
            Assert.Equal("POST /api/v1/driver/SendSignature", _server.Line);
            Assert.StartsWith("multipart/form-data", _server.ContentType);
            // The picture goes as a multipart file part and the points as a form field, with the
            // token sent as a bearer header.
            Assert.Contains("Content-Disposition: signature; filename=Signature.png", _server.Body);
            Assert.Contains("name=Path", _server.Body);
            Assert.Equal("Bearer abc", _server.Authorization);

            _server.Reply(200, "%PDF");
            // GetPdf returns the raw response bytes, not a JSON envelope.
            Assert.Equal(Encoding.ASCII.GetBytes("%PDF"), new DriverContract(_api).GetPdf(new DriverLog { Token = "abc", Dates = "01/02/2026" }));
            _server.Reply(404, "");
            // A 404 from the signature call gives null, not an exception.
            Assert.Null(new DriverContract(_api).GetSignature(new UserIdentityAndTimeZone { Token = "abc" }));
        }

        [Fact]
        public void EntityCallsUseTheirVerbPathAndToken()
        {
            _server.Reply(200, "{\"HttpCode\":200,\"Result\":{\"ids\":[3,4]}}");
            var query = new Dictionary<string, string> { { "since", "2026-01-02T03:04:05Z" } };
            // Entity calls go to the versioned base with v2 added, and query values are
            // URL-encoded, so the colons in the timestamp become %3A.
            var deleted = _api.Get<IdsWrapper>(BuildActionForEntity(EntityTypes.LogEvents, Actions.GetDeleted, null), "tok", query);
            Assert.Equal(new[] { 3, 4 }, deleted.Ids);
            Assert.Equal("GET /api/v2/LogEvents/deleted?since=2026-01-02T03%3A04%3A05Z", _server.Line);
            Assert.Equal("Bearer tok", _server.Authorization);

            _api.Get<IdsWrapper>(BuildActionForEntity(EntityTypes.DVIR, Actions.Get, 9), "tok", null);
            // With no query the URL still ends in "?".
            Assert.Equal("GET /api/v2/DVIR/9?", _server.Line);

            _api.Put<IdsWrapper>(BuildActionForEntity(EntityTypes.LogEvents, Actions.Update, 5), "tok", new { logEvent = new { Id = 5 } });
            Assert.Equal("PUT /api/v2/LogEvents/5", _server.Line);
            // The body is the anonymous object serialized as given, with no envelope added.
            Assert.Equal("{\"logEvent\":{\"Id\":5}}", _server.Body);

            var url = BuildActionForEntity(EntityTypes.LogEvents, Actions.Delete, 5);
            _server.Reply(204, "");
            // Delete returns true for a 204 with an empty body, and false for a 200 that carries
            // an envelope.
            Assert.True(_api.Delete(url, "tok"));
            Assert.Equal("DELETE /api/v2/LogEvents/5", _server.Line);
            _server.Reply(200, "{\"HttpCode\":200}");
            Assert.False(_api.Delete(url, "tok"));
        }

        [Fact]
        public void ErrorsInTheEnvelopeOrTheStatusReachTheCaller()
        {
            var url = BuildActionForEntity(EntityTypes.Documents, Actions.Index, null);
            // A 200 status whose envelope says 401 still throws, carrying the envelope's code and
            // message.
            _server.Reply(200, "{\"HttpCode\":401,\"ErrorMessage\":\"Incorrect login or password\"}");
            var error = Assert.Throws<HttpStatusResponseNotOkException>(() => new AccountContract(_api).Login(new LogIn()));
            Assert.Equal(401, error.StatusCode);
            Assert.Contains("INCORRECT LOGIN OR PASSWORD", error.Message.ToUpperInvariant());
            // PostReturnIsSuccess reports the same envelope error as false instead of throwing.
            Assert.False(_api.PostReturnIsSuccess(url, "tok", new { }));

            _server.Reply(400, "");
            // A failing HTTP status with an empty body throws with the status code and its reason
            // text.
            error = Assert.Throws<HttpStatusResponseNotOkException>(() => _api.Get<IdsWrapper>(url, "tok", null));
            Assert.Equal(400, error.StatusCode);
            Assert.Contains("BAD REQUEST", error.Message.ToUpperInvariant());

            _server.Reply(200, "{\"HttpCode\":200}");
            // An envelope without a Result cannot become an IdsWrapper, so Put throws
            // DeserializationException.
            Assert.Throws<DeserializationException>(() => _api.Put<IdsWrapper>(url, "tok", new { }));

            _server.Reply(200, "{\"HttpCode\":400}");
            // ForgotPassword tells the two envelope codes apart: 400 gives null and 500 gives
            // false.
            Assert.Null(new AccountContract(_api).ForgotPassword("a@b.example"));
            _server.Reply(200, "{\"HttpCode\":500}");
            Assert.False(new AccountContract(_api).ForgotPassword("a@b.example"));
        }

        private class VersionInfo : IVersionInfo
        {
            public string VersionName { get; set; } = "2.1";
        }

        /// <summary>Answers every request on 127.0.0.1 with the reply set last and keeps what the request held.</summary>
        private class Listener : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// The status and body of the canned reply, set by Reply and read for every request.
            /// </summary>
            private int _status;
            private byte[] _reply;

            public string Root { get; }
            public string Line { get; private set; }
            public string Body { get; private set; }
            public string ContentType { get; private set; }
            public string UserAgent { get; private set; }
            public string Authorization { get; private set; }

            public Listener()
            {
                // Binding to port 0 lets the system pick a free port, which is then released and
                // used for the HttpListener prefix.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                var port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                Root = "http://127.0.0.1:" + port;
                _listener.Prefixes.Add(Root + "/");
                _listener.Start();
                // Requests are served on a background task, so the test thread can call the API
                // synchronously.
                Task.Run(Serve);
            }

            public void Reply(int status, string body)
            {
                _status = status;
                _reply = Encoding.UTF8.GetBytes(body);
            }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose closes the listener, and returning then
                    // ends the loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var request = context.Request;
                    using (var reader = new StreamReader(request.InputStream))
                        Body = reader.ReadToEnd();
                    // RawUrl keeps the query string as sent, which is what Line is compared
                    // against.
                    Line = request.HttpMethod + " " + request.RawUrl;
                    ContentType = request.ContentType;
                    UserAgent = request.UserAgent;
                    Authorization = request.Headers["Authorization"];
                    context.Response.StatusCode = _status;
                    context.Response.OutputStream.Write(_reply, 0, _reply.Length);
                    // Closing the response sends it and lets the client's call return.
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }
    }
}
