/*
 * Keeps the active trip and its stop list, replacing both together and raising TripChanged when
 * the trip changes. The TripOrder overload copies selected fields into a Trip and passes it to the
 * Trip overload. That overload fills the stops before assigning the trip, so TripChanged handlers
 * already see the new stops.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DB;
using TELLALIX.Mobile.Core.Entities.DTO;
using TripStop = TELLALIX.Mobile.Core.Entities.DTO.TripStop;

namespace TELLALIX.Mobile.Core.BusinessLayer
{
    public class CurrentTrip : ICurrentTrip
    {
        private readonly List<TripStop> _tripStops = new List<TripStop>();

        public event EventHandler TripChanged;

        private Trip _trip;
        public Trip Trip
        {
            get { return _trip; }
            private set
            {
                // An equal trip raises nothing. Assigning null while already null still raises
                // TripChanged, so Reset on an empty instance notifies.
                if (_trip != null && _trip.Equals(value)) return;

                _trip = value;
                var handler = TripChanged;
                if (handler != null)
                    handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so holders see every later replacement made by
        /// SetTrip or Reset.
        /// </summary>
        public List<TripStop> TripStops{get { return _tripStops; }}

        public void SetTrip(TripOrder tripOrder)
        {
            var trip = new Trip
                       {
                           CoDriver = tripOrder.CoDriver,
                           Id = tripOrder.Id,
                           Notes = tripOrder.Notes,
                           CompanyName = tripOrder.CompanyName,
                           TripStatus = tripOrder.TripStatus,
                           EquipmentTypeId = tripOrder.EquipmentTypeId,
                           LoadNumber = tripOrder.LoadNumber,
                           Shipper = tripOrder.Shipper
                       };
            SetTrip(trip, tripOrder.TripStops);
        }

        public void SetTrip(Trip trip, IEnumerable<TripStop> tripStops)
        {
            // Stops are replaced even when the trip equals the current one and no event follows.
            SetTripStops(tripStops);
            Trip = trip;
        }

        private void SetTripStops(IEnumerable<TripStop> tripStops)
        {
            var reference = TripStops;
            reference.Clear();
            reference.AddRange(tripStops);
        }

        public void Reset()
        {
            _tripStops.Clear();
            Trip = null;
        }
    }
}
