using System;
using TELLALIX.Mobile.Core.Entities.DB;
using LH = TELLALIX.Mobile.Core.Entities.DTO.DailyLogHeader;
using R = TELLALIX.Mobile.Core.Entities.DTO.ReadytoConfirmLog;

namespace TELLALIX.Mobile.Core.DataLayer
{
    /// <summary>
    /// Offers access to log header data from start of week to now
    /// </summary>
    public interface ILogHeaderDataLayer
    {
        void Save(LH logHeader);

        LH GetForDateOrLatest(DateTime date, User loggedUser);

        bool SignLog(DailyLogHeader header, User loggedUser);

        R CheckLog(User loggedUser, DateTime logDate);

        void UnsignLogHeader(DateTime date, User user);

        bool HasEverSignedLog(User user);
    }
}
