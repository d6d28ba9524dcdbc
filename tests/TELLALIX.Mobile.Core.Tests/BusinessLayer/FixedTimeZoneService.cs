/*
 * Gives code under test a home zone fixed at construction and a clock that moves only when NowUtc
 * is set, so days, offsets and cache limits come out the same on every run; each method derives
 * from these two values.
 */
using System;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.Tests.BusinessLayer
{
    /// <summary>
    /// Time zone service of a driver whose home terminal is in the given zone, at a fixed moment.
    /// </summary>
    public class FixedTimeZoneService : ITimeZoneService
    {
        private readonly TimeZoneInfo _home;

        public FixedTimeZoneService(string homeTimeZoneId, DateTime nowUtc)
        {
            // An id this machine does not know throws here, at construction.
            _home = TimeZoneInfo.FindSystemTimeZoneById(homeTimeZoneId);
            NowUtc = nowUtc;
        }

        public DateTime NowUtc { get; set; }

        /// <summary>
        /// The cast drops fractions, so an offset of -3.5 hours gives -3.
        /// </summary>
        public int GetTimeZoneOffset() { return (int)_home.GetUtcOffset(NowUtc).TotalHours; }

        public DateTime GetLoggedUserNow() { return TimeZoneInfo.ConvertTimeFromUtc(NowUtc, _home); }

        public DateTime GetCacheLimitDate() { return GetLoggedUserNow().Date.AddDays(-15); }

        public DateTime GetCacheLimitDateUtc() { return TimeZoneInfo.ConvertTimeToUtc(GetCacheLimitDate(), _home); }

        public TimeZoneInfo GetTimeZoneById(string id) { return TimeZoneInfo.FindSystemTimeZoneById(id); }

        public TimeZoneInfo GetHomeTerminalTimeZone() { return _home; }

        public DateTime GetCurrentTimeUtc() { return NowUtc; }
    }
}
