/*
 * Preloader captions: a setup title, lowercase progress phrases for registration, login, email and
 * each sync step, and generic loading texts.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    /// <summary>
    /// Preloader typical messages.
    /// </summary>
    public static class Preloader
    {
        /// <summary>
        /// Only SettingUp is capitalized; the rest are lowercase phrases, mostly ending in an
        /// ellipsis.
        /// </summary>
        public const string SettingUp = @"Setting up BelraNia...";
        public const string Registration = @"registration...";
        public const string SendingEmail = @"sending email";
        public const string Logging = @"logging in...";
        /// <summary>
        /// One phrase per sync step, mirroring the ErrorOn sync texts in Message.
        /// </summary>
        public const string SyncMessages = @"synchronize messages...";
        public const string SyncTripsAndStops = @"synchronize trips and stops...";
        public const string SyncDvir = @"synchronize vehicle inspections...";
        public const string SyncDocuments = @"synchronize documents...";
        public const string SyncImages = @"synchronize images...";
        public const string UpdatingTimeZone = @"updating Time Zone Info...";
        public const string GettingLocation = @"getting location...";

        public const string Loading = @"loading...";
        public const string PleaseWait = "please wait...";
    }
}
