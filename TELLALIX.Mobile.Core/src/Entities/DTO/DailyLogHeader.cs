/*
 * App-side copy of the daily log header. It declares the created and modified stamps itself, while
 * Id, Guid and SyncType come from EntityDto, since the converters read them from this type.
 */
using System;

namespace TELLALIX.Mobile.Core.Entities.DTO
{
    public class DailyLogHeader : EntityDto
    {
        public Int32 DriverId { get; set; }

        public String CoDriver { get; set; }

        public Int32? TripId { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Keeps the same spelling as the database entity's OdemeterStart, which the converters
        /// copy by name.
        /// </summary>
        public Int64 OdemeterStart { get; set; }

        public Int64? OdometerEnd { get; set; }

        public Int32? VehicleId { get; set; }
        public Int32? TrailerId { get; set; }

        public String CarrierName { get; set; }

        public String CarrierHQAddress { get; set; }

        public String ShippingNumber { get; set; }

        public String Notes { get; set; }

        /// <summary>
        /// A plain property that defaults to 0, unlike the database entity, whose CreatedBy starts
        /// at -1.
        /// </summary>
        public Int32 CreatedBy { get; set; }
        public DateTime? Modified { get; set; }

        public Int32? ModifiedBy { get; set; }

        public Int32 DutyCyclesId { get; set; }

        public DateTime Date { get; set; }

        public String TrailerNumber { get; set; }

        public String VehicleNumber { get; set; }

        public Boolean IsSigned { get; set; }

        public String FleetDriverId { get; set; }
        public Int64? TeamMiles { get; set; }
        public Int64? DriverMiles { get; set; }
        public Int32? TimeZoneId { get; set; }
    }
}
