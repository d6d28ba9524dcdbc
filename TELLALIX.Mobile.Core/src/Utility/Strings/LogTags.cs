/*
 * Log tag strings: Application is the base and ILog's default tag, and each other tag appends a
 * dotted suffix naming its area.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class LogTags
    {
        public const string Application = "belrania.belrania";
        public const string AtlasDb = "belrania.belrania.Atlas";
        public const string WebRequest = "belrania.belrania.WebRequest";
        public const string ServiceOpenPdf = "belrania.belrania.OpenPdfService";
        public const string Facebook = "belrania.belrania.Facebook";
        /// <summary>
        /// The last four tags separate the different unhandled-exception sources, so a log shows
        /// which handler caught an error.
        /// </summary>
        public const string UncaughtExceptionHandler = "belrania.belrania.UncaughtExceptionHandler";
        public const string DomainUnhandledException = "belrania.belrania.DomainUnhandledException";
        public const string UnobservedTaskException = "belrania.belrania.UnobservedTaskException";
        public const string UnhandledExceptionRaiser = "belrania.belrania.UnhandledExceptionRaiser";
    }
}
