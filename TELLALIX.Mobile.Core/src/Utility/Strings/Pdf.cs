/*
 * Fallback texts printed in PDFs for unset values, empty values and no defects.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class Pdf
    {
        public const string NotSet = "Not set";
        public const string None = "None";
        public const string NoDefectsReported = "No defects reported";
    }
}
