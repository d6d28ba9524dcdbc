// Stand-in for the Android app's time zone service (ITimeZoneService): the clock of this machine and the
// logged user's home-terminal time zone (User.TimeZoneId, this machine's zone while it is not set).
namespace Stubs.Platform
{
    using System;

    using TELLALIX.Mobile.Core.BusinessLayer;
    using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

    public class TimeZoneService : ITimeZoneService
    {
        /// <summary>Days kept on the device: today and the 14 before it; older days come from the server.</summary>
        private const int CacheDays = 15;

        private readonly ILoggedUser _loggedUser;

        public TimeZoneService(ILoggedUser loggedUser)
        {
            _loggedUser = loggedUser;
        }

        public int GetTimeZoneOffset()
        {
            return (int)GetHomeTerminalTimeZone().GetUtcOffset(GetCurrentTimeUtc()).TotalHours;
        }

        public DateTime GetLoggedUserNow()
        {
            var now = TimeZoneInfo.ConvertTimeFromUtc(GetCurrentTimeUtc(), GetHomeTerminalTimeZone());
            return DateTime.SpecifyKind(now, DateTimeKind.Unspecified);
        }

        public DateTime GetCacheLimitDate()
        {
            return GetLoggedUserNow().Date.AddDays(-CacheDays);
        }

        public DateTime GetCacheLimitDateUtc()
        {
            return TimeZoneInfo.ConvertTimeToUtc(GetCacheLimitDate(), GetHomeTerminalTimeZone());
        }

        public TimeZoneInfo GetTimeZoneById(string id)
        {
            return TimeZoneInfo.FindSystemTimeZoneById(id);
        }

        public TimeZoneInfo GetHomeTerminalTimeZone()
        {
            var user = _loggedUser.User;
            return user == null || string.IsNullOrEmpty(user.TimeZoneId) ? TimeZoneInfo.Local : GetTimeZoneById(user.TimeZoneId);
        }

        public DateTime GetCurrentTimeUtc()
        {
            return DateTime.UtcNow;
        }
    }
}
