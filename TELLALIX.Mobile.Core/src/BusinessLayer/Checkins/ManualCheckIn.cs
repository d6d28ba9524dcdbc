/*
 * Records a manual check-in for a trip. The incoming check-in is copied into a local database row,
 * and then the check-in sync service is asked for a light sync so the row can reach the server.
 * The local insert decides the result, and the sync is best effort.
 */
using System;
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.ServiceLayer.Web;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.BusinessLayer.Checkins
{
    public class ManualCheckIn : IManualCheckin
    {
        private readonly ITripCheckinDataAccess _tripCheckinDataAccess;
        private readonly ITripCheckinSyncService _tripCheckinSync;
        private readonly ILoggedUser _loggedUser;

        public ManualCheckIn(ITripCheckinDataAccess tripCheckinDataAccess, ITripCheckinSyncService tripCheckinSync, ILoggedUser loggedUser)
        {
            _tripCheckinDataAccess = tripCheckinDataAccess;
            _tripCheckinSync = tripCheckinSync;
            _loggedUser = loggedUser;
        }

        public async Task<bool> DoCheckin(Checkin checkin)
        {
            try
            {
                // The row gets a fresh Guid, a UTC creation time, the logged-in user's id as
                // creator and SyncType.Created, which marks it as a new local record waiting to be
                // synced.
                var tripCheckIn = new TripCheckin
                {
                    PoiId = checkin.PoiId,
                    CheckInType = (int) checkin.CheckInType,
                    DriverId = checkin.DriverId,
                    Notes = checkin.Notes,
                    Latitude = checkin.Location.Lat,
                    Longitude = checkin.Location.Lng,
                    Accuracy = (double?) checkin.Location.Accuracy,
                    Created = DateTime.UtcNow,
                    CreatedBy = _loggedUser.User.Id,
                    TripId = checkin.TripId,
                    Guid = Guid.NewGuid(),
                    SyncType = SyncType.Created,
                    Odometer = checkin.Odometer
                };
                _tripCheckinDataAccess.Insert(tripCheckIn);
                // A sync failure is logged with context and swallowed, so the method still returns
                // true once the row is stored.
                try
                {
                    await _tripCheckinSync.PerformLightSyncAsync().ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    e.LogWithContext("Error while syncing trip checkins on creation");
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure before or during the insert, such as a null Location or no logged-in
                // user, is logged and reported as false.
                e.Log();
                return false;
            }
        }
    }
}
