using System.Collections.Generic;
using System.Net.Http;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.Entities.DTO;
using Cirrious.CrossCore.Platform;


namespace TELLALIX.Mobile.Core.AccessLayer.WebService
{
    public interface IRestApi
    {
        string Token { get; set; }

        T Post<T>(string url, string token, object value);

        bool PostReturnIsSuccess(string url, string token, object value);

        /// <summary>
        /// Gets the Http response of posting
        /// </summary>
        /// <param name="url">The URL to send to.</param>
        /// <param name="token">The user token.</param>
        /// <param name="content">A prepared http content (can be a `ObjectContent".</param>
        /// <returns>true if the status is "success".</returns>
        bool PostReturnIsSuccess(string url, string token, HttpContent content);

        T PostContent<T>(string url, string token, HttpContent content);

        bool? PostReturnIsSuccessOrUndefined(string url, string token, HttpContent value);

        ServiceResponse Post<T>(string url, string token, T value, IMvxJsonConverter jsonConverter = null);

        HttpResponseMessage GetPostResponse(string url, string token, object value, IMvxJsonConverter jsonConverter = null);

        T Get<T>(string url, string token, IDictionary<string, string> queryParams);

        bool Delete(string url, string token);

        T Put<T>(string url, string token, object value);
    }
}
