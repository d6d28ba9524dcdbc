namespace TELLALIX.Mobile.Core.Entities.Enums
{
    /// <summary>
    /// Types for authentication.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// The local authentication.
        /// </summary>
        Local,

        /// <summary>
        /// The web service authentication.
        /// </summary>
        WebService
    }
}
