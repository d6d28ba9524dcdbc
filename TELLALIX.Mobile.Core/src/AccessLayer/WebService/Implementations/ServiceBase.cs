/*
 * Base for web-service clients that holds an IRestApi and forwards calls to it. The entity-based
 * Post, Put, Get and Delete overloads first turn an entity type, action and optional id into a
 * relative path with Urls.BuildActionForEntity. They then pass that path and the token to the
 * matching IRestApi method. The url-based overloads send the given url unchanged. PostBytes
 * returns a raw response body as bytes.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Utility.Configuration;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
    public abstract class ServiceBase
    {
        protected readonly IRestApi RestApi;

        protected ServiceBase(IRestApi restApi)
        {
            RestApi = restApi;
        }

        protected T Post<T>(string url, string token, object value)
        {
            return RestApi.Post<T>(url, token, value);
        }

        protected T Post<T>(Urls.EntityTypes entityType, Urls.Actions action, object value, string token, int? id = null)
        {
            var actionWithFolder = Urls.BuildActionForEntity(entityType, action, id);
            return RestApi.Post<T>(actionWithFolder, token, value);
        }

		/// <summary>
		/// Unlike Post and Get, Put and Delete require an id, so it always takes part in building
		/// the path.
		/// </summary>
		protected T Put<T>(Urls.EntityTypes entityType, Urls.Actions action, object value, string token, int id)
        {
            var actionWithFolder = Urls.BuildActionForEntity(entityType, action, id);
            return RestApi.Put<T>(actionWithFolder, token, value);
        }

        protected T Get<T>(Urls.EntityTypes entityType, Urls.Actions action, string token,
            IDictionary<string, string> queryParams, int? id = null)
        {
            var actionWithFolder = Urls.BuildActionForEntity(entityType, action, id);
            return RestApi.Get<T>(actionWithFolder, token, queryParams);
        }

        protected bool Delete(Urls.EntityTypes entityType, Urls.Actions action, string token, int id)
        {
            var actionWithFolder = Urls.BuildActionForEntity(entityType, action, id);
            return RestApi.Delete(actionWithFolder, token);
        }

        protected bool PostReturnIsSuccess(string url, string token, object value)
        {
            return RestApi.PostReturnIsSuccess(url, token, value);
        }

        protected byte[] PostBytes(string url, string token, object value)
        {
            // Only a 2xx status passes IsSuccessStatusCode; any other status returns null, so
            // callers cannot tell error codes apart.
            var response = RestApi.GetPostResponse(url, token, value, null);

            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            using (var ret = new System.IO.MemoryStream())
            {
                // Result blocks the calling thread until the content stream is available, and
                // failures surface wrapped in an AggregateException. The stream is copied into
                // memory and returned as a byte array.
                var readAsStreamAsync = response.Content.ReadAsStreamAsync();
                var stream = readAsStreamAsync.Result;
                stream.CopyTo(ret);
                stream.Dispose();
                return ret.ToArray();
            }
        }
    }
}
