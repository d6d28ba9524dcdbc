namespace TELLALIX.Mobile.Core.Utility.Configuration.JsonKeys
{
    public static class JsonKey
    {
        /// <summary>
        ///   Content-Type header value we use
        /// </summary>
        public const string MediaType = "application/json";
    }
}
