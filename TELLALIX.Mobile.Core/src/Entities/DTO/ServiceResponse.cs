/*
 * Holds the outcome of a service call: the HTTP code, an error message and the field it concerns,
 * and an untyped result.
 */
using Newtonsoft.Json;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class ServiceResponse
    {
        public int HttpCode { get; set; }

        public string ErrorMessage { get; set; }

        public string ErrorField { get; set; }

        public object Result { get; set; }
    }
}
