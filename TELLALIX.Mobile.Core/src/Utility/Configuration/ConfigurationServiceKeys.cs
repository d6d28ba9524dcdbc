/*
 * String keys for stored settings, grouped as app state, auto-login credentials, tutorial and
 * notification flags, error logging, signature data, duty cycle and sync time.
 */
namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    public static class ConfigurationServiceKeys
    {
        /// <summary>
        /// Values are consts compiled into callers; if they name stored entries, changing one
        /// leaves data under the old text unread.
        /// </summary>
        public const string AppVersion = "appVersion";
        public const string DropDb = "dropDb";

        public const string AutoLoginLogin = "autoLoginLogin";
        public const string AutoLoginPassword = "autoLoginPassword";
        public const string FacebookUserId = "facebookUserid";
        public const string UserLogin = "userLogin";

        public const string ShowTutorial = "showTutorial";
        public const string EnableNotifications = "enableNotification";

        public const string EnableLogErrors = "enableLogErrors";

        

        public const string SignaturePoints = "signaturePoints";
        public const string SignaturePicture = "signaturePicture";

        public const string HasLoggedUser = "hasLoggedUser";

        public const string DutyCycle = "dutyCycle";

        public const string LastBackgroundSyncTime = "lastBackgroundSyncTime";

    }
}
