/*
 * Date, time and TimeSpan format strings, a full-day label and an hours template.
 */
namespace TELLALIX.Mobile.Core.Utility.Configuration
{
    /// <summary>
    /// Time formats.
    /// </summary>
    public static class TimeFormats
    {
        public const string OneDayTimeSpan = @"24:00";
        public const string DateFormat = @"MM/dd/yyyy";
        public const string TimeFormat = @"HH:mm";
        public const string TimeSpanTimeFormatWithDays = @"dd\.hh\:mm";
        /// <summary>
        /// TimeSpan formats need : and . escaped; hh is hours within a day, so 26 hours prints
        /// 02:00 here while the days form prints 01.02:00.
        /// </summary>
        public const string TimeSpanTimeFormat = @"hh\:mm";
        public const string LogDateFormat = @"ddd MMM dd";
        public const string MonthDayFormat = @"MMM dd";
        public const string DateTimeFormat = @"MM/dd/yyyy HH:mm";
        public const string DateTimeFormatAmPm = @"MM/dd/yyyy HH:mm tt";
        public const string ShortTimeFormat = @"h:mm tt";
        public const string ShortDateFormat = @"M/d/yyyy";
        public const string RecapDateFormat = @"MM/dd";

        /// <summary>
        /// A composite-format template: a value of 8 gives 8hr.
        /// </summary>
        public const string SpanHoursFormat = @"{0}hr";
    }
}
