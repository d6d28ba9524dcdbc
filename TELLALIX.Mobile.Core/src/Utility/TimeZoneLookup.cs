using System;
using System.Linq;

namespace TELLALIX.Mobile.Core.Utility
{
    /// <summary>
    /// The home terminal time zones a driver can have, by their Olson names, and the system time zones they stand for.
    /// </summary>
    public static class TimeZoneLookup
    {
        /// <summary>
        /// Olson names of the time zones; the key of a zone sent to the server is its position in this list, from 1.
        /// </summary>
        private static readonly string[] OlsonNames =
        {
            "US/Eastern",
            "US/Central",
            "US/Mountain",
            "US/Arizona",
            "US/Pacific",
            "US/Alaska",
            "US/Hawaii",
            "Canada/Atlantic",
            "Canada/Newfoundland",
            "Canada/Saskatchewan"
        };

        /// <summary>
        /// Gets the key of the time zone with the given Olson name, or null when the name is unknown.
        /// </summary>
        public static int? GetTimeZone(string olsonName)
        {
            var index = Array.FindIndex(OlsonNames, n => string.Equals(n, olsonName, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? (int?)null : index + 1;
        }

        /// <summary>
        /// Gets the Olson name of the driver time zone that keeps the same time as the given zone
        /// (a system time zone id or display name), or null when none does.
        /// </summary>
        public static string GetTimeZoneFromOlson(string timeZone)
        {
            var timeZoneInfo = FindSystemTimeZone(timeZone);
            if (timeZoneInfo == null)
            {
                return null;
            }

            return OlsonNames.FirstOrDefault(n =>
            {
                var candidate = FindSystemTimeZone(n);
                return candidate != null && KeepsSameTime(candidate, timeZoneInfo);
            });
        }

        /// <summary>
        /// Whether two zones have the same offset from UTC on every day of this year.
        /// </summary>
        private static bool KeepsSameTime(TimeZoneInfo timeZone, TimeZoneInfo other)
        {
            var day = new DateTime(DateTime.UtcNow.Year, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            for (var i = 0; i < 366; i++, day = day.AddDays(1))
            {
                if (timeZone.GetUtcOffset(day) != other.GetUtcOffset(day))
                {
                    return false;
                }
            }

            return true;
        }

        private static TimeZoneInfo FindSystemTimeZone(string timeZone)
        {
            if (string.IsNullOrEmpty(timeZone))
            {
                return null;
            }

            TimeZoneInfo timeZoneInfo;
            if (TimeZoneInfo.TryFindSystemTimeZoneById(timeZone, out timeZoneInfo))
            {
                return timeZoneInfo;
            }

            return TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(z =>
                z.DisplayName == timeZone || z.StandardName == timeZone || z.DaylightName == timeZone);
        }
    }
}
