/*
 * Sends JSON requests over HttpClient and unwraps a ServiceResponse envelope from the body. Typed
 * calls (Post<T>, Get<T>, Put<T>) go through an inner method that serializes with an
 * IMvxJsonConverter, checks the transport status and deserializes the envelope. The outer method
 * then requires the envelope's HttpCode to be 200 before it deserializes Result into T. The Token
 * property is shared state: each public entry point writes it first, and the request builders read
 * it to add a Bearer header. Failures surface as HttpStatusResponseNotOkException or
 * DeserializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.CrossCore.Platform;
using Newtonsoft.Json;
using static TELLALIX.Mobile.Core.Utility.Extensions.ContainerExtensions;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService {
    public class RestApi : IRestApi {
        /// <summary>
        /// These are compared with the HttpCode inside the ServiceResponse envelope, not the
        /// transport status, which is checked earlier through IsSuccessStatusCode.
        /// </summary>
        private const int HttpStatusCodeOk = 200;
        private const int HttpStatusCodeBadRequest = 400;

        private readonly IVersionInfo _versionInfo;

        /// <summary>
        /// Every request builder reads this to add the Bearer header; a blank or whitespace value
        /// sends no Authorization header.
        /// </summary>
        public string Token { get; set; }

        public RestApi(IVersionInfo versionInfo) {
            _versionInfo = versionInfo;
        }

        /// <summary>
        /// Returns true only when the envelope's HttpCode is 200; a failing transport status throws
        /// instead of returning false. Post here binds to the generic overload with T inferred as
        /// object.
        /// </summary>
        public bool PostReturnIsSuccess(string url, string token, object value) {
            SetToken(value);
            var responce = Post(url, token, value);
            return responce.HttpCode == HttpStatusCodeOk;
        }

        /// <summary>
        /// Copies the token from value only when it is a UserIdentity; any other type, or null,
        /// leaves Token unchanged.
        /// </summary>
        private void SetToken(object value) {
            var userIdentity = value as UserIdentity;
            if (userIdentity == null) return;
            Token = userIdentity.Token;
        }

        /// <summary>
        /// Sends prebuilt content instead of serializing an object, with the same rule that only
        /// envelope code 200 counts as success.
        /// </summary>
        public bool PostReturnIsSuccess(string url, string token, HttpContent content) {
            Token = token;
            var responce = Post(url, content);
            return responce.HttpCode == HttpStatusCodeOk;
        }

        /// <summary>
        /// Deserializes with a plain Newtonsoft JsonSerializer rather than the resolved
        /// IMvxJsonConverter, reading Result as text. An envelope code other than 200 throws before
        /// parsing, and any parse error is wrapped in DeserializationException.
        /// </summary>
        public T PostContent<T>(string url, string token, HttpContent content) {
            Token = token;

            var responce = Post(url, content);

            var serializer = new JsonSerializer();

            if (responce.HttpCode != HttpStatusCodeOk)
                throw new HttpStatusResponseNotOkException(responce.ErrorMessage, responce.HttpCode);

            try {
                var json = responce.Result;
                var jsonString = json.ToString();
                var sr = new StringReader(jsonString);
                var reader = new JsonTextReader(sr);

                var result = serializer.Deserialize<T>(reader);
                return result;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Gives a three-way answer from the envelope code: 400 gives null, 200 or 0 gives true,
        /// and anything else gives false. For example, HttpCode 404 returns false while 400 returns
        /// null.
        /// </summary>
        public bool? PostReturnIsSuccessOrUndefined(string url, string token, HttpContent value) {
            Token = token;
            var responce = Post(url, value);
            switch (responce.HttpCode) {
                case HttpStatusCodeBadRequest:
                    return null;
                default:
                    return responce.HttpCode == HttpStatusCodeOk ||
                           responce.HttpCode == 0;
            }
        }

        /// <summary>
        /// Checks in two stages: the inner Post throws on a failing transport status, then an
        /// envelope HttpCode other than 200 throws with the envelope's ErrorMessage. Result is
        /// turned back into a string and deserialized into T with the same converter that sent the
        /// request.
        /// </summary>
        public T Post<T>(string url, string token, object value) {
            Token = token;
            var jsonSerializer = Resolve<IMvxJsonConverter>();
            var responce = Post(url, token, value, jsonSerializer);

            var httpCode = responce.HttpCode;
            if (httpCode != HttpStatusCodeOk)
                throw new HttpStatusResponseNotOkException(responce.ErrorMessage, httpCode);

            try {
                var json = responce.Result;
                var jsonString = json.ToString();
                var deserializeObject = jsonSerializer.DeserializeObject<T>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Returns the raw envelope without checking its HttpCode, so callers decide what that code
        /// means. It uses the given converter, or resolves one when none is passed.
        /// </summary>
        public ServiceResponse Post<T>(string url, string token, T value, IMvxJsonConverter jsonConverter = null) {
            Token = token;

            jsonConverter = jsonConverter ?? Resolve<IMvxJsonConverter>();
            var response = GetPostResponse(url, token, value, jsonConverter);
            if (!response.IsSuccessStatusCode)
                throw new HttpStatusResponseNotOkException(response.ReasonPhrase, response.StatusCode);

            // Blocks on the read; the body must be a ServiceResponse JSON object, or
            // DeserializationException is thrown.
            var readAsStringAsync = response.Content.ReadAsStringAsync();
            var jsonString = readAsStringAsync.Result;
            try {
                var deserializeObject = jsonConverter.DeserializeObject<ServiceResponse>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Builds a UTF-8 application/json body, attaches the Bearer and User-Agent headers and
        /// blocks on the send. The client is disposed in finally whether or not the post throws.
        /// </summary>
        public HttpResponseMessage GetPostResponse(string url, string token, object value, IMvxJsonConverter jsonConverter = null) {
            Token = token;

            jsonConverter = jsonConverter ?? Resolve<IMvxJsonConverter>();
            var serializeObject = jsonConverter.SerializeObject(value);
            var httpContent = new StringContent(serializeObject, Encoding.UTF8, "application/json");

            var s = string.Format("{0}", url);
            // Logs the target URL under the WebRequest tag through the Debug extension.
            s.Debug("belrania.belrania.WebRequest");

            var httpClient = new HttpClient();
            try {
                var newUri = new Uri(url);
                if (!string.IsNullOrWhiteSpace(Token))
                    httpClient.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Bearer", Token);
                // The User-Agent carries the app version name from IVersionInfo;
                // TryAddWithoutValidation skips header format checks.
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent",
                    "BelraNia Android " + _versionInfo.VersionName);

                var postAsync = httpClient.PostAsync(newUri, httpContent);

                var result = postAsync.Result;
                return result;
            } finally { httpClient?.Dispose(); }
        }

        /// <summary>
        /// Uses the same two-stage check as Post&lt;T&gt;: the transport status is checked inside
        /// Get, then the envelope HttpCode must be 200 before Result is deserialized into T.
        /// </summary>
        public T Get<T>(string url, string token, IDictionary<string, string> queryParams) {
            Token = token;
            var jsonSerializer = Resolve<IMvxJsonConverter>();
            var responce = Get(url, token, queryParams, jsonSerializer);

            var httpCode = responce.HttpCode;
            if (httpCode != HttpStatusCodeOk)
                throw new HttpStatusResponseNotOkException(responce.ErrorMessage, httpCode);

            try {
                var json = responce.Result;
                var jsonString = json.ToString();
                var deserializeObject = jsonSerializer.DeserializeObject<T>(jsonString);
                return deserializeObject;
            } catch (Exception ex) {
                throw new DeserializationException(ex);
            }
        }

        /// <summary>
        /// Returns the envelope unchecked, like the Post overload; the converter is used only on
        /// the response because a GET has no body.
        /// </summary>
        ServiceResponse Get(string url, string token, IDictionary<string, string> queryParams,
            IMvxJsonConverter jsonConverter = null) {
            Token = token;
            jsonConverter = jsonConverter ?? Resolve<IMvxJsonConverter>();
            var response = GetResponse(url, token, queryParams);
            if (!response.IsSuccessStatusCode)
                throw new HttpStatusResponseNotOkException(response.ReasonPhrase, response.StatusCode);

            var readAsStringAsync = response.Content.ReadAsStringAsync();
            var jsonString = readAsStringAsync.Result;
            try {
                var deserializeObject = jsonConverter.DeserializeObject<ServiceResponse>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Unlike the POST path, this sends no User-Agent header.
        /// </summary>
        private HttpResponseMessage GetResponse(string url, string token, IDictionary<string, string> queryParams) {
            Token = token;
            var httpClient = new HttpClient();
            if (!string.IsNullOrWhiteSpace(Token))
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", Token);

            // A query string is always appended, so a null or empty dictionary still leaves a
            // trailing question mark.
            url = AddQueryString(url, queryParams);

            var newUri = new Uri(url);

            var getAsync = httpClient.GetAsync(newUri);

            var result = getAsync.Result;
            return result;
        }

        /// <summary>
        /// Success means exactly status 204; a 200 response returns false, and no body is read.
        /// </summary>
        public bool Delete(string url, string token) {
            Token = token;
            var httpClient = new HttpClient();
            var newUri = new Uri(url);
            if (!string.IsNullOrWhiteSpace(Token))
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", Token);
            var deleteAsync = httpClient.DeleteAsync(newUri);
            var result = deleteAsync.Result;

            var httpCode = (int) result.StatusCode;
            var isSuccessStatusCode = httpCode == 204;
            return isSuccessStatusCode;
        }

        /// <summary>
        /// Mirrors Post&lt;T&gt; for PUT: envelope HttpCode 200 is required before Result is
        /// deserialized into T.
        /// </summary>
        public T Put<T>(string url, string token, object value) {
            Token = token;
            var jsonSerializer = Resolve<IMvxJsonConverter>();
            var responce = Put(url, token: token, value: value, jsonSerializer: jsonSerializer);

            var httpCode = responce.HttpCode;
            if (httpCode != HttpStatusCodeOk)
                throw new HttpStatusResponseNotOkException(responce.ErrorMessage, httpCode);

            try {
                var json = responce.Result;
                var jsonString = json.ToString();
                var deserializeObject = jsonSerializer.DeserializeObject<T>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Token has to be assigned here before GetPutResponse runs, because that method reads the
        /// property instead of taking a token argument.
        /// </summary>
        ServiceResponse Put(string url, string token, object value, IMvxJsonConverter jsonSerializer = null) {
            Token = token;

            jsonSerializer = jsonSerializer ?? Resolve<IMvxJsonConverter>();
            var response = GetPutResponse(url, value, jsonSerializer);
            if (!response.IsSuccessStatusCode)
                throw new HttpStatusResponseNotOkException(response.ReasonPhrase, response.StatusCode);

            var readAsStringAsync = response.Content.ReadAsStringAsync();
            var jsonString = readAsStringAsync.Result;
            try {
                var deserializeObject = jsonSerializer.DeserializeObject<ServiceResponse>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }

        /// <summary>
        /// Reads Token from the property, so it relies on Put having set it first; it adds no
        /// User-Agent header.
        /// </summary>
        private HttpResponseMessage GetPutResponse(string url, object value, IMvxJsonConverter jsonSerializer = null) {
            jsonSerializer = jsonSerializer ?? Resolve<IMvxJsonConverter>();

            var httpClient = new HttpClient();
            if (!string.IsNullOrWhiteSpace(Token))
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", Token);

            var newUri = new Uri(url);
            var serializeObject = jsonSerializer.SerializeObject(value);
            var httpContent = new StringContent(serializeObject, Encoding.UTF8, "application/json");

            var s = string.Format("{0}", url);
            s.Debug("belrania.belrania.WebRequest");

            var putAsync = httpClient.PutAsync(newUri, httpContent);
            var result = putAsync.Result;
            return result;
        }

        /// <summary>
        /// Each key and value is URL-encoded and the pairs are joined with &amp; in enumeration
        /// order. For example, url "x" with {a: "b c", d: "1"} gives x?a=b+c&amp;d=1.
        /// </summary>
        private string AddQueryString(string url, IDictionary<string, string> queryParams) {
            queryParams = queryParams ?? new Dictionary<string, string>();
            return url + "?" + string.Join("&",
                       queryParams.Select(x =>
                           $"{WebUtility.UrlEncode(x.Key)}={WebUtility.UrlEncode(x.Value)}"));
        }

        /// <summary>
        /// Used by the HttpContent overloads. The response is kept outside the try, so the client
        /// is disposed before the status and body are checked; the transport status must be a
        /// success, then the body is parsed as a ServiceResponse.
        /// </summary>
        private ServiceResponse Post(string url, HttpContent content, IMvxJsonConverter jsonSerializer = null) {
            var s = $"request to {url}";
            s.Debug("belrania.belrania.WebRequest");

            var newUri = new Uri(url);
            HttpResponseMessage response;
            var httpClient = new HttpClient();
            try {
                if (!string.IsNullOrWhiteSpace(Token))
                    httpClient.DefaultRequestHeaders.Authorization =
                        new AuthenticationHeaderValue("Bearer", Token);
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent",
                    "BelraNia Android " + _versionInfo.VersionName);

                var postAsync = httpClient.PostAsync(newUri, content);

                response = postAsync.Result;
            } finally { httpClient?.Dispose(); }

            if (!response.IsSuccessStatusCode)
                throw new HttpStatusResponseNotOkException(response.ReasonPhrase, response.StatusCode);


            var readAsStringAsync = response.Content.ReadAsStringAsync();
            var jsonString = readAsStringAsync.Result;
            try {
                // Because the converter is resolved inside the try, a failure to resolve it is
                // also reported as DeserializationException.
                jsonSerializer = jsonSerializer ?? Resolve<IMvxJsonConverter>();
                var deserializeObject = jsonSerializer.DeserializeObject<ServiceResponse>(jsonString);
                return deserializeObject;
            } catch (Exception ex) { throw new DeserializationException(ex); }
        }
    }
}
