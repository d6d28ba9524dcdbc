/*
 * Trip check-in web contract; adds nothing beyond IEntityContract of TripCheckin.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ITripCheckinContract : IEntityContract<TripCheckin>
    {
    }
}
