/*
 * Gets the logged user's daily log header for a date, saves headers, and reports whether a log was
 * ever signed, all through the header data layer. When no header exists for the date, the latest
 * earlier header, or a blank one, is reset for the new day.
 */
namespace TELLALIX.Mobile.Core.BusinessLayer
{
    using System;

    using TELLALIX.Mobile.Core.DataLayer;
    using TELLALIX.Mobile.Core.Entities.DTO;
    using TELLALIX.Mobile.Core.Utility.Extensions;

    public class DriverLogHeader : IDriverLogHeader
    {
        private readonly ILogHeaderDataLayer _logHeaderDataLayer;

        private readonly ILoggedUser _loggedUser;

        public DriverLogHeader(ILogHeaderDataLayer logHeaderDataLayer, ILoggedUser loggedUser)
        {
            _logHeaderDataLayer = logHeaderDataLayer;
            _loggedUser = loggedUser;
        }

        public DailyLogHeader GetLogHeader(DateTime date)
        {
            date = date.StartOfDay();
            var logHeader = _logHeaderDataLayer.GetForDateOrLatest(date, _loggedUser.User) ?? new DailyLogHeader();

            // A header from another day is reused as a template. Its Id becomes -1, and the
            // odometer starts at the previous end reading, or 0 if there is none. Shipping number,
            // notes and signature are cleared, and the duty cycle falls back to the user's rule
            // when unset.
            if (logHeader.Date.Date == date.Date)
                return logHeader;

            logHeader.Created = DateTime.UtcNow;
            logHeader.Date = date;
            logHeader.Id = -1;
            logHeader.OdemeterStart = logHeader.OdometerEnd ?? 0;
            logHeader.OdometerEnd = 0;
            logHeader.ShippingNumber = string.Empty;
            logHeader.IsSigned = false;
            logHeader.DriverId = _loggedUser.User.Id;
            logHeader.Notes = "";

            if (logHeader.DutyCyclesId == 0)
            {
                logHeader.DutyCyclesId = _loggedUser.User.DutyCycleRuleId;
            }

            return logHeader;
        }

        public void SaveLogHeader(DailyLogHeader logHeader)
        {
            _logHeaderDataLayer.Save(logHeader);
        }

        public bool HasEverSignedLog()
        {
            return _logHeaderDataLayer.HasEverSignedLog(_loggedUser.User);
        }
    }
}
