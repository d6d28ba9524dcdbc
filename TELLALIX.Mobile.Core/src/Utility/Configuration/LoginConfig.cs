namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Configs for login.
    /// </summary>
    public static class LoginConfig
    {
        /// <summary>
        /// Whether the credentials of the last successful login are kept and filled in on the next start.
        /// </summary>
        public static readonly bool UseLastLoginCredentials = true;

        /// <summary>
        /// Whether the developer credentials below are filled in instead of the stored ones.
        /// </summary>
        public static readonly bool UseDeveloperAutoLogin = false;

        public static readonly string DeveloperAutoLoginLogin = string.Empty;
        public static readonly string DeveloperAutoLoginPassword = string.Empty;

        /// <summary>
        /// Whether the logs are synchronized right after the login.
        /// </summary>
        public static readonly bool SyncOnLogin = true;
    }
}
