/*
 * Reads and saves a date's daily log header and tells whether any log was ever signed.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    using System;

    public interface IDriverLogHeader
    {
        DailyLogHeader GetLogHeader(DateTime date);

        void SaveLogHeader(DailyLogHeader logHeader);

        bool HasEverSignedLog();
    }
}
