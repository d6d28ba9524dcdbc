using System;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Values kept for the logged user in the application configuration.
    /// </summary>
    public static class UserConfig
    {
        /// <summary>
        /// Whether the logs are audited for hours of service errors.
        /// </summary>
        public static bool EnableLogErrors
        {
            get { return ConfigurationService.GetBool(UserKey(ConfigurationServiceKeys.EnableLogErrors), true); }
            set { ConfigurationService.SetBool(UserKey(ConfigurationServiceKeys.EnableLogErrors), value); }
        }

        /// <summary>
        /// The serialized points of the driver signature.
        /// </summary>
        public static string Signature
        {
            get { return GetString(UserKey(ConfigurationServiceKeys.SignaturePoints)); }
            set { SetString(UserKey(ConfigurationServiceKeys.SignaturePoints), value); }
        }

        /// <summary>
        /// The picture of the driver signature.
        /// </summary>
        public static byte[] SignaturePicture
        {
            get
            {
                var picture = GetString(UserKey(ConfigurationServiceKeys.SignaturePicture));
                return string.IsNullOrEmpty(picture) ? null : Convert.FromBase64String(picture);
            }
            set
            {
                SetString(UserKey(ConfigurationServiceKeys.SignaturePicture), value == null ? null : Convert.ToBase64String(value));
            }
        }

        private static string GetString(string key)
        {
            return ConfigurationService.GetString(key, null);
        }

        public static void SetString(string key, string value)
        {
            ConfigurationService.SetString(key, value);
        }

        private static IAppConfigurationService ConfigurationService
        {
            get { return ContainerExtensions.Resolve<IAppConfigurationService>(); }
        }

        private static string UserKey(string key)
        {
            var user = ContainerExtensions.Resolve<ILoggedUser>().User;
            return $"{key}{(user == null ? 0 : user.Id)}";
        }
    }
}
