/*
 * Time zone and clock contract: offset, user-local and UTC current times, home terminal zone, and
 * cache cut-off dates in local and UTC pairs.
 */
using System;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface ITimeZoneService
    {
        int GetTimeZoneOffset();

        DateTime GetLoggedUserNow();

        DateTime GetCacheLimitDate();
        DateTime GetCacheLimitDateUtc();

        TimeZoneInfo GetTimeZoneById(string id);

        TimeZoneInfo GetHomeTerminalTimeZone();

        DateTime GetCurrentTimeUtc();
    }
}
