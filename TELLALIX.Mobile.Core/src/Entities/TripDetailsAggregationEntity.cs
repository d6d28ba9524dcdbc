/*
 * Bundles a Trip with its TripStop and Poi collections in public fields.
 */
using TELLALIX.Mobile.Core.Entities.DB;
using System.Collections.Generic;

namespace TELLALIX.Mobile.Core.Entities
{
    public class TripDetailsAggregationEntity
    {
        public Trip Trip;
        public IEnumerable<TripStop> TripStops;
        public IEnumerable<Poi> Pois;
    }
}
