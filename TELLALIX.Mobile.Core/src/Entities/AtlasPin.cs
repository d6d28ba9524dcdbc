/*
 * Pin data set once: the constructor stores the id, location and type string in readonly fields,
 * and only getters expose them, so none can be reassigned afterwards.
 */
using TELLALIX.Mobile.Core.Entities.DTO;

namespace TELLALIX.Mobile.Core.Entities
{
    /// <summary>
    /// A pin of an atlas location on the map.
    /// </summary>
    public class AtlasPin
    {
        readonly int _locationId;
        readonly Location _location;
        readonly string _locationType;

        public AtlasPin(int locationId, Location location, string locationType)
        {
            _locationId = locationId;
            _location = location;
            _locationType = locationType;
        }

        public int LocationId { get { return _locationId; } }

        public Location Location { get { return _location; } }

        public string LocationType { get { return _locationType; } }
    }
}
