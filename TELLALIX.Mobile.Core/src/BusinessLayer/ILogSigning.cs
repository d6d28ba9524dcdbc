/*
 * Signs the log for a date given an isSigned flag, and lists which given dates lack a filled
 * header or signature.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ILogSigning
    {
        ReadytoConfirmLog Sign(DateTime logDate, bool isSigned);

        IEnumerable<NotFilledDates> CheckHeaderSignatureFilled(IEnumerable<DateTime> dates);
    }
}
