/*
 * Holds one check-in made on the device: where it happened, its type, notes and odometer reading,
 * and the driver, trip and poi ids it belongs to.
 */
using System;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.Entities.Enums;
using TELLALIX.Mobile.Core.Utility.Configuration;
using Cirrious.CrossCore.Core;

namespace TELLALIX.Mobile.Core.Entities
{
    public class Checkin
    {
        /// <summary>
        /// Starts with an empty Location so callers can set coordinates without a null check, and
        /// stamps Created with the current UTC time.
        /// </summary>
        public Checkin()
        {
            this.Location = new Location();
            Created = DateTime.UtcNow;
        }

        public Location Location { get; set; }
        public DateTime Created { get; set; }
        public CheckInType CheckInType { get; set; }
        public string Notes { get; set; }
        public int DriverId { get; set; }
        public int TripId { get; set; }
        public int CreatedBy { get; set; }
        public int PoiId { get; set; }
        public decimal? Odometer { get; set; }
    }
}
