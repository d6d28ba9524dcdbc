/*
 * Short reusable words and composite templates for report and feedback text.
 */
namespace TELLALIX.Mobile.Core.Utility.Strings
{
    public static class Text
    {
        /// <summary>
        /// Word "No".
        /// </summary>
        public const string No = @"No";

        /// <summary>
        /// Word "Yes".
        /// </summary>
        public const string Yes = @"Yes";

        /// <summary>
        /// Three placeholders: the name, then the two coordinates, in that order.
        /// </summary>
        public const string AtlasLocationFeedback = "Location name: {0}\nCoordinates: {1}, {2}";

        public const string DvirTitle = @"Vehicle Inspection Report For: {0}";
    }
}
