/*
 * App-side trip check-in record with position, notes, odometer reading and point of interest.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class TripCheckin : EntityDto
    {
        public Int32 DriverId { get; set; }

        public Int32 TripId { get; set; }

        /// <summary>
        /// Holds a CheckInType string value; TripCheckinConverter.ToEntity saves any text that
        /// matches no type as Arrive.
        /// </summary>
        public String Type { get; set; }

        public Double Lat { get; set; }

        public Double Long { get; set; }

        public Double? Accuracy { get; set; }

        public String Notes { get; set; }

        public DateTime Created { get; set; }

        public Int32 CreatedBy { get; set; }

        public DateTime? Modified { get; set; }

        public Int32? ModifiedBy { get; set; }

        public Int32 POI_Id { get; set; }

        public Decimal? Odometer { get; set; }
    }
}
