/*
 * Event data carrying a Poi id, a trip id and a Location. Each value is set once in the
 * constructor and exposed only through getters.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.EventArguments
{
    public class PoiEventArgs : BaseEventArgs
    {
        readonly int _poiId;
        readonly int _tripId;
        readonly Location _location;

        public PoiEventArgs(int poiId, int tripId, Location location)
        {
            _poiId = poiId;
            _tripId = tripId;
            _location = location;
        }

        public int PoiId { get { return _poiId; } }

        public int TripId { get { return _tripId; } }

        public Location Location { get { return _location; } }
    }
}
