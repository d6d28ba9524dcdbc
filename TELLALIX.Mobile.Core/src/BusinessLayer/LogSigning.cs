/*
 * Signs a driver's daily log for a date and reports which dates still lack a header or a
 * signature. Sign first calls CanSignLog, which gets a confirmation result from the header data
 * layer, marks whether the user is a non-guest and looks up the user's local header for that day.
 * Only a result that is confirmed, belongs to a registered user and has a header goes on to
 * SignLog. SignLog signs through the data layer, then starts the audit error check without
 * awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELLALIX.Mobile.Core.AccessLayer.DataBase;
using TELLALIX.Mobile.Core.BusinessLayer.Exceptions;
using TELLALIX.Mobile.Core.DataLayer;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;
using DailyLogHeader = TELLALIX.Mobile.Core.Entities.DB.DailyLogHeader;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class LogSigning : ILogSigning
    {
        private readonly ILoggedUser _loggedUser;
        private readonly ILogHeaderDataAccess _logHeaderDataAccess;
        private readonly ILogHeaderDataLayer _logHeaderDataLayer;
        private readonly ILogAuditErrorService _logAuditErrorService;

        public LogSigning(ILoggedUser loggedUser, ILogHeaderDataAccess logHeaderDataAccess, ILogHeaderDataLayer logHeaderDataLayer, ILogAuditErrorService logAuditErrorService)
        {
            _loggedUser = loggedUser;
            _logHeaderDataAccess = logHeaderDataAccess;
            _logHeaderDataLayer = logHeaderDataLayer;
            _logAuditErrorService = logAuditErrorService;
        }

        public ReadytoConfirmLog Sign(DateTime logDate, bool isSigned)
        {
            DailyLogHeader header;
            // CanSignLog also fills header; header stays null whenever the result returns before
            // the lookup.
            var canSign = CanSignLog(logDate, out header);
            if (canSign == null)
                return null;

            // Confirmed is set true only when a header was found, so header is non-null past this
            // point.
            if (!canSign.Confirmed || !canSign.IsRegisteredUser)
                return canSign;

            // The flag is set on the header object before signing, so it stays on that object even
            // if signing fails.
            header.IsSigned = isSigned;
            try
            {
                var success = SignLog(header);
                canSign.Confirmed = success;
            }
            catch (CannotSignLogForCurrentDayException ex)
            {
                ex.Log();
                canSign.Confirmed = false;
            }

            return canSign;
        }

        private bool SignLog(DailyLogHeader header)
        {
            var loggedUser = _loggedUser.User;
            var success = _logHeaderDataLayer.SignLog(header, loggedUser);
            _logAuditErrorService.CheckForErrorsAsync();
            return success;
        }

        private ReadytoConfirmLog CanSignLog(DateTime date, out DailyLogHeader header)
        {
            header = null;
            var loggedUser = _loggedUser.User;
            var readyToConfirmLog = _logHeaderDataLayer.CheckLog(loggedUser, date);
            if (readyToConfirmLog == null)
                return null;
            readyToConfirmLog.IsRegisteredUser = !_loggedUser.IsGuest;
            // With either level Undefined, the result returns with Confirmed as CheckLog left it
            // and header null.
            if (readyToConfirmLog.Header == LoginConfirmationLevel.Undefined || readyToConfirmLog.Signature == LoginConfirmationLevel.Undefined)
                return readyToConfirmLog;
            // x.Date.Date is compared with date unchanged, so a date that carries a time part
            // matches no header.
            header = _logHeaderDataAccess.SelectWhere(x => x.CreatedBy == loggedUser.Id && x.Date.Date == date).FirstOrDefault();
            readyToConfirmLog.Confirmed = header != null;
            return readyToConfirmLog;
        }

        public IEnumerable<NotFilledDates> CheckHeaderSignatureFilled(IEnumerable<DateTime> dates)
        {
            var allLogHeaders = _logHeaderDataAccess.SelectAll().ToArray();
            // Matched, unsigned headers become NotSigned; dates with no header become Empty and
            // come first. Example: dates {1st, 2nd} with one unsigned header on the 1st gives [2nd
            // Empty, 1st NotSigned].
            var unsignedLogHeaders = allLogHeaders.Where(h => dates.Any(x => x.Date == h.Date.Date) && !h.IsSigned).Select(h => h.Date.Date);
            var emptyHeaders = dates.Where(d => allLogHeaders.All(h => h.Date.Date != d.Date)).Select((d) => d.Date.Date);
            var notFilledDates = emptyHeaders.Select(date => new NotFilledDates() {Date = date, EmptyHeader = HeaderState.Empty}).ToList();
            notFilledDates.AddRange(unsignedLogHeaders.Select(date => new NotFilledDates() { Date = date, EmptyHeader = HeaderState.NotSigned}));        
            return notFilledDates;
        }
    }
}
