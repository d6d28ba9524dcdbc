/*
 * Splits trip items into active and completed sequences. Both start as empty arrays, so readers
 * get an empty sequence rather than null until one is assigned.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    public class Trips
    {
        IEnumerable<TripItem> _activeTrips = new TripItem[0];
        IEnumerable<TripItem> _completedTrips = new TripItem[0];

        public IEnumerable<TripItem> ActiveTrips
        {
            get { return _activeTrips; }
            set { _activeTrips = value; }
        }

        public IEnumerable<TripItem> CompletedTrips
        {
            get { return _completedTrips; }
            set { _completedTrips = value; }
        }
    }

}
