/*
 * Declares an asynchronous manual check-in that reports success as a bool.
 */
using System.Threading.Tasks;
using TELLALIX.Mobile.Core.Entities;

namespace TELLALIX.Mobile.Core.BusinessLayer.Checkins
{
    public interface IManualCheckin
    {
        Task<bool> DoCheckin(Checkin checkin);
    }
}
