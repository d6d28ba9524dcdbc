using System;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    /// <summary>
    /// Dates in the home terminal time zone of the logged driver, and report times.
    /// </summary>
    public static class DateTimeExtensions
    {
        private static TimeZoneInfo HomeTimeZone
        {
            get { return ContainerExtensions.Resolve<ITimeZoneService>().GetHomeTerminalTimeZone(); }
        }

        /// <summary>
        /// Converts a UTC time to the home terminal time zone.
        /// </summary>
        public static DateTime FromUtcToHome(this DateTime utc)
        {
            var home = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), HomeTimeZone);
            return DateTime.SpecifyKind(home, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Converts a time of the home terminal time zone to UTC.
        /// </summary>
        public static DateTime FromHomeToUtc(this DateTime home)
        {
            home = DateTime.SpecifyKind(home, DateTimeKind.Unspecified);
            return DateTime.SpecifyKind(home - HomeTimeZone.GetUtcOffset(home), DateTimeKind.Utc);
        }

        public static DateTime StartOfDay(this DateTime date)
        {
            return date.Date;
        }

        /// <summary>
        /// Gets the last moment of the day.
        /// </summary>
        public static DateTime EndOfDay(this DateTime date)
        {
            return date.Date.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// Drops the seconds and the fractions of a second.
        /// </summary>
        public static DateTime Trim(this DateTime date)
        {
            return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerMinute, date.Kind);
        }

        /// <summary>
        /// Formats a time span as hours and minutes, e.g. "10:05" or "-00:30".
        /// </summary>
        public static string ToReportTime(this TimeSpan span)
        {
            var minutes = (int)Math.Round(span.TotalMinutes);
            var sign = minutes < 0 ? "-" : string.Empty;
            minutes = Math.Abs(minutes);
            return string.Format("{0}{1:00}:{2:00}", sign, minutes / 60, minutes % 60);
        }

        /// <summary>
        /// Gets the hours of a time span, rounded to two decimals.
        /// </summary>
        public static decimal ToDecimalHours(this TimeSpan span)
        {
            return Math.Round((decimal)span.TotalHours, 2);
        }
    }
}
