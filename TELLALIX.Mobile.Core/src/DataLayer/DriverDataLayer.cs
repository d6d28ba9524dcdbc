/*
 * Records driver status changes as log event rows in the local database. ChangeStatus builds a
 * LogEvent with the status, place, notes and optional coordinates, and stamps it with a start time
 * cut to the minute. It then inserts the event, sends an analytics event and reports success as
 * exactly one inserted row. Any exception along the way is logged and reported as false.
 */
using System;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using LogEvent = TELLALIX.Mobile.Core.Entities.DB.LogEvent;
using JetBrains.Annotations;

namespace TELLALIX.Mobile.Core.DataLayer
{
    [UsedImplicitly]
    public class DriverDataLayer : BaseDataLayer, IDriverDataLayer
    {
        private readonly ILogEventDataAccess _logDataAccess;

        public DriverDataLayer(ILogEventDataAccess logDataAccess)
        {
            _logDataAccess = logDataAccess;
        }

        public bool ChangeStatus(DriverStatus driverStatus, string note, string city, string state, Location location, DateTime? statusTimeUtc)
        {
            try
            {
                // Without a given time, the current UTC time is used. The rebuild drops seconds
                // and smaller parts and labels the value Utc without converting it, so a given
                // time is taken as UTC already; for example, 14:37:52.8 becomes 14:37:00.
                var startDate = statusTimeUtc ?? DateTime.UtcNow;
                startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute, 0,
                    DateTimeKind.Utc);
                double? latitude = null;
                double? longitude = null;
                double? accuracy = null;
                // Coordinates and accuracy stay null unless IsDefined accepts the location, so an
                // undefined location is stored with no position.
                if (location.IsDefined())
                {
                    latitude = location.Lat;
                    longitude = location.Lng;
                    accuracy = location.Accuracy;
                }

                var logEvent = new LogEvent
                {
                    Status = (int) driverStatus,
                    State = state,
                    City = city,
                    Notes = note,
                    Lat = latitude,
                    Long = longitude,
                    Accuracy = accuracy,
                    Started = startDate,
                    Guid = Guid.NewGuid()
                };
                var rows = _logDataAccess.Insert(logEvent);
                // Tracking runs before the row count is checked, so it is sent even when the
                // insert affects no row.
                MixPanelExtensions.TrackEvent("Status changed");
                return rows == 1;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }
    }
}
