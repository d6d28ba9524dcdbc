/*
 * Reads, saves and signs a driver's daily log headers, using a local database, a web service and a
 * sync service. Saves go to the local database first and then start a light sync. Reads prefer the
 * newest local header on or before a day and ask the web service only when no local one exists and
 * internet is available. Signing must be confirmed by the web service before the local row is
 * marked signed and updates are sent. Unsigning goes through Save, so it also starts a light sync.
 */
using System;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations.Exceptions;
using TELLALIX.Mobile.Core.Entities.Convertor;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Utility.Extensions;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.ServiceLayer.Web;

namespace TELLALIX.Mobile.Core.DataLayer
{
    public class LogHeaderDataLayer : BaseDataLayer, ILogHeaderDataLayer
    {
        private readonly ILogHeaderDataAccess _logHeaderDataBaseAccess;
        private readonly ServiceLayer.DataBase.ILogHeaderService _logHeaderDataBaseService;
        private readonly ILogHeaderService _logHeaderWebService;
        private readonly IToolService _toolService;
        private readonly ILogHeaderSyncService _logHeaderSync;

        public LogHeaderDataLayer(ILogHeaderDataAccess logHeaderDataBaseAccess, ILogHeaderService logHeaderWebService,
            ServiceLayer.DataBase.ILogHeaderService logHeaderDataBaseService, IToolService toolService, ILogHeaderSyncService logHeaderSync)
        {
            _logHeaderDataBaseAccess = logHeaderDataBaseAccess;
            _logHeaderWebService = logHeaderWebService;
            _logHeaderDataBaseService = logHeaderDataBaseService;
            _toolService = toolService;
            _logHeaderSync = logHeaderSync;
        }

        /// <summary>
        /// The insert runs before the first await, but callers cannot await the sync that follows.
        /// </summary>
        public async void Save(Entities.DTO.DailyLogHeader logHeader)
        {
            _logHeaderDataBaseAccess.InsertOrUpdateAll(new[] {logHeader.ToEntity()}, true);
            await _logHeaderSync.PerformLightSyncAsync().ConfigureAwait(false);
        }

        public Entities.DTO.DailyLogHeader GetForDateOrLatest(DateTime date, User loggedUser)
        {
            try
            {
                // Drops the time part so a header stamped later the same day still passes the <=
                // test, e.g. 14:30 on the 4th becomes midnight of the 4th.
                date = date.Date;
                var headers = _logHeaderDataBaseAccess.SelectAll();
                var loggedUserId = loggedUser.Id;
                // All headers are loaded and filtered in memory; with headers on the 3rd and 5th,
                // asking for the 4th returns the 3rd.
                var fromDb = headers.Where(x => x.Date.Date <= date && x.DriverId == loggedUserId).OrderByDescending(x => x.Date).FirstOrDefault();

                if (fromDb == null)
                {
                    var available = _toolService.IsInternetAvailable();
                    return available ? _logHeaderWebService.GetLogHeader(loggedUserId, date, loggedUser.Token) : null;
                }
                return fromDb.ToDto();
            }
            catch (HttpStatusResponseNotOkException)
            {
                return null;
            }
            catch (Exception ex)
            {
                ex.Log();
                return null;
            }
        }

        public bool SignLog(DailyLogHeader header, User loggedUser)
        {
            if (header == null)
            {
                return false;
            }

            // Local state is changed only after the server accepts the confirmation.
            if (!_logHeaderWebService.ConfirmLog(true, header.Date, loggedUser.Id, loggedUser.Token))
            {
                return false;
            }

            // NeedSync marks the row for the sync service to push.
            header.NeedSync = true;
            header.IsSigned = true;
            var update = _logHeaderDataBaseAccess.Update(header, true);
            _logHeaderSync.SendUpdatesOnly();

            // True only when exactly one local row was updated.
            return update == 1;
        }

        public Entities.DTO.ReadytoConfirmLog CheckLog(User loggedUser, DateTime logDate)
        {
            return _logHeaderDataBaseService.LogIsReadyToConfirm(logDate);
        }

        public void UnsignLogHeader(DateTime date, User user)
        {
            // Matches only the exact day, so date should carry no time part, since it is compared
            // with x.Date.Date.
            var fromDb = _logHeaderDataBaseAccess.SelectWhere(x => x.Date.Date == date && x.DriverId == user.Id)
                .OrderByDescending(x => x.Date).FirstOrDefault();
            if (fromDb == null)
            {
                return;
            }
            var dto = fromDb.ToDto();
            dto.IsSigned = false;
            Save(dto);
        }

        public bool HasEverSignedLog(User user)
        {
            return _logHeaderDataBaseAccess.SelectWhere(x => x.IsSigned && x.DriverId == user.Id).Any();
        }
    }
}
