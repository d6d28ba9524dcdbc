/*
 * Stores one trip row as filled by TripDetailConvertor: driver and co-driver, manager and company
 * ids, status, load details, equipment, trailer and vehicle, pay and mileage, the appointment
 * window, origin, destination and pickup date. Apart from the strings, every field except
 * TripStatus is nullable, so a value that was never set stays null rather than zero.
 */
using TELLALIX.Mobile.Core.Entities.Enums;

namespace TELLALIX.Mobile.Core.Entities.DB
{
    #region using

    using System;

    #endregion

    public class Trip : BaseEntityWithModifyAndCreatedStamps
    {
        public int? DriverId { get; set; }
        public string CoDriver { get; set; }
        public int? ManagerId { get; set; }
        public int? CompanyId { get; set; }
        /// <summary>
        /// Not nullable, so a trip that was never given a status holds the enum's zero value.
        /// </summary>
        public TripOrderStatus TripStatus { get; set; }
        public double? TotalWeight { get; set; }
        public int? ThirdPartyCompanyId { get; set; }
        public int? ThirdPartyManagerId { get; set; }
        public string Shipper { get; set; }
        public string Broker { get; set; }
        public string Notes { get; set; }
        public string LoadNumber { get; set; }
        public EquipmentTypes? EquipmentTypeId { get; set; }
        public int? TrailerId { get; set; }
        public int? VechicleId { get; set; }
        public decimal? TotalPay { get; set; }
        public decimal? LineHaulPay { get; set; }
        public decimal? FuelSurcharge { get; set; }
        public decimal? OtherPay { get; set; }
        public decimal? EmptyPaidMiles { get; set; }
        public decimal? LoadedPaidMiles { get; set; }
        public decimal? OdometerStart { get; set; }
        public string Commodity { get; set; }
        public DateTime? AppointmentStart { get; set; }
        public DateTime? AppointmentEnd { get; set; }
        public string CompanyName { get; set; }
        public string ThirdPartyCompanyName { get; set; }
        /// <summary>
        /// ToAggregatedEntity fills this from the manager's first and last names, while ToEntity
        /// copies it from the order as it is.
        /// </summary>
        public string ThirdPartyManagerName { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public DateTime? PickUpDate { get; set; }
    }
}
