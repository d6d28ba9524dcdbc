/*
 * Adds a listing of stops by trip id to the generic stop contract.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ITripStopContractV2 : IEntityContract<TripStop>
    {
        IList<TripStop> Index(int tripId);
    }
}
