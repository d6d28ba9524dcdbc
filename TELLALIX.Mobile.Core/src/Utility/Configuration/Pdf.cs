/*
 * PDF generation settings: footer link, logo file and scale factors, duty status codes, and the
 * shortest log kept.
 */
namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Configs for pdf generation.
    /// </summary>
    public static class Pdf
    {
        public const string BottomUrl = "http://www.trucklogbook.example";
        public const string LogoPictureName = "PdfLogo.png";
        public const double LogoScaleFactor = 0.25;
        public const double SignatureScaleFactor = 0.35;

        /// <summary>
        /// Four distinct codes, 0 to 3, one per duty status.
        /// </summary>
        public const int ValueOffDuty = 0;
        public const int ValueSleeper = 1;
        public const int ValueDriving = 2;
        public const int ValueOnDuty = 3;

        public const int SkipLogsLesserThanMinutes = 1;
    }
}
