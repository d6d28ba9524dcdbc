/*
 * Holds the trip in progress and its stops, set from a trip order or from a stored trip plus
 * stops, cleared by Reset, with a TripChanged event.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities;
using TELLALIX.Mobile.Core.Geolocation;
using EventArgs =  System.EventArgs;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    using DB = TELLALIX.Mobile.Core.Entities.DB;
    using DTO = TELLALIX.Mobile.Core.Entities.DTO;

    public interface ICurrentTrip
    {
        event System.EventHandler TripChanged;

        DB.Trip Trip { get; }

        List<DTO.TripStop> TripStops { get; }

        void SetTrip(DTO.TripOrder tripOrder);

        void SetTrip(DB.Trip trip, IEnumerable<DTO.TripStop> tripStops);

        void Reset();
    }
}
