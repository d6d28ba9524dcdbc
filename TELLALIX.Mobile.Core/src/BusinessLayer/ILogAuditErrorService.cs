/*
 * Tracks log errors over the last 14 days, with an async check, an update event and tests for
 * earlier or later dates.
 */
using System;
using System.Threading.Tasks;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public interface ILogAuditErrorService
    {
        event EventHandler HasErrorsUpdated;

        bool HasErrorsInLast14Days { get; set; }
        Task CheckForErrorsAsync();
        bool EarlierDateHasErrors(DateTime date);
        bool LaterDateHasErrors(DateTime date);
    }
}
